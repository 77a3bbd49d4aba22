/*
 * Runs the game loop as a state machine over GameState, ticked by Unity's Update. While LOADING it
 * drives data loading one stage per frame, and the final stage calls LoadLevelFromSavegame, which
 * restores a level and switches to MENU. While RUNNING it advances travel and pursuer progress
 * along a track that ends at 100, and fires pre-placed events, flower picking and periodic saves.
 * Each level ends in a race: the pursuer catching up fails it, and reaching 100 leads to the outro
 * and success. Savegames tie it together: CreateSavegame snapshots the live state,
 * LoadVariablesFromSavegame restores it, and a per-level savegame is the restart point after a
 * failure.
 */
using System.Collections.Generic;
using UnityEngine;

public class cGameManager : MonoBehaviour
{
    private static cGameManager _instance;
    /// <summary>
    /// Set in Awake, and other components reach the manager through it, so it holds whichever
    /// instance woke last.
    /// </summary>
    public static cGameManager main { get { return _instance; } }

    /// <summary>
    /// Every IDataManager component on this GameObject, gathered in Awake. InitLoadData resets
    /// them, and LoadData loads and checks them as a group.
    /// </summary>
    private IDataManager[] _dataManagers;

    public GameObject _guiPopup;
    /// <summary>
    /// The setter keeps a history for returning to earlier states. Setting RUNNING clears it, and
    /// any other value pushes the state being left unless that state is LOADING. Example: going
    /// from RUNNING to DRAGGING pushes RUNNING, Update later pops it back, and setting RUNNING
    /// empties the stack again.
    /// </summary>
    public GameState GameState
    {
        get { return _gameState; }
        set
        {
            if(value == GameState.RUNNING) _previousGameStates.Clear();
            else if(_gameState != GameState.LOADING) _previousGameStates.Push(_gameState);

            Debug.Log("Setting game state: " + value);
            _gameState = value;
        }
    }
    private Stack<GameState> _previousGameStates = new Stack<GameState>();

    private GameState _gameState;

    /// <summary>
    /// 1-based, because cGlobalVariables indexes its per-level arrays with LevelNumber - 1.
    /// </summary>
    private int _levelNumber = 1;
    public int LevelNumber { get { return _levelNumber; } }

    private float _pursuerProgress;
    public float PursuerProgress { get { return _pursuerProgress; } }
    /// <summary>
    /// Player progress toward the level end at 100. UpdateGameProgress clamps it to 100 on arrival,
    /// and TakeShortcut caps it at 99.
    /// </summary>
    public float _travelProgress;

    private TravelSpeed _currentTravelSpeedType;
    public TravelSpeed CurrentTravelSpeedType { get { return _currentTravelSpeedType; } }

    /// <summary>
    /// The highest speed currently selectable, recomputed by UpdateMaxTravelSpeed on every frame
    /// that is not loading.
    /// </summary>
    private TravelSpeed _maxTravelSpeedType;

    private int _availableShortcuts;
    public int AvailableShortcuts { get { return _availableShortcuts; } set { _availableShortcuts = value; } }

    /// <summary>
    /// One slot per resource type; savegames copy exactly this many.
    /// </summary>
    private float[] _globalResourceRates = new float[(int)ResourceType.COUNT_RESOURCES];
    public float[] GlobalResourceRates { get { return _globalResourceRates; } }

    public float GetGlobalResourceRate(ResourceType type)
    {
        return GetGlobalResourceRate((int)type);
    }

    public float GetGlobalResourceRate(int type)
    {
        return _globalResourceRates[type];
    }

    public List<EventData> EventList
    {
        get
        {
            return _events;
        }
    }

    public int NextEventIndex
    {
        get
        {
            return _nextEvent;
        }
    }

    /// <summary>
    /// Per-speed lock counters. Each LockSpeed(speed, true) adds one, and a speed counts as locked
    /// while its counter is above zero, so nested locks need matching releases.
    /// </summary>
    private int[] _lockedTravelSpeeds = new int[(int)TravelSpeed.COUNT];

    private void Awake()
    {
        _instance = this;
        // The event list must exist before loading finishes, because loading ends in
        // CreateNewEventList, which edits this list.
        _events = new List<EventData>();
        _nextEvent = 0;

        _dataManagers = GetComponents<IDataManager>();
    }

    // Use this for initialization
    void Start()
    {
        // Loading happens over later frames in Update. This call only enters LOADING and resets
        // the data managers.
        InitLoadData();
        LoadOrCreateCollectibles();
    }

    /// <summary>
    /// Can be called again to reload. Update then keeps calling LoadData until
    /// LoadLevelFromSavegame moves the state out of LOADING.
    /// </summary>
    public void InitLoadData()
    {
        this.GameState = global::GameState.LOADING;

        foreach(var dataManager in _dataManagers)
        {
            dataManager.ResetState();
        }
    }

    // Update is called once per frame
    void Update()
    {
        // No gameplay runs while loading, and LoadData advances one loading stage per frame.
        if (this.GameState == GameState.LOADING)
        {
            LoadData();
            return;
        }

        // The speed cap follows resource state and locks even outside RUNNING, so the current
        // speed is also clamped in menus and popups.
        UpdateMaxTravelSpeed();

        switch (this.GameState)
        {
            case GameState.RUNNING:
                // An open popup or an active drag pauses progress. The POPUP and DRAGGING cases
                // below leave the paused state again.
                if (cPopup.openPopups > 0) this.GameState = GameState.POPUP;
                else if(cDraggableItem.IsDragging) this.GameState = GameState.DRAGGING;
                else UpdateGameProgress();
                break;
            case GameState.POPUP:
                if (cPopup.openPopups == 0) this.GameState = global::GameState.RUNNING;
                break;
            case GameState.DRAGGING:
                // Pop returns to the state that was left when dragging began. With an empty
                // history the game stays in DRAGGING.
                if (!cDraggableItem.IsDragging && _previousGameStates.Count > 0) this.GameState = _previousGameStates.Pop();
                break;
            case GameState.OUTRO:
                // OUTRO is entered from InitLevelEndSequence, and success waits until every popup,
                // including those of the end-of-level event, is closed.
                if (cPopup.openPopups == 0 && _travelProgress >= 100.0f) LevelSuccess();
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// Advances travel by one frame. Only one event fires per frame: if progress skips past two
    /// event positions, the second one fires on the next frame.
    /// </summary>
    private void UpdateGameProgress()
    {
        _gameTime += Time.deltaTime;

        _levelTime += Time.deltaTime;

        cWeather.main.UpdateClock(Time.deltaTime);

        // Distance this frame is the per-second speed of the current speed type times the frame
        // time. For example, speed 0.5 over 0.02 s adds 0.01.
        float progress = cGlobalVariables.main.CurrentTravelSpeed * Time.deltaTime;
        _travelProgress += progress;

        if (_nextEvent < _events.Count)
        {
            EventData nextEvent = _events[_nextEvent];
            if (_travelProgress >= nextEvent.position)
            {
                // Big events start directly, while other events go through StartEventOrCategory.
                if (nextEvent.isBig) cEventManager.main.StartEvent(nextEvent);
                else cEventManager.main.StartEventOrCategory(nextEvent);
                _nextEvent++;
            }
        }

        if(_travelProgress > _nextFlowerPicking)
        {
            cFlowerPickingManager.main.CreateRandomItem();
            SetNextFlowerPicking();
        }

        // Saves every ProgressBetweenSaves (5) units of progress. For example, loading at 20
        // schedules saves past 25, then 30, and so on.
        if(_travelProgress > _nextSave)
        {
            SaveGame();
            _nextSave += cGlobalVariables.ProgressBetweenSaves;
        }

        float pursuerProgress = cGlobalVariables.main.PursuerSpeed * Time.deltaTime;
        _pursuerProgress += pursuerProgress;

        // Being caught is checked before arrival, so if both happen in the same frame the level
        // fails.
        if (_pursuerProgress >= _travelProgress)
            LevelFail();
        else if ( _travelProgress >= 100.0f)
        {
            _travelProgress = 100.0f;
            InitLevelEndSequence();
        }
    }

    /// <summary>
    /// Called once per frame while LOADING. Each call does one step and returns, and any stage in a
    /// state other than NONE or DONE is simply waited on. The order is global variables, then every
    /// data manager, then CheckData on all of them and the level load. The level load's
    /// ResetGameStates sets MENU and so ends loading.
    /// </summary>
    private void LoadData()
    {
        // Load globals first
        if (cGlobalVariables.main.State == DataLoadingState.NONE)
        {
            cGlobalVariables.main.LoadData();
            return;
        }

        // Globals loaded? Load events.
        if (cGlobalVariables.main.State == DataLoadingState.DONE)
        {
            // Events not yet loaded? try again
            if(cEventManager.main.State == DataLoadingState.NONE)
            {
                foreach (var dataManager in _dataManagers)
                {
                    dataManager.LoadData();
                }
                return;
            }

            if(cEventManager.main.State == DataLoadingState.DONE)
            {
                // Check alle data from the data managers
                foreach (var dataManager in _dataManagers)
                {
                    dataManager.CheckData();
                }

                LoadLevelFromSavegame();
            }
        }
    }

    /// <summary>
    /// Toggles between menu and play. From MENU it starts the intro sequence, and from any other
    /// state except LOADING it returns to MENU. Music is reset in every case, including LOADING.
    /// </summary>
    public void StartStopLevel()
    {
        switch (this.GameState)
        {
            case GameState.LOADING:
                break;
            case GameState.MENU:
                this.GameState = GameState.INTRO;
                InitLevelStartSequence();
                break;
            default:
                this.GameState = GameState.MENU;
                break;
        }

        cMusicPlayer.main.ResetMusic();
    }

    public void PreviousGameState()
    {
        switch (this.GameState)
        {
            case GameState.LOADING:
                break;
            default:
                // Writes the field directly and bypasses the setter, so the current state is not
                // pushed and the popped state does not clear the history.
                if (_previousGameStates.Count > 0) _gameState = _previousGameStates.Pop();
                Debug.Log("Setting previous game state: " + _gameState);
                break;
        }
    }

    private void InitLevelStartSequence()
    {
        // Being more than 5 units past the headstart counts as a game in progress, so the resume
        // event plays instead of the level intro. Either event starts 2 s later through LeanTween.
        if(_travelProgress > cGlobalVariables.main.Headstart + 5)
        {
            LeanTween.delayedCall(2.0f, ()=> {
                cEventManager.main.StartEvent("_resumegame");
            });
        }
        else
        {
            LeanTween.delayedCall(2.0f, () => {
                cEventManager.main.StartEvent(cStrings.eventIntroLevel(LevelNumber));
            });
        }
    }

    private void InitLevelEndSequence()
    {
        cEventManager.main.StartEvent(cStrings.eventEndLevel(LevelNumber));
        GameState = global::GameState.OUTRO;
    }

    /// <summary>
    /// Restores the savegame stored at the start of the level as the current one, so both the
    /// restart and any later load resume from the beginning of the level. Collectibles are saved
    /// separately, so unlocks survive the failure.
    /// </summary>
    public void LevelFail()
    {
        // Eventuele feedback + popup voor level opnieuw beginnen
        var savegame = cSavegameManager.main.LoadLevelSavegame();
        cSavegameManager.main.SaveCurrentSavegame(savegame);
        SaveCollectibles();

        var popup = Instantiate(_guiPopup).GetComponent<cPopup>();
        popup.GiveContent(cLocalizationManager.main.GetStrings("_level_fail_popup_title"), cLocalizationManager.main.GetStrings("_level_fail_popup_text"), "level_lost", null);
        popup.AddButton(cLocalizationManager.main.GetStrings("_level_fail_popup_button_restart"), LoadLevelFromSavegame);
        popup.AddButton(cLocalizationManager.main.GetStrings("_button_menu"), LoadMainMenu);
    }

    /// <summary>
    /// Builds the start of the next level: the current snapshot with the level number raised and
    /// the per-level values reset. Writing it as both the current and the level savegame makes it
    /// the restart point for LevelFail on the next level.
    /// </summary>
    public void LevelSuccess()
    {
        // Eventuele feedback + popup voor doorgaan naar volgende level
        var savegame = CreateSavegame();
        savegame.levelNumber++;
        SetLevelStartingValues(ref savegame);
        cSavegameManager.main.SaveCurrentSavegame(savegame);
        cSavegameManager.main.SaveLevelSavegame(savegame);
        SaveCollectibles();

        var popup = Instantiate(_guiPopup).GetComponent<cPopup>();
        // Passing the last configured level ends the game. For example, with LevelCount 3,
        // finishing level 3 gives 4, and the win popup leads to CREDITS_END.
        if(savegame.levelNumber > cGlobalVariables.main.LevelCount)
        {
            popup.GiveContent(cLocalizationManager.main.GetStrings("_game_success_popup_title"), cLocalizationManager.main.GetStrings("_game_success_popup_text"), "game_won", null);
            popup.AddButton(cLocalizationManager.main.GetStrings("_game_success_popup_button"), () => { GameState = GameState.CREDITS_END; });
        }
        else
        {
            popup.GiveContent(cLocalizationManager.main.GetStrings("_level_success_popup_title"), cLocalizationManager.main.GetStrings("_level_success_popup_text"), "level_won", null);
            // LoadLevelFromSavegame leaves the state at MENU, so StartStopLevel then moves to
            // INTRO and starts the next level.
            popup.AddButton(cLocalizationManager.main.GetStrings("_level_success_popup_button_next"), () => { LoadLevelFromSavegame(); StartStopLevel(); });
            popup.AddButton(cLocalizationManager.main.GetStrings("_button_menu"), LoadMainMenu);
        }
    }

    public void LockSpeed(TravelSpeed speed, bool value)
    {
        LockSpeed((int)speed, value);
    }

    /// <summary>
    /// Out-of-range indices are ignored. Passing false removes one lock.
    /// </summary>
    public void LockSpeed(int speed, bool value)
    {
        if (speed < 0 || speed >= (int)TravelSpeed.COUNT) return;

        if (value) _lockedTravelSpeeds[speed]++;
        else _lockedTravelSpeeds[speed]--;
    }

    public void UnlockSpeed(TravelSpeed speed)
    {
        _lockedTravelSpeeds[(int)speed]--;
    }

    /// <summary>
    /// A speed is allowed when it is at or below the resource-based cap and not locked. For
    /// example, with the cap at NORMAL, FAST is refused even if it has no locks.
    /// </summary>
    public bool IsSpeedAllowed(TravelSpeed speed)
    {
        return speed <= _maxTravelSpeedType && _lockedTravelSpeeds[(int)speed] <= 0;
    }

    /// <summary>
    /// Maps the characters' highest resource state to a cap: LOW allows FAST, MEDIUM allows NORMAL,
    /// and anything else allows SLOW. Locked speeds then lower the cap one step at a time; for
    /// example, a NORMAL cap with NORMAL locked becomes SLOW. The current speed is then pulled down
    /// to the cap.
    /// </summary>
    private void UpdateMaxTravelSpeed()
    {
        switch (cCharacterManager.main.GetMaxResourceState())
        {
            case ResourceState.LOW:
                _maxTravelSpeedType = TravelSpeed.FAST;
                break;
            case ResourceState.MEDIUM:
                _maxTravelSpeedType = TravelSpeed.NORMAL;
                break;
            default:
                _maxTravelSpeedType = TravelSpeed.SLOW;
                break;
        }

        // The cap stops at the first speed even if that one is locked too.
        while (_maxTravelSpeedType > TravelSpeed.REST && _lockedTravelSpeeds[(int)_maxTravelSpeedType] > 0)
        {
            _maxTravelSpeedType--;
        }

        if (_currentTravelSpeedType > _maxTravelSpeedType)
        {
            _currentTravelSpeedType = _maxTravelSpeedType;
        }
    }

    /// <summary>
    /// Requests that are not allowed are ignored, and the current speed stays as it was.
    /// </summary>
    public void SetSpeed(TravelSpeed value)
    {
        if (IsSpeedAllowed(value))
        {
            _currentTravelSpeedType = value;
        }
    }

    /// <summary>
    /// Puts the game back to MENU and caches the per-level event spacing. These values read
    /// LevelNumber as it stands when this is called.
    /// </summary>
    public void ResetGameStates()
    {
        GameState = global::GameState.MENU;

        _eventTriggerDistance = cGlobalVariables.main.EventTriggerDistance;
        _eventRandomDistance = cGlobalVariables.main.EventRandomDistance;
        _eventBigTriggerDistance = cGlobalVariables.main.EventBigTriggerDistance;
        _eventBigRandomDistance = cGlobalVariables.main.EventBigRandomDistance;

        // Close all popups. Events without popup should be removed when the (next) event is called
        foreach (var t in FindObjectsOfType<cPopup>())
            t.Close();

        // Characters are cleared here because LoadVariablesFromSavegame adds the saved ones
        // afterwards.
        cCharacterManager.main.Clear();
    }

    /// <summary>
    /// The travel progress at which the next flower-picking item appears.
    /// </summary>
    private float _nextFlowerPicking;

    /// <summary>
    /// The savegame keeps per-character data in parallel lists, and index i in each list belongs to
    /// character i, as written by CreateSavegame or SetFirstLevelValues.
    /// </summary>
    private void LoadVariablesFromSavegame(sSaveGame savegame)
    {
        _currentTravelSpeedType = savegame.travelSpeedType;
        _travelProgress = savegame.travelProgress;
        _pursuerProgress = savegame.pursuerProgress;

        for (int i = 0; i < savegame.characters.Count; i++)
        {
            cCharacterManager.main.AddCharacter(savegame.characters[i], savegame.inventories[i], savegame.properties[i], savegame.resources[i], savegame.resourceRates[i]);
        }
        cCharacterInfo.main.SetCharacter(cCharacterManager.main.GetMainCharacter());

        _levelTime = savegame.levelTime;
        _levelNumber = savegame.levelNumber;
        _availableShortcuts = savegame.availableShortcuts;
        cEventManager.main.DisabledEvents = savegame.disabledEvents;

        for (int i = 0; i < _lockedTravelSpeeds.Length; i++)
        {
            _lockedTravelSpeeds[i] = savegame.lockedTravelSpeeds[i];
        }

        for (int i = 0; i < _globalResourceRates.Length; i++)
        {
            _globalResourceRates[i] = savegame.globalResourceRates[i];
        }
    }

    /// <summary>
    /// Full level (re)load: reset the state, make sure a savegame exists, and restore it. Then
    /// rebuild the event list and the flower and save schedules from the restored progress.
    /// </summary>
    public void LoadLevelFromSavegame()
    {
        ResetGameStates();

        if (!cSavegameManager.main.SavegameExists()) cSavegameManager.main.NewSavegame();

        var savegame = cSavegameManager.main.LoadCurrentSavegame();

        // A stored level above 5 is discarded and replaced by a fresh savegame.
        if (savegame.levelNumber > 5)
        {
            cSavegameManager.main.NewSavegame();
            savegame = cSavegameManager.main.LoadCurrentSavegame();
        }

        // A level of 0 or less marks a fresh game. _levelNumber is set first because per-level
        // globals such as Headstart index by LevelNumber - 1.
        if (savegame.levelNumber <= 0)
        {
            _levelNumber = 1;
            SetFirstLevelValues(ref savegame);
            SetLevelStartingValues(ref savegame);
        }

        LoadVariablesFromSavegame(savegame);

        // _nextEvent is reset before CreateNewEventList so that the whole list is rebuilt from the
        // restored progress.
        _nextEvent = 0;
        CreateNewEventList();
        _nextFlowerPicking = _travelProgress;
        SetNextFlowerPicking();
        _nextSave = _travelProgress + cGlobalVariables.ProgressBetweenSaves;
    }

    /// <summary>
    /// Resets only the per-level parts of a savegame: normal speed, progress at the headstart, the
    /// pursuer at 0, a fresh set of shortcuts and no speed locks.
    /// </summary>
    private void SetLevelStartingValues(ref sSaveGame savegame)
    {
        savegame.travelSpeedType = TravelSpeed.NORMAL;
        savegame.travelProgress = cGlobalVariables.main.Headstart;
        savegame.pursuerProgress = 0;
        savegame.levelTime = 0;
        savegame.availableShortcuts = cGlobalVariables.main.ShortcutsPerLevel;
        for (int i = 0; i < savegame.lockedTravelSpeeds.Length; i++)
        {
            savegame.lockedTravelSpeeds[i] = 0;
        }
    }

    /// <summary>
    /// Fills a savegame for a new game from the starting character list. Every character starts
    /// with 0 in each resource and a rate of 100, and all global rates are 100.
    /// </summary>
    private void SetFirstLevelValues(ref sSaveGame savegame)
    {
        savegame.characters = new List<string>(cCharacterManager.main._charactersAtStart);
        foreach (var characterID in cCharacterManager.main._charactersAtStart)
        {
            CharacterData character = cCharacterManager.main.GetData(characterID);
            if (string.IsNullOrEmpty(character.id)) continue;
            savegame.inventories.Add(cItemManager.main.GetItemList(character.inventory));
            savegame.properties.Add(new List<string>(character.properties));
        }

        savegame.levelNumber = 1;

        for (int i = 0; i < savegame.globalResourceRates.Length; i++)
            savegame.globalResourceRates[i] = 100;

        // Reset resources when the game is started from scratch
        savegame.resources.Clear();
        savegame.resourceRates.Clear();
        for (int i = 0; i < savegame.characters.Count; i++)
        {
            savegame.resources.Add(new List<float>());
            savegame.resourceRates.Add(new List<float>());
            for (int j = 0; j < (int)ResourceType.COUNT_RESOURCES; j++)
            {
                savegame.resources[i].Add(0.0f);
                savegame.resourceRates[i].Add(100.0f);
            }
        }
    }

    /// <summary>
    /// Snapshots the live state into a new savegame. Per-character lists are appended in
    /// GetCharacters order, so index i in each list belongs to the same character, which
    /// LoadVariablesFromSavegame relies on.
    /// </summary>
    private sSaveGame CreateSavegame()
    {
        sSaveGame savegame = new sSaveGame(true);

        savegame.travelSpeedType = _currentTravelSpeedType;
        savegame.travelProgress = _travelProgress;
        savegame.pursuerProgress = _pursuerProgress;

        foreach (var c in cCharacterManager.main.GetCharacters())
        {
            savegame.characters.Add(c.Data.id);

            List<string> items = new List<string>();
            foreach (var i in c.Inventory.List)
            {
                items.Add(i.id);
            }
            savegame.inventories.Add(items);

            List<string> properties = new List<string>();
            foreach(var prop in c.Properties)
            {
                properties.Add(prop.id);
            }
            savegame.properties.Add(properties);

            List<float> res = new List<float>();
            List<float> resRates = new List<float>();
            for (int i = 0; i < (int)ResourceType.COUNT_RESOURCES; i++)
            {
                res.Add(c.GetResource(i));
                resRates.Add(c.GetResourceRate(i));
            }
            savegame.resources.Add(res);
            savegame.resourceRates.Add(resRates);
        }

        savegame.levelTime = _levelTime;
        savegame.levelNumber = _levelNumber;
        savegame.availableShortcuts = _availableShortcuts;
        savegame.disabledEvents = cEventManager.main.DisabledEvents;

        for (int i = 0; i < _lockedTravelSpeeds.Length; i++)
        {
            savegame.lockedTravelSpeeds[i] = _lockedTravelSpeeds[i];
        }

        for (int i = 0; i < _globalResourceRates.Length; i++)
        {
            savegame.globalResourceRates[i] = _globalResourceRates[i];
        }

        return savegame;
    }

    public void SaveGame()
    {
        var savegame = CreateSavegame();

        cSavegameManager.main.SaveCurrentSavegame(savegame);
        SaveCollectibles();
    }

    /// <summary>
    /// If no collectibles file exists, new collectibles are created first. Null lists become empty,
    /// so the glossary always receives a list.
    /// </summary>
    public void LoadOrCreateCollectibles()
    {
        if (!cSavegameManager.main.CollectiblesExist()) cSavegameManager.main.NewCollectibles();

        var collectibles = cSavegameManager.main.LoadCollectibles();

        cGlossary.main.UnlockedItems = collectibles.unlockedItems ?? new List<string>();
        cGlossary.main.UnlockedCharacters = collectibles.unlockedCharacters ?? new List<string>();
    }

    /// <summary>
    /// Collectibles are stored apart from the game savegame and are written on every save, failure
    /// and success.
    /// </summary>
    public void SaveCollectibles()
    {
        var collectibles = new sSaveCollectibles(true);

        collectibles.unlockedItems = cGlossary.main.UnlockedItems;
        collectibles.unlockedCharacters = cGlossary.main.UnlockedCharacters;

        cSavegameManager.main.SaveCollectibles(collectibles);
    }

    /// <summary>
    /// Moves the next flower threshold by the per-level trigger distance plus a random offset. For
    /// example, a distance of 10 and a range of 3 place it 7 to 13 units further on.
    /// </summary>
    private void SetNextFlowerPicking()
    {
        _nextFlowerPicking += cGlobalVariables.main.FlowerpickingTriggerDistance + UnityEngine.Random.Range(-cGlobalVariables.main.FlowerpickingRandomDistance, cGlobalVariables.main.FlowerpickingRandomDistance);
    }

    public void LoadMainMenu()
    {
        GameState = global::GameState.MENU;
    }

    /// <summary>
    /// An external gain moves the pursuer closer, capped at travel progress so it is at most level
    /// with the player. Reaching that point fails the level in UpdateGameProgress.
    /// </summary>
    public void AddPursuerGain(float value)
    {
        _pursuerProgress += value;
        if (_pursuerProgress > _travelProgress)
            _pursuerProgress = _travelProgress;

        cPursuerMarker pursuerMarker = FindObjectOfType<cPursuerMarker>();
        if (pursuerMarker)
        {
            pursuerMarker.Animate();
        }
    }

    public float GetPursuerDistance()
    {
        return Mathf.Abs(_travelProgress - _pursuerProgress);
    }

    /// <summary>
    /// _nextEvent indexes the first event not yet triggered, and earlier entries stay in the list.
    /// </summary>
    private List<EventData> _events;
    private int _nextEvent;

    private float _eventTriggerDistance;
    private float _eventRandomDistance;
    private float _eventBigTriggerDistance;
    private float _eventBigRandomDistance;

    private float _gameTime;
    private float _levelTime;
    private float _nextSave;
    private bool _gameFinished;

    /// <summary>
    /// Spends one shortcut to jump ahead. Progress is capped at 99 so the level end still comes
    /// from travel in UpdateGameProgress. The flower threshold moves by the same bonus to keep its
    /// remaining gap, and the events ahead are regenerated from the new position.
    /// </summary>
    public void TakeShortcut()
    {
        if (_availableShortcuts <= 0)
            return;

        --_availableShortcuts;
        _travelProgress += cGlobalVariables.main.ShortCutBonus;
        if (_travelProgress > 99)
            _travelProgress = 99;

        // Update flower picking for missing distance
        _nextFlowerPicking += cGlobalVariables.main.ShortCutBonus;

        CreateNewEventList();
    }

    /// <summary>
    /// Keeps the events already triggered and regenerates the rest from current progress up to 100,
    /// spaced by the trigger distance plus a random offset. For example, at progress 20 with
    /// distance 10 and range 2, the first event falls between 28 and 32, and each later one about
    /// 10 further, until the next would reach 100.
    /// </summary>
    public void CreateNewEventList()
    {
        cEventManager.main.ResetTemporarilyDisabledEvents();

        _events.RemoveRange(_nextEvent, _events.Count - _nextEvent);
        float startDistance = _travelProgress;
        float destination = 100.0f;

        float dist = startDistance + _eventTriggerDistance + Random.Range(-_eventRandomDistance, _eventRandomDistance);

        while (dist < destination)
        {
            EventData newEvent = new EventData();
            newEvent.position = dist;
            _events.Add(newEvent);

            dist += _eventTriggerDistance + Random.Range(-_eventRandomDistance, _eventRandomDistance);
        }

        cSpawnDynamicEvents.main.CleanDisplay();
    }

    /// <summary>
    /// Maps state names to GameState values, and unknown names are ignored.
    /// </summary>
    public void SetState(string state)
    {
        switch (state)
        {
            case "running":
                GameState = global::GameState.RUNNING;
                break;
            case "menu":
                GameState = global::GameState.MENU;
                break;
            case "story":
                GameState = global::GameState.INTRO;
                break;
            case "tutorial":
                GameState = global::GameState.TUTORIAL01;
                break;
            default:
                break;
        }
    }
}

/// <summary>
/// Orders events by position, truncating the difference to an int. Positions less than 1 apart,
/// such as 3.2 and 3.9, therefore compare as equal.
/// </summary>
public class EventComparer : IComparer<EventData>
{
    public int Compare(EventData x, EventData y)
    {
        return (int)(x.position - y.position);
    }
}
