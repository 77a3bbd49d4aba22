/*
 * Shows and spends the player's shortcuts. The click handler takes a shortcut and plays a sound,
 * or plays a cancel sound when none are left. Update greys the button out and hides the number at
 * zero. It also keeps one pip image per available shortcut: the base _countImage plus instantiated
 * copies spaced 12 units apart.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class cShortcutButton : MonoBehaviour {

    public Button _button;
    public Text _text;
    public Image _disabledImage;
    public Image _countImage;

    private List<Image> _countImages = new List<Image>();


    //==== Code =======================================================================================================================

    #region Button Callback
    public void TakeShortcut() {
        if (cGameManager.main.AvailableShortcuts <= 0) {
            //feedback that there are not any shortcuts left
            cSoundManager.main.PlayOneShot("menu_cancel02");
        } else {
            //take a shortcut
            cGameManager.main.TakeShortcut();
            cSoundManager.main.PlayOneShot("shortcut");
        }
    }
    #endregion

    // Update is called once per frame
    void Update () {
		//Update Visuals
        if(cGameManager.main.AvailableShortcuts <= 0) {
            // At zero, the number is hidden and the disabled overlay covers the button.
            _text.text = "";
            _disabledImage.enabled = true;
            _button.image.color = Color.gray;
        } else {
            _text.text = "" + cGameManager.main.AvailableShortcuts;
            _disabledImage.enabled = false;
            _button.image.color = Color.white;
        }
        //update count
        UpdateCount();
	}

    private void UpdateCount() {
        //switch disable
        if (cGameManager.main.AvailableShortcuts <= 0)
            _countImage.enabled = false;
        else
            _countImage.enabled = true;
        //delete images
        while(_countImages.Count > 0 && cGameManager.main.AvailableShortcuts < (_countImages.Count + 1)) {
            Destroy(_countImages[_countImages.Count - 1].gameObject);
            _countImages.RemoveAt(_countImages.Count - 1);
        }
        //instantiate new ones
        while (cGameManager.main.AvailableShortcuts > (_countImages.Count + 1)) {
            Image img = Instantiate(_countImage, transform);
            _countImages.Add(img);
            img.transform.localPosition = _countImage.transform.localPosition + new Vector3(12, 0, 0) * _countImages.Count;
        }
    }

}
