/*
 * Popup for a story event. It picks the event's sound, falling back to one chosen by category,
 * fills in the texts and image through the base popup, and then builds its buttons. An event
 * without options gets a single continue button that applies the event's results. Otherwise, each
 * option whose id resolves and whose requirements pass becomes a button. That button applies the
 * parent event's results and then starts the option as a new event. Option buttons may carry a
 * hint taken from the option's results, shown on a positive or negative background.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;


public class cEventPopup : cPopup
{
    public Sprite positiveHintBg;
    public Sprite negativeHintBg;

    public void GiveContent(EventData ev)
    {
        if (string.IsNullOrEmpty(ev.sound))
        {
            ev.sound = GetSoundName(ev.category);
        }

        GiveContent(ev.name, ev.flavour, ev.sound, ev.image);

        CreateButtons(ev);
    }

    private void CreateButtons(EventData eventData)
    {
        // An options array that is null, empty or starts with an empty id counts as having no
        // options.
        if (eventData.options == null || eventData.options.Length == 0 || string.IsNullOrEmpty(eventData.options[0]))
        {
            AddButton(cLocalizationManager.main.GetStrings("_event_button_continue"), delegate
            {
                ManageResults(eventData);
            }, null, false, null, null);
        }
        else
        {
            for (int i = 0; i < eventData.options.Length; i++)
            {
                EventData option = cEventManager.main.GetData(eventData.options[i]);
                // An option id that cannot be resolved comes back with an empty id and is skipped.
                if (string.IsNullOrEmpty(option.id))
                {
                    continue;
                }

                // Besides deciding whether the button appears, the check writes the option's
                // requirementMatch by reference.
                if (cRequirementManager.CheckRequirements(option.requirements, ref option.requirementMatch))
                {
                    string[] resultString = null;
                    bool isPositive = false;
                    GetButtonResultString(option.results, ref resultString, ref isPositive);
                    // Click order matters: the current event's results are applied first, and only
                    // then does the option start as its own event.
                    Button button = AddButton(option.name, delegate
                    {
                        ManageResults(eventData);
                        ButtonClick(option);
                    }, null, false, resultString, isPositive ? positiveHintBg : negativeHintBg);
                }

            }
        }
    }

    private void ManageResults(EventData currentEventData)
    {
        // The requirementMatch recorded when this event's requirements were checked is passed on
        // with the results.
        cResultManager.ApplyResults(currentEventData.results, null, false, currentEventData.requirementMatch);
    }

    private void ButtonClick(EventData newEventData)
    {
        cEventManager.main.StartEvent(newEventData);
    }

    /// <summary>
    /// Get text for button hint if available.
    /// </summary>
    private void GetButtonResultString(cResultManager.EventResult[] results, ref string[] resultString, ref bool isPositive)
    {
        // Only results with a negative probability are considered, and the first one with a hinted
        // command wins. With none, resultString ends null and isPositive stays false, so the
        // button gets no hint text and the negative background.
        if (results == null)
        {
            resultString = null;
            return;
        }

        foreach (cResultManager.EventResult r in results)
        {
            if (r.probability < 0)
            {
                if (GetButtonResultString(r, ref resultString, ref isPositive))
                {
                    return;
                }
            }
        }

        resultString = null;
    }

    private bool GetButtonResultString(cResultManager.EventResult result, ref string[] resultString, ref bool isPositive)
    {
        bool found = false;
        // Only these four commands produce a hint. Any other command leaves both outputs untouched
        // and returns false.
        switch (result.primaryCommand)
        {
            case cResultManager.ResultCommand.PURSUERGAIN:
                // Example: floatValue 3.6 gives " +4" between the pursuer label and the distance
                // unit, and -2 gives " -2", because the number carries its own sign. A negative
                // value counts as positive for the player.
                resultString = cLocalizationManager.Format("{0}" + (result.floatValue >= 0 ? " +" : " ") + Mathf.RoundToInt(result.floatValue) + "{1}", cLocalizationManager.main.GetStrings("_button_hint_pursuer"), cLocalizationManager.main.GetStrings("_distance"));
                isPositive = result.floatValue < 0;
                found = true;
                break;
            case cResultManager.ResultCommand.ADDSHORTCUT:
                resultString = cLocalizationManager.Format((result.intValue >= 0 ? "+" : string.Empty) + Mathf.RoundToInt(result.intValue) + " {0}", cLocalizationManager.main.GetStrings("_button_hint_shortcut"));
                isPositive = result.intValue >= 0;
                found = true;
                break;
            case cResultManager.ResultCommand.ADDITEM:
                // A zero amount is shown as one, so intValue 0 gives +1 followed by the item's
                // name.
                resultString = cLocalizationManager.Format("+" + (result.intValue == 0 ? 1 : result.intValue) + " {0}", cItemManager.main.GetData(result.stringValue).name);
                isPositive = true;
                found = true;
                break;
            case cResultManager.ResultCommand.REMOVEITEM:
                resultString = cLocalizationManager.Format("-" + (result.intValue == 0 ? 1 : result.intValue) + " {0}", cItemManager.main.GetData(result.stringValue).name);
                isPositive = false;
                found = true;
                break;
            default:
                break;
        }
        return found;
    }

    private string GetSoundName(EventCategory category)
    {
        // Categories without a case, such as UNKNOWN, get an empty sound name.
        string sound = string.Empty;

        switch (category)
        {
            case EventCategory.DANGER:
                sound = "event_danger";
                break;
            case EventCategory.NEUTRAL:
                sound = "event_talk";
                break;
            case EventCategory.MERCHANT:
                sound = "event_merchant";
                break;
            case EventCategory.PATH:
                sound = "event_newpath";
                break;
            case EventCategory.FOOD:
                sound = "event_food";
                break;
            case EventCategory.WATER:
                sound = "event_water";
                break;
        }

        return sound;
    }
}
