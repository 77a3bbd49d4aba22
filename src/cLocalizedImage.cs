/*
 * Shows on its Image the sprite at the index of the current language, applied on its first Update
 * and again on each language refresh.
 */
using UnityEngine;
using UnityEngine.UI;

public class cLocalizedImage : cLocalizedItem
{
    public Sprite[] _sprites;

    private bool _loaded = false;
    private Image _image;

    protected override void Awake ()
    {
        _image = GetComponent<Image> ();
        base.Awake ();
    }

    public void Init ()
    {
        Refresh();
        _loaded = true;
    }

    private void Update ()
    {
        if (!_loaded)
        {
            Init();
        }
    }

    public override void Refresh()
    {
        if (_sprites == null)
        {
            return;
        }

        int id = (int)cLocalizationManager.Language;
        // An out-of-range index keeps the current sprite.
        if (id >= 0 && id < _sprites.Length)
        {
            _image.sprite = _sprites[id];
        }
    }
}
