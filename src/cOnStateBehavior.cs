/*
 * Base for components that show or hide themselves depending on the game manager's GameState.
 * Start snaps to the right look without animation. Update then watches for state changes and calls
 * the animated Activate or Deactivate only when openness flips. A state is open when it is listed
 * in _openStates, or, if _negate is set, when it is not listed.
 */
using UnityEngine;

public abstract class cOnStateBehavior : MonoBehaviour
{
    public GameState[] _openStates;
    protected GameState _currentState;
    protected bool _isOpen;

    public bool _negate;

    protected virtual void Start()
    {
        _isOpen = IsOpenState();

        if (_isOpen) ActivateImmediate();
        else DeactivateImmediate();
    }

    // Update is called once per frame
    protected virtual void Update()
    {
        if (cGameManager.main.GameState != _currentState)
        {
            _currentState = cGameManager.main.GameState;

            if (IsOpenState())
            {
                if (!_isOpen)
                {
                    Activate();
                    _isOpen = true;
                }
            }
            else
            {
                if (_isOpen)
                {
                    Deactivate();
                    _isOpen = false;
                }
            }
        }
    }

    protected virtual bool IsOpenState()
    {
        foreach (var state in _openStates)
        {
            if (cGameManager.main.GameState == state) return !_negate;
        }

        return _negate;
    }

    protected abstract void Activate();
    protected abstract void ActivateImmediate();
    protected abstract void Deactivate();
    protected abstract void DeactivateImmediate();
}
