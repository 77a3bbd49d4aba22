/*
 * Loads PNG sprites and OGG clips by name from the streaming assets folder and caches them per
 * name. The synchronous overloads only read the cache, so they return null until a coroutine load
 * of that name has finished. The coroutines fetch the file with WWW, build the asset and add it to
 * the cache before invoking the callback.
 */
using System.Collections;
using System.IO;
using UnityEngine;
using UnityEngine.Events;
public class cLoadResourceFromSystem : MonoBehaviour
{
    private static cLoadResourceFromSystem _instance;
    public static cLoadResourceFromSystem main
    {
        get { return _instance; }
    }

    private System.Collections.Generic.Dictionary<string, Sprite> _loadedSprites;
    private System.Collections.Generic.Dictionary<string, AudioClip> _loadedSounds;

    private void Awake()
    {
        _instance = this;
        _loadedSprites = new System.Collections.Generic.Dictionary<string, Sprite>();
        _loadedSounds = new System.Collections.Generic.Dictionary<string, AudioClip>();
    }

    public Sprite LoadSprite(string imgName)
    {
        if (_loadedSprites.ContainsKey(imgName))
        {
            return _loadedSprites[imgName];
        }
        return null;
    }
    public void LoadSprite(string imgName, UnityAction<Sprite> callback)
    {
        StartCoroutine(LoadSpriteAsynch(imgName, callback));
    }
    private IEnumerator LoadSpriteAsynch(string imgName, UnityAction<Sprite> callback)
    {
        if (string.IsNullOrEmpty(imgName)) { yield break; };
        if (_loadedSprites.ContainsKey(imgName))
        {
            callback(_loadedSprites[imgName]);
            yield break;
        }
        string filePath = Path.Combine(Application.streamingAssetsPath, imgName + ".png");
        // Local paths get the file scheme that WWW needs; where streamingAssetsPath is already a
        // URL it is left unchanged.
        if (!filePath.Contains("://"))
        {
            filePath = "file://" + filePath;
        }
        WWW localFile = new WWW(filePath);
        yield return localFile;
        // On a failed request the callback still runs, with null.
        if (localFile == null || !string.IsNullOrEmpty(localFile.error))
        {
            callback(null);
            yield break;
        }
        var texture = localFile.texture;
        // Pivot at the bottom-left corner, which the SpriteRenderer placement in cImageManager
        // offsets against.
        Sprite sprite = Sprite.Create(texture, new Rect(0, 0, texture.width, texture.height), Vector2.zero);
        // Two loads of one name can be in flight together; the later one leaves the first cached
        // sprite in place but still hands its own new sprite to its callback.
        if (!_loadedSprites.ContainsKey(imgName))
        {
            _loadedSprites.Add(imgName, sprite);
        }
        callback(sprite);
    }

    public AudioClip LoadSound(string clipName)
    {
        if (_loadedSounds.ContainsKey(clipName))
        {
            return _loadedSounds[clipName];
        }
        return null;
    }
    /// <summary>
    /// Unlike LoadSprite this returns the enumerator, so the caller must start it as a coroutine;
    /// on an empty name or a failed request the callback is never invoked.
    /// </summary>
    public IEnumerator LoadSound(string clipName, UnityAction<AudioClip> callback)
    {
        if (string.IsNullOrEmpty(clipName)) { yield break; };

        if (_loadedSounds.ContainsKey(clipName))
        {
            callback(_loadedSounds[clipName]);
            yield break;
        }
        string filePath = Path.Combine(Application.streamingAssetsPath, clipName + ".ogg");
        if (!filePath.Contains("://"))
        {
            filePath = "file://" + filePath;
        }
        WWW localFile = new WWW(filePath);
        yield return localFile;
        if (localFile == null || !string.IsNullOrEmpty(localFile.error))
        {
            yield break;
        }
        AudioClip clip = localFile.GetAudioClip();
        if (!_loadedSounds.ContainsKey(clipName))
        {
            _loadedSounds.Add(clipName, clip);
        }
        callback(clip);
    }
}
