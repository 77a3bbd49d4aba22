/*
 * Steps the game through tutorial states. Entering TUTORIAL01 schedules NextState after two
 * seconds, and leaving the tutorial range cancels any pending call. _running keeps the call from
 * being scheduled more than once.
 */
using UnityEngine;

public class cTutorial : MonoBehaviour
{
	bool _running;
	bool _nextState = true;
	LTDescr _tween;

	void Update()
	{
		if ((int)cGameManager.main.GameState >= (int)GameState.TUTORIAL01 && (int)cGameManager.main.GameState <= (int)GameState.TUTORIAL06) {
			if (!_running) {
				switch (cGameManager.main.GameState) {
					case GameState.TUTORIAL01:
						_tween = LeanTween.delayedCall(2f, NextState);
						break;
				}
			}
			_running = true;
		}
		else {
			if (_running) {
				StopTutorial();
			}
		}
	}

	public void NextState() {
		if (_tween != null) {
			LeanTween.cancel(gameObject, _tween.id);
		}
		if (cGameManager.main.GameState == GameState.TUTORIAL06) {
			cGameManager.main.GameState = GameState.RUNNING;
		}
		else {
			// Relies on TUTORIAL01 through TUTORIAL06 being consecutive enum values.
			cGameManager.main.GameState += 1;
		}
	}

	void StopTutorial() {
		if (_tween != null) {
			LeanTween.cancel(gameObject, _tween.id);
		}
		_running = false;
	}
}
