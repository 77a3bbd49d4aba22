/*
 * An overlay marker that shows an item sprite, follows a given transform and displays at most one
 * of three action icons. Each Icon method clears all three before enabling its own.
 */
using UnityEngine;
using UnityEngine.UI;

public class cOverlayItem : MonoBehaviour {

    public Image _image;
    public cLocalizedText _text;
    public Image _giveIcon;
    public Image _consumeIcon;
    public Image _dropIcon;
    public cFollowTransform _followTransform;

    public void Setup(Sprite sprite, string[] text, Transform followTransform)
    {
        _image.sprite = sprite;
        _followTransform.AttachTo(followTransform, Vector3.zero);
        IconClear();
    }


    public void IconGive()
    {
        IconClear();
        _giveIcon.enabled = true;
    }


    public void IconDrop()
    {
        IconClear();
        _dropIcon.enabled = true;
    }


    public void IconConsume()
    {
        IconClear();
        _consumeIcon.enabled = true;
    }


    public void IconClear()
    {
        _dropIcon.enabled = false;
        _giveIcon.enabled = false;
        _consumeIcon.enabled = false;
    }
}
