/*
 * A button for one travel speed. A click applies the speed when the game manager allows it and
 * plays either this button's own clip or a default click, or plays a cancel sound when the speed
 * isn't allowed. Every frame, the disabled overlay follows whether the speed is allowed, and the
 * button turns white only while its speed is the current one.
 */
using UnityEngine;
using UnityEngine.UI;

public class cTravelSpeedButton : MonoBehaviour {
    public TravelSpeed _travelSpeed;
    public Button _button;
    public Image _disabledImage;
    public AudioClip _soundOnActivation;


    //==== Code =======================================================================================================================

    public void Awake() {
        // The button stays interactable even for a disallowed speed, so a click can still produce
        // the cancel sound.
        _button.interactable = true;
        _disabledImage.enabled = false;
    }

    #region Button Callback
    public void SetSpeed() {
        //set speed
        if (cGameManager.main.IsSpeedAllowed(_travelSpeed)) {
            cGameManager.main.SetSpeed(_travelSpeed);
            if (_soundOnActivation != null) {
                //specific sound for this speed
                cSoundManager.main.PlayOneShot(_soundOnActivation);
            } else {
                cSoundManager.main.PlayOneShot("menu_button01");
            }
        } else {
            cSoundManager.main.PlayOneShot("menu_cancel02");
        }
    }
    #endregion

    // Update is called once per frame
    private void Update() {
        if (cGameManager.main.IsSpeedAllowed(_travelSpeed)) {
            _disabledImage.enabled = false;
        } else {
            _disabledImage.enabled = true;
        }
        // Only the active speed's button is white. All others are grey.
        if (cGameManager.main.CurrentTravelSpeedType == _travelSpeed) {
            _button.image.color = Color.white;
        } else {
            _button.image.color = Color.gray;
        }
    }
}
