/*
 * Controls which main menu buttons appear and what they start. Three button groups are toggled:
 * new game, continue from savegame, and continue a running game. After a game is started or
 * resumed, the running-game group replaces the others one second later. Actions go through
 * cGameManager and disable the child Buttons during a transition. The buttons come back on a
 * timer, or when data reloading calls back. The static main property returns the most recently
 * awakened menu.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

public class cMainMenu : MonoBehaviour
{

    public GameObject[] _newGameButtons;
    public GameObject[] _continueGameButtons;
    public GameObject[] _continueRunningGameButtons;

    public cPopup _difficultyPopup;
    public cPopup _popup;

    static cMainMenu _instance;

    public static cMainMenu main
    {
        get { return _instance; }
    }


    public void Awake()
    {
        // The last menu to awaken replaces any earlier one in main.
        _instance = this;
        UpdateButtons();
    }


    public void UpdateButtons()
    {
        // Every group is hidden first, so only the group chosen below ends up visible.
        foreach (GameObject button in _continueRunningGameButtons)
        {
            button.SetActive(false);
        }
        foreach (GameObject button in _continueGameButtons)
        {
            button.SetActive(false);
        }
        foreach (GameObject button in _newGameButtons)
        {
            button.SetActive(false);
        }

        // No Savegame? OR Game is finished?
        if (cSavegameManager.main.SavegameExists() && cSavegameManager.main.LoadLevelSavegame().levelNumber <= 5)
        {
            // A savegame at level 5 or lower offers continue; a missing save or a higher level
            // offers a new game instead.
            foreach (GameObject button in _continueGameButtons)
            {
                button.SetActive(true);
            }
        } else
        {
            foreach (GameObject button in _newGameButtons)
            {
                button.SetActive(true);
            }
        }
        EnableButtons(true);


    }


    /* BUTTONS * * * * * * * * * * * * * * * * * * * * * * * * * * * */
    void ActivatePauseMenuButtons()
    {
        foreach (GameObject button in _newGameButtons)
        {
            button.SetActive(false);
        }
        foreach (GameObject button in _continueGameButtons)
        {
            button.SetActive(false);
        }
        foreach (GameObject button in _continueRunningGameButtons)
        {
            button.SetActive(true);
        }
        EnableButtons(true);
    }


    /// <summary>
    /// A new game goes through two popups: a confirmation that opens the difficulty popup, whose
    /// button starts the game.
    /// </summary>
    public void OpenNewGamePopup()
    {
        cPopup newGamePopup = Instantiate(_popup);
        newGamePopup.GiveContent(cLocalizationManager.main.GetStrings("_newgame_popup_title"), cLocalizationManager.main.GetStrings("_newgame_popup_text"), null, null);
        newGamePopup.AddButton(cLocalizationManager.main.GetStrings("_newgame_popup_button_cancel"), null);
        newGamePopup.AddButton(cLocalizationManager.main.GetStrings("_newgame_popup_button_continue"), OpenDifficultyPopup);
    }


    public void OpenDifficultyPopup()
    {
        cPopup difficultyPopup = Instantiate(_difficultyPopup);
        difficultyPopup.AddButton(cLocalizationManager.main.GetStrings("_difficulty_popup_button"), StartNewGame);
    }


    private void StartNewGame()
    {
        // The fresh savegame is created before loading, so the level comes from it.
        cSavegameManager.main.NewSavegame();
        cGameManager.main.LoadLevelFromSavegame();
        cGameManager.main.StartStopLevel();
        EnableButtons(false);
        // Buttons stay disabled for one second, then the running-game group is shown and enabled.
        LeanTween.delayedCall(1, ActivatePauseMenuButtons);
    }



    public void ContinueGame()
    {
        cGameManager.main.LoadLevelFromSavegame();
        cGameManager.main.StartStopLevel();
        EnableButtons(false);
        LeanTween.delayedCall(1, ActivatePauseMenuButtons);
    }



    public void ContinueRunningGame()
    {
        // Returns to whatever game state was active before the menu.
        cGameManager.main.PreviousGameState();
        EnableButtons(false);
        LeanTween.delayedCall(1, ActivatePauseMenuButtons);
    }


    public void OpenGlossary()
    {
        cGameManager.main.GameState = GameState.GLOSSARY;
        cGlossary.main.Reset();
        EnableButtons(false);
        LeanTween.delayedCall(1, delegate() { EnableButtons(true); });
    }


    public void LoadData()
    {
        EnableButtons(false);
        // The parameterless EnableButtons overload is the reload callback, so the buttons come
        // back when reloading finishes.
        cGSFUDataLoader.ReloadData(true, new UnityAction(EnableButtons));
        cGameManager.main.InitLoadData();
    }



    private void EnableButtons(bool value)
    {
        // With the default search only buttons on active objects are found, so hidden groups keep
        // their previous interactable setting.
        Button[] buttons = GetComponentsInChildren<Button>();
        foreach (Button button in buttons)
        {
            button.interactable = value;
        }
    }



    private void EnableButtons()
    {
        EnableButtons(true);
    }


    public void ChangeLanguage()
    {
        // Toggles between English and German; any other language stays unchanged but is still
        // saved.
        switch (cLocalizationManager.Language)
        {
            case GameLanguage.EN:
                cLocalizationManager.Language = GameLanguage.DE;
                break;
            case GameLanguage.DE:
                cLocalizationManager.Language = GameLanguage.EN;
                break;
            default:
                break;
        }

        cSettingsManager.main.Save();
    }


    public void OpenCredits()
    {
        cGameManager.main.GameState = GameState.CREDITS_MENU;
        EnableButtons(false);
        LeanTween.delayedCall(1, delegate () { EnableButtons(true); });
    }
}
