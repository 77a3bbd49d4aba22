/*
 * Tints each child Image as the state behaviour switches on or off. Animated changes tween from
 * the current colour to the active or inactive colour; immediate ones set it directly. A running
 * tween is cancelled before a new one starts. SetColor records the latest colour so a reversed
 * fade starts where the last one stopped.
 */
using UnityEngine;
using UnityEngine.UI;

public class cOnStateColorUI : cOnStateBehavior {

    public Color _activeColor;
    public Color _inactiveColor;
    private Color _currentColor;

    public float _fadeOutDuration;
    public float _fadeInDuration;

    Image[] _images;
    LTDescr _tween;

    protected override void Start()
    {
        // Only images found at Start are tinted, including one on this object.
        _images = GetComponentsInChildren<Image>();
        base.Start();
    }


    protected override void Activate()
    {
        if(_tween != null && LeanTween.isTweening(_tween.id))
        {
            LeanTween.cancel(gameObject, _tween.id, false);
        }
        _tween = LeanTween.value(gameObject, SetColor, _currentColor, _activeColor, _fadeInDuration);
    }


    protected override void ActivateImmediate()
    {
        SetColor(_activeColor);
    }


    protected override void Deactivate()
    {
        if (_tween != null && LeanTween.isTweening(_tween.id))
        {
            LeanTween.cancel(gameObject, _tween.id, false);
        }
        _tween = LeanTween.value(gameObject, SetColor, _currentColor, _inactiveColor, _fadeOutDuration);
    }


    protected override void DeactivateImmediate()
    {
        SetColor(_inactiveColor);
    }


    void SetColor(Color color)
    {
        _currentColor = color;
        foreach (Image image in _images)
        {
            image.color = color;
        }
    }
}
