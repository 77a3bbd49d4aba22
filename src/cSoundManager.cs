/*
 * Resolves audio clips by name and plays them through one shared AudioSource. Serialized clips are
 * indexed by name in Awake. Other names go to cLoadResourceFromSystem, either synchronously from
 * its cache or as a coroutine started on this object that loads the file and answers through a
 * callback.
 */
using UnityEngine;
using UnityEngine.Events;
using System.Collections.Generic;

public class cSoundManager : MonoBehaviour
{
    private static cSoundManager _instance;
    public static cSoundManager main
    {
        get{ return _instance;}
    }

    [SerializeField] private AudioClip[] _files;
    [SerializeField] private AudioSource _source;
    private int _characterSound = 0;

    private Dictionary<string, AudioClip> _dictionary = new Dictionary<string, AudioClip>();

    void Awake()
    {
        _instance = this;
        foreach (AudioClip file in _files)
        {
            // A name shared by two clips makes Add throw.
            _dictionary.Add(file.name, file);
        }
    }

    public void PresentSound(AudioClip clip, AudioSource source)
    {
        if (source == null) { return; }
        if (clip == null) { return; }
        source.clip = clip;
        source.Play();
    }
    public void GetFile(string sName, AudioSource source)
    {
        GetFile(sName, delegate (AudioClip clip) { PresentSound(clip, source); });
    }

    public AudioClip GetFile(string sName)
    {
        if (string.IsNullOrEmpty(sName)) { return null; };

        AudioClip clip;
        if (_dictionary.TryGetValue(sName, out clip))
        {
            return clip;
        }
        // Returns null until an asynchronous load of that name has completed.
        return cLoadResourceFromSystem.main.LoadSound(sName);
    }

    public void GetFile(string sName, UnityAction<AudioClip> callback)
    {
        if (string.IsNullOrEmpty(sName)) { return; };

        foreach (AudioClip file in _files)
        {
            if (file.name.Equals(sName))
            {
                callback(file);
                return;
            }
        }
        StartCoroutine(cLoadResourceFromSystem.main.LoadSound(sName, callback));
    }

    public bool PlayOneShot(string file)
    {
        AudioClip clip = GetFile(file);

        // Reports false instead of playing when the clip cannot be resolved.
        if (clip == null) { return false; }

        _source.PlayOneShot(clip);
        return true;
    }
    public void PlayOneShot(AudioClip file)
    {
        _source.PlayOneShot(file);
    }

    public void PlayCharacterSound()
    {
        // Cycles through nine character sounds: counts 0 to 8 give indexes 1 to 9, and count 9
        // gives 1 again.
        _source.PlayOneShot(GetFile(cStrings.soundCharacter(_characterSound % 9 + 1)));
        _characterSound++;
    }
}
