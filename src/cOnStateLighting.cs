/*
 * Drives a light from state activation: it fades up to the light's starting intensity, optionally
 * then brighter over time, or down to zero. It can also tint toward a pursuer color as the pursuer
 * closes in, and dim during slow travel. Tweens write only _currentIntensity and
 * _currentTravelStateIntensity, and Update multiplies them into the light each frame, so the two
 * effects combine. Start captures the light's original intensity and color before calling
 * base.Start.
 */
using UnityEngine;

public class cOnStateLighting : cOnStateBehavior {

	private float _originalIntensity;
	private Color _originalColor;
	private Light _light;
	public bool _checkPursuers;
	private float _colorLerpValue;
	public Color _pursuersColor;
	public float _fadeOutDuration;
	private LTDescr _tween;
	private LTDescr _travelTween;

	public float _fadeInDuration;
	public bool _brighterOverTime;
	public float _maximalBrightness;
	public float _brightnessDuration;
	public bool _checkTravelSpeed;
	
	private float _currentIntensity;
	private float _currentTravelStateIntensity;
	/// <summary>
	/// COUNT as the starting value makes the first travel-speed check see a change and start a
	/// tween.
	/// </summary>
	private TravelSpeed _currentTravelState = TravelSpeed.COUNT;

	protected override void Start() {
		_light = GetComponent<Light>();
		_originalIntensity = _light.intensity;
		_originalColor = _light.color;
		_currentTravelStateIntensity = 1f;

		base.Start();
	}

	protected override void Activate() {
		// A running tween is cancelled first so that two tweens never both write
		// _currentIntensity.
		if (_tween != null && LeanTween.isTweening(_tween.id)) {
			LeanTween.cancel(gameObject, _tween.id);
		}
		// The fade starts from the current intensity, so an interrupted fade continues smoothly.
		// The chained brighten tween is stored in _tween so Deactivate can cancel it too.
		_tween = LeanTween.value(gameObject, SetIntensity, _currentIntensity, _originalIntensity, _fadeInDuration).setOnComplete(() => {
			if (_brighterOverTime) {
				_tween = LeanTween.value(gameObject, SetIntensity, _currentIntensity, _maximalBrightness, _brightnessDuration);
			}
		});
	}

	protected override void ActivateImmediate() {
		SetIntensity(_originalIntensity);
	}

	protected override void Deactivate() {
		if (_tween != null && LeanTween.isTweening(_tween.id)) {
			LeanTween.cancel(gameObject, _tween.id);
		}
		_tween = LeanTween.value(gameObject, SetIntensity, _currentIntensity, 0.0f, _fadeOutDuration);
	}

	protected override void DeactivateImmediate() {
		SetIntensity(0f);
	}

	protected override void Update() {
		// Distance over switch distance is clamped to 0..1: a pursuer at half that distance gives
		// a color halfway between pursuer color and original.
		if (_checkPursuers) {
			// Assumes the light will only listen to death pursuer.
			SetColor(Mathf.Clamp01(cGameManager.main.GetPursuerDistance() / cGlobalVariables.main.MusicSwitchDistance));
		}
		base.Update();
		if (_checkTravelSpeed) {
			UpdateTravelSpeedState();
		}
		// With intensity 0.8 during slow travel (0.5), the light gets 0.4.
		_light.intensity = _currentIntensity * _currentTravelStateIntensity;
	}

	private void UpdateTravelSpeedState() {
		if (cGameManager.main.CurrentTravelSpeedType != _currentTravelState) {
			_currentTravelState = cGameManager.main.CurrentTravelSpeedType;
			if (_travelTween != null && LeanTween.isTweening(_travelTween.id)) {
				LeanTween.cancel(gameObject, _travelTween.id);
			}
			// Slow travel halves intensity over one second; any other speed restores full
			// intensity.
			if (cGameManager.main.CurrentTravelSpeedType == TravelSpeed.SLOW) {
				_travelTween = LeanTween.value(gameObject, SetTravelSpeedIntensity, _currentTravelStateIntensity, 0.5f, 1f);
			}
			else {
				_travelTween = LeanTween.value(gameObject, SetTravelSpeedIntensity, _currentTravelStateIntensity, 1f, 1f);
			}
		}
	}

	private void SetColor(float value) {
		_colorLerpValue = value;
		_light.color = Color.Lerp(_pursuersColor, _originalColor, value);
	}

	private void SetIntensity(float value) {
		_currentIntensity = value;
	}

	private void SetTravelSpeedIntensity(float value) {
		_currentTravelStateIntensity = value;
	}

}
