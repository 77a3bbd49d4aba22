/*
 * Holds the tunable game values read from a global worksheet through cGSFUVariableLoader and
 * serves them to the rest of the game. FetchData reads the scalars first, because number_of_levels
 * sizes the per-level arrays, and then reads per-level and per-speed arrays whose keys follow a
 * fixed pattern. Per-level getters index by the game manager's LevelNumber - 1, and per-speed
 * getters by its current travel speed, so both depend on cGameManager state at the moment of the
 * call. The main accessor runs CheckLoadedData before handing out the instance.
 */
using UnityEngine;
using System.Globalization;

public class cGlobalVariables : cDataManager<string>
{
    public const bool LOG_ALL = false;

    /// <summary>
    /// Channels are written as 0-255 values divided by 255 to fit Color's 0-1 range.
    /// </summary>
    public static Color ResourceColorGreen = new Color(139.0f / 255.0f, 181.0f / 255.0f, 18.0f / 255.0f, 255.0f / 255.0f);
    public static Color ResourceColorYellow = new Color(1.0f, 204.0f / 255.0f, 98.0f / 255.0f, 255.0f / 255.0f);
    public static Color ResourceColorRed = new Color(200.0f / 255.0f, 61.0f / 255.0f, 20.0f / 255.0f, 255.0f / 255.0f);

    private static cGlobalVariables _instance;

    /// <summary>
    /// Awake must have set _instance before the first use.
    /// </summary>
    public static cGlobalVariables main { get { _instance.CheckLoadedData();  return _instance; } }

    private float _pursuerSpeed;

    private float _shortcutBonus;
    private int _shortcutsPerLevel;

    private char[] _lineSeparators = new char[] { '\n', ';', ',' };
    private char[] _commandSeparators = new char[] { ' ', '\t' };

    private float[] _travelSpeed = new float[(int)TravelSpeed.COUNT];

    /// <summary>
    /// Rates per resource type, each holding one value per travel speed, filled in FetchData.
    /// </summary>
    private float[][] _resourceRate = new float[(int)ResourceType.COUNT_RESOURCES][];
    public float ResourceRate(ResourceType type)
    {
        return ResourceRate((int)type);
    }
    public float ResourceRate(int type)
    {
        // Picks the rate for the player's current travel speed. For example, TIREDNESS at speed
        // type 2 reads _resourceRate[TIREDNESS][2].
        return _resourceRate[type][(int)cGameManager.main.CurrentTravelSpeedType];
    }

    private float _lowResourceLimit;
    private float _mediumResourceLimit;

    /// <summary>
    /// These per-level arrays are sized 3 until FetchData resizes them to number_of_levels.
    /// </summary>
    private float[] _daytimeSpeed = new float[3];

    private float[] _eventTriggerDistance = new float[3];
    private float[] _eventRandomDistance = new float[3];
    private float[] _eventBigTriggerDistance = new float[3];
    private float[] _eventBigRandomDistance = new float[3];
    private float[] _flowerpickingTriggerDistance = new float[3];
    private float[] _flowerpickingRandomDistance = new float[3];
    /// <summary>
    /// The defaults set here stay in effect when a key is missing or empty in the sheet.
    /// </summary>
    private int _levelCount = 1;

    private float[] _headstart = new float[3];

    private int _inventorySlots = 8;

    private int _eventVisibilityRange = 2;

    private float _merchantFailProbability = 30;

    private float _musicSwitchDistance = 5;

    public char[] LineSeparators { get { return _lineSeparators; } }
    public char[] CommandSeparators { get { return _commandSeparators; } }

    public float CurrentTravelSpeed { get { return _travelSpeed[(int)cGameManager.main.CurrentTravelSpeedType]; } }

    public float PursuerSpeed { get { return _pursuerSpeed; } }

    public float ShortCutBonus { get { return _shortcutBonus; } }
    public int ShortcutsPerLevel { get { return _shortcutsPerLevel; } }

    public float LowResourceLimit { get { return _lowResourceLimit; } }
    public float MediumResourceLimit { get { return _mediumResourceLimit; } }

    /// <summary>
    /// Per-level getters use LevelNumber - 1, so level 1 reads index 0.
    /// </summary>
    public float DaytimeSpeed { get { return _daytimeSpeed[cGameManager.main.LevelNumber-1]; } }

    public float EventTriggerDistance { get { return _eventTriggerDistance[cGameManager.main.LevelNumber-1]; } }
    public float EventRandomDistance { get { return _eventRandomDistance[cGameManager.main.LevelNumber-1]; } }
    public float EventBigTriggerDistance { get { return _eventBigTriggerDistance[cGameManager.main.LevelNumber - 1]; } }
    public float EventBigRandomDistance { get { return _eventBigRandomDistance[cGameManager.main.LevelNumber - 1]; } }

    public float FlowerpickingTriggerDistance { get { return _flowerpickingTriggerDistance[cGameManager.main.LevelNumber - 1]; } }
    public float FlowerpickingRandomDistance { get { return _flowerpickingRandomDistance[cGameManager.main.LevelNumber - 1]; } }
    public int LevelCount { get { return _levelCount; } }

    public float Headstart { get { return _headstart[cGameManager.main.LevelNumber - 1]; } }

    public int InventorySlots { get { return _inventorySlots; } }

    public int EventVisibilityRange { get { return _eventVisibilityRange; } }

    public float MerchantFailProbability { get { return _merchantFailProbability; } }

    public float MusicSwitchDistance { get { return _musicSwitchDistance; } }

    private void Awake()
    {
        _instance = this;
    }

    protected override void InitDataLoader()
    {
        _dataLoader = new cGSFUVariableLoader();
    }

    protected override void FetchData()
    {
        // An empty result leaves every value at its default and logs an error.
        _dataLoader.FetchData(out _data);

        if (_data.Count > 0)
        {
            // Read before the per-level arrays, because LoadDataPerLevel takes their size from
            // LevelCount.
            GetData("number_of_levels", ref _levelCount);

            GetData("resource_low_limit", ref _lowResourceLimit);
            GetData("resource_medium_limit", ref _mediumResourceLimit);

            GetData("music_switchdistance", ref _musicSwitchDistance);
            GetData("shortcut_bonus", ref _shortcutBonus);
            GetData("shortcuts_per_level", ref _shortcutsPerLevel);

            GetData("pursuer_speed", ref _pursuerSpeed);

            GetData("number_of_inventory_slots", ref _inventorySlots);

            GetData("event_visibility_range", ref _eventVisibilityRange);

            GetData("merchant_fail_probability", ref _merchantFailProbability);

            LoadDataPerLevel("headstart", ref _headstart);
            LoadDataPerLevel("daytimespeed", ref _daytimeSpeed);
            LoadDataPerLevel("distance_between_events", ref _eventTriggerDistance);
            LoadDataPerLevel("randomrange_event", ref _eventRandomDistance);
            LoadDataPerLevel("distance_between_big_events", ref _eventBigTriggerDistance);
            LoadDataPerLevel("randomrange_big_event", ref _eventBigRandomDistance);
            LoadDataPerLevel("distance_between_flowerpicking_events", ref _flowerpickingTriggerDistance);
            LoadDataPerLevel("randomrange_flowerpicking", ref _flowerpickingRandomDistance);

            // The inner arrays are created before LoadDataPerTravelSpeed, which replaces any array
            // whose length differs from TravelSpeed.COUNT.
            for (int i = 0; i < _resourceRate.Length; i++)
            {
                _resourceRate[i] = new float[4];
            }

            LoadDataPerTravelSpeed("travel_speed", ref _travelSpeed);
            LoadDataPerTravelSpeed("tiredness_rate", ref _resourceRate[(int)ResourceType.TIREDNESS]);
            LoadDataPerTravelSpeed("doubt_rate", ref _resourceRate[(int)ResourceType.DOUBT]);
            LoadDataPerTravelSpeed("thirst_rate", ref _resourceRate[(int)ResourceType.THIRST]);
            LoadDataPerTravelSpeed("hunger_rate", ref _resourceRate[(int)ResourceType.HUNGER]);
            LoadDataPerTravelSpeed("sickness_rate", ref _resourceRate[(int)ResourceType.SICKNESS]);
            LoadDataPerTravelSpeed("injury_rate", ref _resourceRate[(int)ResourceType.INJURY]);
            LoadDataPerTravelSpeed("drunkenness_rate", ref _resourceRate[(int)ResourceType.DRUNKENNESS]);
        }
        else
            Debug.LogError("Global data was not properly loaded.");
    }

    /// <summary>
    /// Reads one value per speed from keys of the form speed&lt;i&gt;_&lt;name&gt;, from
    /// speed0_travel_speed up to index COUNT - 1.
    /// </summary>
    private void LoadDataPerTravelSpeed(string variableName, ref float[] outArray)
    {
        if (outArray == null || outArray.Length != (int)TravelSpeed.COUNT) outArray = new float[(int)TravelSpeed.COUNT];

        for (int i = 0; i < (int)TravelSpeed.COUNT; i++)
        {
            GetData("speed" + i + "_" + variableName, ref outArray[i]);
        }
    }

    /// <summary>
    /// Reads keys of the form level&lt;n&gt;_&lt;name&gt;, with n starting at 1 (for example
    /// level1_headstart), into index n - 1. A size mismatch first replaces the array with one of
    /// zeros.
    /// </summary>
    private void LoadDataPerLevel(string variableName, ref float[] outArray)
    {
        if (outArray == null || outArray.Length != LevelCount) outArray = new float[LevelCount];

        for (int i = 0; i < LevelCount; i++)
        {
            GetData("level" + (i + 1) + "_" + variableName, ref outArray[i]);
        }
    }

    /// <summary>
    /// Missing or empty entries leave value unchanged. A failed parse logs the problem and, as
    /// TryParse does, sets value to 0. Parsing uses the invariant culture, so "0.5" reads the same
    /// under any device locale.
    /// </summary>
    public void GetData(string variableName, ref float value)
    {
        string text = FindValue(variableName);
        if (string.IsNullOrEmpty(text)) return;

        if (!float.TryParse(text, NumberStyles.Float, CultureInfo.InvariantCulture, out value))
        {
            Debug.Log("Error reading variable " + variableName + ".");
        }
    }

    /// <summary>
    /// Follows the same rules as the float version, but parses with int.TryParse.
    /// </summary>
    public void GetData(string variableName, ref int value)
    {
        string text = FindValue(variableName);
        if (string.IsNullOrEmpty(text)) return;

        if (!int.TryParse(text, out value))
        {
            Debug.Log("Error reading variable " + variableName + ".");
        }
    }

    public void GetData(string variableName, ref string value)
    {
        string text = FindValue(variableName);
        if (string.IsNullOrEmpty(text)) return;

        value = text;
    }

    /// <summary>
    /// Missing keys log an error and return an empty string, which the GetData overloads treat as
    /// keeping the default.
    /// </summary>
    private string FindValue(string variableName)
    {
        if (_data.ContainsKey(variableName)) return _data[variableName];

        Debug.LogError("Variable " + variableName + " does not exist in global worksheet.");
        return string.Empty;
    }

    public override void CheckData()
    {
    }

    /// <summary>
    /// Progress is in percent of the track, and 1 km equals 2 percent, so a 50 km route spans 100.
    /// </summary>
    public const float KilometersToPercent = 2.0f;
    public const float PercentToKilometers = 0.5f;

    /// <summary>
    /// The progress distance between automatic saves in cGameManager.
    /// </summary>
    public const float ProgressBetweenSaves = 5.0f;
}
