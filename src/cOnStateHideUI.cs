/*
 * Slides a UI element between its starting anchored position and a closed position as the state
 * behaviour switches. It uses a one second ease-in-out-back tween or an instant jump. Any running
 * tween on the transform is cancelled first, so reversals do not overlap.
 */
using UnityEngine;

public class cOnStateHideUI : cOnStateBehavior
{

    Vector3 _openPosition;
    public Vector3 _closePosition;

    RectTransform _transform;
    LTDescr _tween;

    public bool _relativeMovement;

    protected override void Start()
    {
        _transform = GetComponent<RectTransform>();
        // The open position is whatever the layout holds at Start.
        _openPosition = _transform.anchoredPosition;
        if (_relativeMovement)
        {
            // With relative movement the inspector value is an offset: a start of (100,50) and an
            // offset of (0,-200) close at (100,-150).
            _closePosition = _openPosition + _closePosition;
        }

        base.Start();
    }


    protected override void Activate()
    {
        if (_tween != null && LeanTween.isTweening(_tween.id))
        {
            LeanTween.cancel(_transform);
        }
        _tween = LeanTween.move(_transform, _openPosition, 1).setEaseInOutBack();
    }


    protected override void ActivateImmediate()
    {
        _transform.anchoredPosition = _openPosition;
    }


    protected override void Deactivate()
    {
        if (_tween != null && LeanTween.isTweening(_tween.id))
        {
            LeanTween.cancel(_transform);
        }
        _tween = LeanTween.move(_transform, _closePosition, 1).setEaseInOutBack();
    }


    protected override void DeactivateImmediate()
    {
        _transform.anchoredPosition = _closePosition;
    }
}
