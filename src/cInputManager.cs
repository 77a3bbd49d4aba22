/*
 * Maps keys to debug actions, each fired when its key is released: saving, forcing level failure
 * or success, toggling character info, starting events, reloading sheet data, switching language
 * and changing the active character's resources.
 */
using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// handles key input and pressing for debug functions
/// </summary>
public class cInputManager : MonoBehaviour
{
    public string _eventId;

    // Use this for initialization
    void Start ()
    {
        // The drag threshold is a tenth of an inch in pixels, so a 160 dpi screen gives 16;
        // Screen.dpi is 0 when unknown, and then every movement counts as a drag.
        EventSystem.current.pixelDragThreshold = Mathf.RoundToInt(0.1f * Screen.dpi);
    }
	
	// Update is called once per frame
	void Update ()
    {
        if (Input.GetKeyUp(KeyCode.F12))
        {
            cGameManager.main.SaveGame();
        }

        if (Input.GetKeyUp(KeyCode.F13))
        {
            cGameManager.main.LevelFail();
        }

        if (Input.GetKeyUp(KeyCode.F14))
        {
            cGameManager.main.LevelSuccess();
        }

        if (Input.GetKeyUp(KeyCode.F15))
        {
            cCharacterInfo.main.ToggleAdditionalInfo();
        }

        // Starts the event whose id is set in the inspector field.
        if (Input.GetKeyUp(KeyCode.E))
            cEventManager.main.StartEvent(_eventId);

        if (Input.GetKeyUp(KeyCode.W))
            cEventManager.main.StartEvent(cEventManager.main.CreateRandomEvent());

        if (Input.GetKeyUp(KeyCode.R))
        {
            // The reload comes first so the shared data loader is LOADING, and worksheet requests
            // made after it wait for the fresh response instead of reading cached data.
            cGSFUDataLoader.ReloadData();
            cGameManager.main.InitLoadData();
        }

        if (Input.GetKeyUp(KeyCode.L))
        {
            // Only EN and DE swap; any other language stays as it is, but the settings are still
            // saved.
            switch(cLocalizationManager.Language)
            {
                case GameLanguage.EN:
                    cLocalizationManager.Language = GameLanguage.DE;
                    break;

                case GameLanguage.DE:
                    cLocalizationManager.Language = GameLanguage.EN;
                    break;
            }

            cSettingsManager.main.Save();
        }

        // LeftShift is checked at the moment of release: with it held each number key subtracts
        // 10, otherwise it adds 10, so Shift+1 lowers doubt by 10.
        if (Input.GetKeyUp(KeyCode.Alpha1))
            cCharacterManager.main.GetActiveCharacter().IncrementResource(ResourceType.DOUBT, Input.GetKey(KeyCode.LeftShift) ? -10f : 10f);

        if (Input.GetKeyUp(KeyCode.Alpha2))
            cCharacterManager.main.GetActiveCharacter().IncrementResource(ResourceType.HUNGER, Input.GetKey(KeyCode.LeftShift) ? -10f : 10f);

        if (Input.GetKeyUp(KeyCode.Alpha3))
            cCharacterManager.main.GetActiveCharacter().IncrementResource(ResourceType.THIRST, Input.GetKey(KeyCode.LeftShift) ? -10f : 10f);

        if (Input.GetKeyUp(KeyCode.Alpha4))
            cCharacterManager.main.GetActiveCharacter().IncrementResource(ResourceType.TIREDNESS, Input.GetKey(KeyCode.LeftShift) ? -10f : 10f);

        if (Input.GetKeyUp(KeyCode.Alpha5))
            cCharacterManager.main.GetActiveCharacter().IncrementResource(ResourceType.DRUNKENNESS, Input.GetKey(KeyCode.LeftShift) ? -10f : 10f);

        if (Input.GetKeyUp(KeyCode.Alpha6))
            cCharacterManager.main.GetActiveCharacter().IncrementResource(ResourceType.INJURY, Input.GetKey(KeyCode.LeftShift) ? -10f : 10f);

        if (Input.GetKeyUp(KeyCode.Alpha7))
            cCharacterManager.main.GetActiveCharacter().IncrementResource(ResourceType.SICKNESS, Input.GetKey(KeyCode.LeftShift) ? -10f : 10f);
	}
}
