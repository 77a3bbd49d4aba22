/*
 * Every frame, moves this object to its parent's world position, so it stays centred on the parent
 * whatever else moves it.
 */
using UnityEngine;

public class cTravelProgress : MonoBehaviour {
    private RectTransform _parentTransform;

    private Canvas _canvas;

    //=== Code =========================================================================================
    private void Awake() {
        _parentTransform = transform.parent.GetComponent<RectTransform>();
        _canvas = GetComponentInParent<Canvas>();
    }

    // Update is called once per frame
    private void Update() {
        Vector3 center = transform.parent.position;
        transform.position = center;
    }

}
