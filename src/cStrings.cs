/*
 * Central table of string keys: ids with a leading underscore and clip names for the sound
 * manager, plus builders for numbered keys. The sound constants are matched against serialized
 * clip names in cSoundManager or, when absent there, loaded as an .ogg file of that name from
 * streaming assets.
 */
using UnityEngine;

public static class cStrings 
{
    /// <summary>
    /// Prefixes a literal zero: index 3 gives "Person 03" and index 10 gives "Person 010", so
    /// two-digit suffixes come only from indexes 1 to 9.
    /// </summary>
    public static string soundCharacter (int index)
    {
        return "Person 0" + index;
    }

    public const string distance = "_distance";

    /// <summary>
    /// Each popup has title, text and button ids, grouped here by popup.
    /// </summary>
    public const string offlineTitle    = "_offline_popup_title";
    public const string offlineText     = "_offline_popup_text";
    public const string offlineButtonOffline = "_offline_popup_button_offline";
    public const string offlineButtonRetry = "_offline_popup_button_retry";

    public const string levelFailTitle = "_level_fail_popup_title";
    public const string levelFailText = "_level_fail_popup_text";
    public const string levelFailButtonRestart = "_level_fail_popup_button_restart";

    public const string levelSuccessTitle = "_level_success_popup_title";
    public const string levelSuccessText = "_level_success_popup_text";
    public const string levelSuccessButtonNext = "_level_success_popup_button_next";

    public const string gameSuccessTitle = "_game_success_popup_title";
    public const string gameSuccessText = "_game_success_popup_text";
    public const string gameSuccessButton = "_game_success_popup_button";

    public const string levelButtonBackToMenu = "_button_menu";

    public const string merchantButtonTrade = "_button_trade";
    public const string merchantButtonCancel = "_button_cancel";

    public const string resultPursuer = "_button_hint_pursuer";
    public const string resultShortcut = "_button_hint_shortcut";

    public const string glossaryCharacters = "_glossary_characters";
    public const string glossaryItems = "_glossary_items";

    public const string eventButtonContinue = "_event_button_continue";

    public const string difficultyButton = "_difficulty_popup_button";

    public const string newgameTitle = "_newgame_popup_title";
    public const string newgameText = "_newgame_popup_text";
    public const string newgameButtonContinue = "_newgame_popup_button_continue";
    public const string newgameButtonCancel = "_newgame_popup_button_cancel";

    /// <summary>
    /// Numbered per level without padding: level 2 gives "_endlevel2" and level 12 gives
    /// "_endlevel12".
    /// </summary>
    public static string eventEndLevel (int level)
    {
        return "_endlevel" + level;
    }
    /// <summary>
    /// Same scheme: level 1 gives "_introlevel1".
    /// </summary>
    public static string eventIntroLevel(int level)
    {
        return "_introlevel" + level;
    }

    /// <summary>
    /// Clip names rather than ids, so they carry no leading underscore.
    /// </summary>
    public const string soundGameWon = "game_won";
    public const string soundLevelWon = "level_won";
    public const string soundLevelLost = "level_lost";

    /// <summary>
    /// Played by cButton's click, cancel and error handlers; renaming one of these clip assets
    /// means changing its name here.
    /// </summary>
    public const string soundButtonClick = "menu_button01";
    public const string soundButtonCancel = "menu_cancel01";
    public const string soundButtonError = "menu_cancel02";

    public const string soundResourceAnyUp = "resource_any_up";
    public const string soundResourceAnyDown = "resource_any_up";
    public const string soundResourceDrunkennessUp = "resource_drunkenness_up";
    public const string soundResourceInjuryUp = "resource_injury_up02";
    public const string soundResourceSicknessUp = "resource_sickness_up02";

    public const string soundInteractionPick = "interaction_pick";
    public const string soundInteractionUse_01 = "interaction_use01";
    public const string soundInteractionUse_02 = "interaction_use02";
    public const string soundInteractionGive = "interaction_give";
	public const string soundInteractionDrop = "interaction_drop";

	public const string soundShortcut = "shortcut";

    public const string soundEventDanger = "event_danger";
    public const string soundEventNeutral = "event_talk";
    public const string soundEventMerchant = "event_merchant";
    public const string soundEventPath = "event_newpath";
    public const string soundEventFood = "event_food";
    public const string soundEventWater = "event_water";

    /// <summary>
    /// Event ids for resuming and merchant outcomes; unlike the level events they take no number.
    /// </summary>
    public const string eventResumeGame = "_resumegame";
    public const string eventMerchantSuccess = "_merchantsuccess";
    public const string eventMerchantFail = "_merchantfail";
    public const string eventMerchantFailOnce = "_merchantfailonce";
    public const string eventMerchantCancel = "_merchantcancel";

    /// <summary>
    /// Property ids share the underscore prefix of the other ids.
    /// </summary>
    public const string propertySick = "_sick";
    public const string propertyHurt = "_hurt";
    public const string propertyDrunk = "_drunk";
}
