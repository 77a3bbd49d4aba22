/*
 * Resolves sprites by name and puts them into UI Images or SpriteRenderers. Sprites from the three
 * serialized arrays are indexed by asset name in Awake. A name not found there goes to
 * cLoadResourceFromSystem, either as a synchronous read of its cache or as an asynchronous file
 * load that answers through a callback. The GetFile overloads that take a container wrap that
 * callback around the matching PresentImage.
 */
using UnityEngine;
using UnityEngine.Events;
using System.Collections.Generic;
using UnityEngine.UI;

public class cImageManager : MonoBehaviour
{

    private static cImageManager _instance;
    public static cImageManager main
    {
        get{ return _instance;}
    }

    [SerializeField] private Sprite[] _portraitFiles;
    [SerializeField] private Sprite[] _eventFiles;
    [SerializeField] private Sprite[] _itemFiles;
    /// <summary>
    /// Keyed by sprite asset name, so a name shared by any two sprites across the three arrays
    /// makes Add throw in Awake.
    /// </summary>
    private Dictionary<string, Sprite> _dictionary = new Dictionary<string, Sprite>();
    
    void Awake()
    {   
        _instance = this;
        foreach (var sprite in _portraitFiles)
        {
            _dictionary.Add (sprite.name, sprite);
        }
        foreach (var sprite in _eventFiles)
        {
            _dictionary.Add (sprite.name, sprite);
        }
        foreach (var sprite in _itemFiles)
        {
            _dictionary.Add (sprite.name, sprite);
        }
    }

    public void PresentImage(Sprite img, Image imageContainer)
    {
        if (imageContainer == null){ return; }
        if (img == null) { return; }
        imageContainer.sprite = img;
        imageContainer.preserveAspect =true;
    }
    public void GetFile(string sName, Image imageContainer)
    {
        GetFile(sName, delegate (Sprite sprite) { PresentImage(sprite, imageContainer); });
    }

    public void PresentImage(Sprite img, SpriteRenderer imageContainer, float size)
    {
        if (imageContainer == null) { return; }
        if (img == null) { return; }
        imageContainer.sprite = img;
        // Fits the larger side to size: a sprite 2 by 1 units with size 4 gets scale 2.
        float scale = size / Mathf.Max(img.bounds.size.x, img.bounds.size.y);
        // Offsets by pivot minus half extents, so the sprite's centre sits at the parent origin
        // whatever its pivot; a 100 by 50 pixel sprite at 100 pixels per unit with a bottom-left
        // pivot gets offset (-0.5, -0.25) times scale.
        imageContainer.transform.localPosition = ((Vector3)img.pivot / img.pixelsPerUnit - img.bounds.extents) * scale;
        imageContainer.transform.localScale = Vector3.one * scale;
    }
    public void GetFile(string sName, SpriteRenderer imageContainer, float size)
    {
        GetFile(sName, delegate (Sprite sprite) { PresentImage(sprite, imageContainer, size); });
    }

    public Sprite GetFile(string sName)
    {
        if (string.IsNullOrEmpty(sName)) { return null; };

        Sprite sprite;
        if (_dictionary.TryGetValue(sName, out sprite))
        {
            return sprite;
        }
        return cLoadResourceFromSystem.main.LoadSprite(sName);
    }

    public void GetFile(string sName, UnityAction<Sprite> callback)
    {
        // A null or empty name returns without ever invoking the callback.
        if (string.IsNullOrEmpty(sName)) { return; };

        Sprite sprite;
        if (_dictionary.TryGetValue(sName, out sprite))
        {
            callback(sprite);
            return;
        }

        cLoadResourceFromSystem.main.LoadSprite(sName, callback);
    }
}
