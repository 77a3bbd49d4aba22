/*
 * Glossary list button that loads its image by id through the image manager, or hides the image
 * when the entry is locked.
 */
using UnityEngine;
using UnityEngine.UI;

public class cButtonCharacter : cButton
{
    public Image _image;

    public void Setup(string imageId)
    {
        cImageManager.main.GetFile(imageId, _image);
    }

    public void SetImageEnabled(bool value)
    {
        _image.enabled = value;
    }
}
