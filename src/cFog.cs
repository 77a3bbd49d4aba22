/*
 * Fades the fog sprite in over two seconds when the game enters one of the listed states and out
 * when it leaves them; the sprite starts fully transparent.
 */
using UnityEngine;

public class cFog : MonoBehaviour {

	public GameState[] _activeStates;
	private Color _originalColor;
	private Color _fadeColor;
	private SpriteRenderer _fogSpriteRenderer;
	private GameState _currentState;

	private void Start() {
		_fogSpriteRenderer = GetComponent<SpriteRenderer>();
		_originalColor = _fogSpriteRenderer.color;
		_fadeColor = _fogSpriteRenderer.color;
		_fadeColor.a = 0.0f;
		_fogSpriteRenderer.color = _fadeColor;
	}

	private void Update() {
		// Tweens start only when the state changes, so each transition starts one fade instead of
		// one per frame.
		if (cGameManager.main.GameState != _currentState) {
			_currentState = cGameManager.main.GameState;
			if (IsActiveState()) {
				LeanTween.color(gameObject, _originalColor,
				2f);
			}
			else {
				LeanTween.color(gameObject, _fadeColor,
				2f);
			}
		}
	}

	private bool IsActiveState() {
		foreach (GameState activeState in _activeStates) {
			if (cGameManager.main.GameState == activeState) {
				return true;
			}
		}
		return false;
	}
}
