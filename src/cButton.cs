/*
 * Plays a named click, cancel or error sound through the shared sound manager; each handler does
 * nothing when no sound manager instance exists, and subclasses may override any of them.
 */
using UnityEngine;

public class cButton : MonoBehaviour
{
    public virtual void OnClick ()
    {
        if (cSoundManager.main)
        {
            cSoundManager.main.PlayOneShot(cStrings.soundButtonClick);
        }
    }

    public virtual void OnCancel ()
    {
        if (cSoundManager.main)
        {
            cSoundManager.main.PlayOneShot(cStrings.soundButtonCancel);
        }
    }

    public virtual void OnError()
    {
        if (cSoundManager.main)
        {
            cSoundManager.main.PlayOneShot(cStrings.soundButtonError);
        }
    }
}
