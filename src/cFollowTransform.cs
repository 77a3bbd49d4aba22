/*
 * Keeps a UI element over a world object by projecting the object's position plus an offset
 * through the camera to screen space every frame. Update and OnEnable do nothing while no target
 * is set. AttachTo only stores the target, and it takes effect on the next update.
 */
using UnityEngine;

public class cFollowTransform : MonoBehaviour
{
    private RectTransform _transform;

    [SerializeField]
    private Transform _attachee;
    [SerializeField]
    private Vector3 _offset;

    private Camera _camera;

    public void AttachTo(Transform attachee, Vector3 offset)
    {
        _attachee = attachee;
        _offset = offset;
    }

    private void Awake()
    {
        _transform = GetComponent<RectTransform>();
        // The camera is cached once here, so a later change of main camera is not picked up.
        _camera = Camera.main;
    }

    private void Start()
    {
        UpdatePosition();
    }

    private void Update()
    {
        if (_attachee == null)
        {
            return;
        }

        UpdatePosition();
    }

    private void UpdatePosition()
    {
        _transform.position = _camera.WorldToScreenPoint(_attachee.position + _offset);
    }

    private void OnEnable()
    {
        if (_attachee == null)
        {
            return;
        }

        UpdatePosition();
    }
}
