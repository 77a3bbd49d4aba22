/*
 * Exposes a UnityEvent that fires whenever Clicked is called, so listeners can be wired in the
 * inspector.
 */
using UnityEngine;
using UnityEngine.Events;

public class cClickable : MonoBehaviour
{
    public UnityEvent _onClick;

    public void Clicked()
    {
        _onClick.Invoke();
    }
}
