/*
 * Shared enums and one settings struct used across the game: the resource kinds and their three
 * levels, game states, languages, travel speeds, times of day and weather modes.
 */
using UnityEngine;

public enum ResourceType {
    DOUBT,
    HUNGER,
    THIRST,
    TIREDNESS,
    DRUNKENNESS,
    INJURY,
    SICKNESS,
    /// <summary>
    /// A trailing COUNT member's value equals the number of members above it, so COUNT_RESOURCES is
    /// 7 here.
    /// </summary>
    COUNT_RESOURCES
}
public enum ResourceState {
    LOW,
    MEDIUM,
    HIGH,
    COUNT_RESOURCESTATES
}

public enum GameState {
    NONE,
    LOADING,
    INTRO,
    RUNNING,
    POPUP,
    MENU,
    DRAGGING,
    OUTRO,
    GLOSSARY,
    TUTORIAL01,
    TUTORIAL02,
    TUTORIAL03,
    TUTORIAL04,
    TUTORIAL05,
    TUTORIAL06,
    CREDITS_MENU,
    CREDITS_END
}

public enum GameLanguage {
    EN,
    DE,
    COUNT
}
[System.Serializable]
public struct sSettings {
    public GameLanguage language;
}

public enum TravelSpeed {
    REST,
    PREACH,
    SLOW,
    NORMAL,
    FAST,
    COUNT
}

public enum Daytimes { Night, Morning, Midday, Evening, None}

public enum Weathermodes { Clear, Cloudy, Fog, Rain}
