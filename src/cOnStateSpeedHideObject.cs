using UnityEngine;

/// <summary>
/// Shows/hides object with tween, based on given speed state.
/// </summary>
public class cOnStateSpeedHideObject : cOnStateBehavior {

    /// <summary>
    /// The required speed states to open this object.
    /// </summary>
    public TravelSpeed[] _travelStates;

    /// <summary>
    /// The local position when open.
    /// </summary>
    private Vector3 _openPosition;

    /// <summary>
    /// The local position when closed.
    /// </summary>
    public Vector3 _closePosition;

    /// <summary>
    /// The tween.
    /// </summary>
    private LTDescr _tween;

    /// <summary>
    /// Whether to use the start position as origin or not.
    /// </summary>
    public bool _relativeMovement;

    /// <summary>
    /// The current travel state.
    /// </summary>
    private TravelSpeed _currentTravelState = TravelSpeed.COUNT;

    #region MonoBehaviour

    protected override void Start()
    {
        // The open position is captured from the scene placement at start, so the object must
        // begin in its open pose.
        _openPosition = transform.localPosition;
        // With relative movement the inspector value is an offset, e.g. open (0,2,0) plus (0,-3,0)
        // closes at (0,-1,0). It is added once, so Start must not run twice.
        if (_relativeMovement) _closePosition = _openPosition + _closePosition;

        base.Start();
    }

    #endregion

    #region Private

    protected override void Activate()
    {
        // A running tween is cancelled first so two moves never fight over the position when the
        // state flips mid-slide.
        if (_tween != null && LeanTween.isTweening(_tween.id)) LeanTween.cancel(gameObject, _tween.id);

        _tween = LeanTween.moveLocal(gameObject, _openPosition, 1f).setEaseInOutBack();
    }

    protected override void ActivateImmediate()
    {
        transform.localPosition = _openPosition;
    }

    protected override void Deactivate()
    {
        if (_tween != null && LeanTween.isTweening(_tween.id)) LeanTween.cancel(gameObject, _tween.id);

        _tween = LeanTween.moveLocal(gameObject, _closePosition, 1f).setEaseInOutBack();
    }

    protected override void DeactivateImmediate()
    {
        transform.localPosition = _closePosition;
    }

    protected override void Update()
    {
        // Reacts only when the speed state changes; the initial COUNT value makes the first frame
        // always count as a change.
        if (cGameManager.main.CurrentTravelSpeedType != _currentTravelState) {

            _currentTravelState = cGameManager.main.CurrentTravelSpeedType;

            if (IsOpenState()) {

                // The open flag keeps a repeated open state from restarting the tween.
                if (!_isOpen) {

                    Activate();
                    _isOpen = true;

                }

            } else {
                if (_isOpen) {

                    Deactivate();
                    _isOpen = false;

                }
            }
        }
    }

    protected override bool IsOpenState()
    {
        // An empty list never matches, so the object is open only when negated.
        foreach (TravelSpeed state in _travelStates) {

            if (cGameManager.main.CurrentTravelSpeedType == state)
                return !_negate;

        }

        return _negate;
    }

    #endregion
}
