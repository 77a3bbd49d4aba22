/*
 * Scrolls the end credits upward while its state is active and returns the game to the menu once
 * they have passed. Activation resets the position and sizes the rect to the text's preferred
 * height. Update then moves the credits up by _speed units per second until they have risen 25
 * units plus that height above the start.
 */
using UnityEngine;

using TMPro;
using UnityEngine.UI;

public class cEndGameCredits : cOnStateBehavior
{
    Vector3 _startPosition;
    Vector3 _closePosition;

    LTDescr _tween;

    bool _active;

    public TextMeshPro _text;

    public RectTransform _transform;

    public float _speed;

    protected override void Start()
    {
        _startPosition = this.transform.localPosition;
        _active = false;

        base.Start();
    }

    /// <summary>
    /// Both activation paths behave the same, with no animated transition.
    /// </summary>
    protected override void Activate()
    {
        ActivateImmediate();
    }

    protected override void ActivateImmediate()
    {
        _active = true;
        transform.localPosition = _startPosition;

        Vector2 sizeDelta = _transform.sizeDelta;
        sizeDelta.y = _text.preferredHeight;
        _transform.sizeDelta = sizeDelta;

        Debug.Log("End credits started");
    }

    protected override void Deactivate()
    {
        DeactivateImmediate();
    }

    protected override void DeactivateImmediate()
    {
        _active = false;
        transform.localPosition = _startPosition;
    }

    protected override void Update()
    {
        base.Update();

        if (_active)
        {
            transform.localPosition += Vector3.up * _speed * Time.deltaTime;

            if (transform.localPosition.y > _startPosition.y + 25 + _text.preferredHeight)
            {
                _active = false;
                cMainMenu.main.UpdateButtons();
                cGameManager.main.GameState = GameState.MENU;
                Debug.Log("End credits finished");
            }
        }
    }
}
