/*
 * Button for an event option. Setup shows its text and, when there is one, a hint; the hint image
 * is always hidden, and the hint background is hidden when there is no hint text.
 */
using UnityEngine;
using UnityEngine.UI;

public class cButtonEvent : cButton
{
    public cLocalizedText _text;
    public cLocalizedText _hintText;
    public Image _hintImage;
    public Image _hintBG;

    public void Setup(string[] text, string[] hintText, Sprite hintBg)
    {
        _hintImage.enabled = false;

        _text.Init(text);

        if (cLocalizationManager.IsNullOrEmpty(hintText))
        {
            _hintText.Clear();
            _hintBG.enabled = false;
        }
        else
        {
            _hintText.Init(hintText);
        }

        if (hintBg != null)
        {
            // The background sprite is replaced only when one is given; otherwise the prefab's
            // sprite stays.
            _hintBG.sprite = hintBg;
        }
    }
}
