/*
 * Slides its object between the local position it starts at and a closed position, tweened over
 * one second when the game state changes and set directly at start. With _relativeMovement,
 * _closePosition is read as an offset and turned into an absolute position in Start before the
 * base class uses it.
 */
using UnityEngine;

public class cOnStateHideObject : cOnStateBehavior
{
    private Vector3 _openPosition;
    public Vector3 _closePosition;
    public bool _relativeMovement;

    private LTDescr _tween;

    protected override void Start()
    {
        _openPosition = transform.localPosition;
        if (_relativeMovement) _closePosition = _openPosition + _closePosition;

        base.Start();
    }

    protected override void Activate()
    {
        if (_tween != null && LeanTween.isTweening(_tween.id)) LeanTween.cancel(gameObject, _tween.id);
        _tween = LeanTween.moveLocal(gameObject, _openPosition, 1.0f).setEaseInOutBack();
    }

    protected override void ActivateImmediate()
    {
        transform.localPosition = _openPosition;
    }

    protected override void Deactivate()
    {
        if (_tween != null && LeanTween.isTweening(_tween.id)) LeanTween.cancel(gameObject, _tween.id);
        _tween = LeanTween.moveLocal(gameObject, _closePosition, 1.0f).setEaseInOutBack();
    }

    protected override void DeactivateImmediate()
    {
        transform.localPosition = _closePosition;
    }
}
