/*
 * Event catalog that picks weighted random events and starts them. CreateRandomEvent weighs each
 * loaded event by its frequency, lowered for events picked recently, and checks requirements. The
 * chosen event is then either blocked for a number of picks equal to its frequency or, if
 * once-only, removed from _data. Once-only events sit in two lists: the temporary one is restored
 * by ResetTemporarilyDisabledEvents, the permanent one only through the DisabledEvents setter.
 * StartEvent shows a popup when the event has flavour text and otherwise applies its results
 * directly.
 */
using UnityEngine;
using System.Collections.Generic;

public class cEventManager : cDataManager<EventData>
{
    static cEventManager _instance;
    [SerializeField]
    GameObject _guiEvent;
    [SerializeField]
    GameObject _guiBigEvent;

    int _eventCounter; // Keeps a flat count of events.
    Dictionary<string, int> _blockedEvents = new Dictionary<string, int>(); // Keeps a flag number after when the event happened X events ago.
    List<EventData> _disabledEventsTemp = new List<EventData>(); // List of disabled events. This resets at the beginning of one run.
    List<EventData> _disabledEvents = new List<EventData>(); // List of disabled events. These are never reseted in one run.

    public static cEventManager main
    {
        get { return _instance; }
    }

    /// <summary>
    /// The getter lists the ids in the permanent list. The setter first restores both lists into
    /// _data, then moves each given id out of _data into the permanent list; ids not currently in
    /// _data are ignored.
    /// </summary>
    public List<string> DisabledEvents
    {
        get
        {
            List<string> list = new List<string>();
            foreach (EventData data in _disabledEvents)
            {
                list.Add(data.id);
            }
            return list;
        }
        set
        {
            ResetDisabledEvents();
            ResetTemporarilyDisabledEvents();

            foreach (string id in value)
            {
                DisableEventTemporarily(id);
                DisableEvent(id);
            }
        }
    }

    /// <summary>
    /// Only acts on ids already in the temporary list, so callers move an id there first.
    /// </summary>
    void DisableEvent(string id)
    {
        int index = _disabledEventsTemp.FindIndex(ev => ev.id.Equals(id));
        if (index >= 0)
        {
            _disabledEvents.Add(_disabledEventsTemp[index]);
            _disabledEventsTemp.RemoveAt(index);
        }
    }

    void ResetDisabledEvents()
    {
        foreach (EventData data in _disabledEvents)
        {
            // A reload of the sheets may already have put the id back in _data.
            _data[data.id] = data;
        }
        _disabledEvents.Clear();
    }

    /// <summary>
    /// Removes the event from _data, so random picks and GetData lookups no longer see it; an id
    /// not in _data does nothing.
    /// </summary>
    void DisableEventTemporarily(string id)
    {
        if (_data.ContainsKey(id))
        {
            _disabledEventsTemp.Add(_data[id]);
            _data.Remove(id);
        }
    }
    /// <summary>
    /// Restores one temporarily disabled event, used when a once-only event picked at random is not
    /// started after all.
    /// </summary>
    void ResetTemporarilyDisabledEvents(string id)
    {
        int index = _disabledEventsTemp.FindIndex(ev => ev.id.Equals(id));
        if (index >= 0)
        {
            _data[id] = _disabledEventsTemp[index];
            _disabledEventsTemp.RemoveAt(index);
        }
    }

    public void ResetTemporarilyDisabledEvents()
    {
        foreach (EventData data in _disabledEventsTemp)
        {
            _data[data.id] = data;
        }
        _disabledEventsTemp.Clear();
    }

    /// <summary>
    /// Stores the counter value up to which the event's weight stays lowered; a repeat pick
    /// overwrites it.
    /// </summary>
    void BlockEvent(string id, int duration)
    {
        if (_blockedEvents.ContainsKey(id))
        {
            _blockedEvents[id] = _eventCounter + duration;
        }
        else
        {
            _blockedEvents.Add(id, _eventCounter + duration);
        }
    }

    void Awake()
    {
        _instance = this;
    }

    protected override void InitDataLoader()
    {
        _dataLoader = new cGSFUEventLoader();
    }

    // Create a semi-random event based on a the event frequencies with respect to requirements.
    public EventData CreateRandomEvent(bool big = false, EventCategory category = EventCategory.UNKNOWN)
    {
        if (category == EventCategory.UNKNOWN)
        {
            // Not incrementing when trying to find a category helps the random selection.
            _eventCounter++;
        }

        int eventProbability = 0;
        List<EventData> events = new List<EventData>();
        EventData eventData = new EventData();

        foreach (var pair in _data)
        {
            int currentProbability;

            // Update block list
            if (_blockedEvents.ContainsKey(pair.Value.id))
            {
                // Example: an event with frequency 5 picked at counter 10 is stored as 15. At
                // counter 11 its weight is 5 - (15 - 11 + 1) = 0 and it is skipped; at 12 it is 1
                // and at 15 it is 4. At 16 the entry is removed and the full 5 returns.
                if (_blockedEvents[pair.Value.id] < _eventCounter)
                {
                    _blockedEvents.Remove(pair.Value.id);
                    currentProbability = pair.Value.frequency;
                }
                else
                {
                    currentProbability = pair.Value.frequency - (_blockedEvents[pair.Value.id] - _eventCounter + 1);
                }
            }
            else
            {
                currentProbability = pair.Value.frequency;
            }

            cCharacter requirementMatch = null;

            // Events whose lowered weight is zero or negative are not candidates.
            if (currentProbability > 0)
            {
                if (category != EventCategory.UNKNOWN)
                {
                    if (pair.Value.category != category)
                    {
                        // Not of searched category
                        continue;
                    }
                }

                if (cRequirementManager.CheckRequirements(pair.Value.requirements, ref requirementMatch))
                {
                    // A weight of 10 or more wins at once: the first such event met in dictionary
                    // order is taken and the loop stops, so block entries of later events are not
                    // updated on this call.
                    if (currentProbability >= 10)
                    {
                        eventData = pair.Value;
                        eventData.requirementMatch = requirementMatch;
                        break;
                    }
                    else
                    {
                        eventProbability += currentProbability;
                        EventData candidate = pair.Value;
                        candidate.requirementMatch = requirementMatch;
                        // The candidate carries its lowered weight, which the draw below uses.
                        candidate.frequency = currentProbability;
                        events.Add(candidate);
                    }
                }
            }
        }

        if (string.IsNullOrEmpty(eventData.id))
        {
            // Random.Range with ints excludes the maximum, so each event takes as many of the
            // values as its weight. With no candidates the sum is 0 and no event is picked.
            int random = Random.Range(0, eventProbability);
            // Example: weights 3 and 2 sum to 5, so draws 0 to 2 select the first event and draws
            // 3 and 4 the second.
            foreach (EventData value in events)
            {
                random -= value.frequency;
                if (random < 0)
                {
                    eventData = value;
                    break;
                }
            }
        }

        if (string.IsNullOrEmpty(eventData.id))
        {
            Debug.Log("No valid event found.");
        }
        else if (eventData.once)
        {
            DisableEventTemporarily(eventData.id);
        }
        else
        {
            // The block duration is the event's frequency as returned by GetData.
            BlockEvent(eventData.id, GetData(eventData.id).frequency);
        }

        return eventData;
    }

    public void StartEventOrCategory(EventData eventData)
    {
        cCharacter requirementMatch = null;

        // Requirements are checked again at start time. If they no longer hold, a once-only event
        // is put back and another event of the same category is picked, which does not advance the
        // event counter.
        if (cRequirementManager.CheckRequirements(eventData.requirements, ref requirementMatch))
        {
            eventData.requirementMatch = requirementMatch;
        }
        else
        {
            if (eventData.once)
            {
                ResetTemporarilyDisabledEvents(eventData.id);
            }
            eventData = CreateRandomEvent(false, eventData.category);
        }

        StartEvent(eventData);
    }

    public void StartEvent(EventData eventData)
    {
        // Moves a once-only event from the temporary to the permanent disabled list, so a run
        // reset will not bring it back; one started by its id goes to the temporary list first.
        if (eventData.once)
        {
            DisableEventTemporarily(eventData.id);
            DisableEvent(eventData.id);
        }

        Debug.Log("Starting event: " + eventData.id);

        // Events without flavour text open no popup; their results, if any, are applied at once
        // with the requirement match.
        if (!cLocalizationManager.IsNullOrEmpty(eventData.flavour))
        {
            if (eventData.isBig)
            {
                GameObject newEventGUISpawned = Instantiate(_guiBigEvent);
                newEventGUISpawned.GetComponent<cEventPopup>().GiveContent(eventData);
            }
            else
            {
                GameObject newEventGUISpawned = Instantiate(_guiEvent);
                newEventGUISpawned.GetComponent<cEventPopup>().GiveContent(eventData);
            }
        }
        else if (eventData.results != null)
        {
            cResultManager.ApplyResults(eventData.results, null, false, eventData.requirementMatch);
        }
    }

    public void StartEvent(string id)
    {
        // For an unknown id, GetData returns an entry with an empty id and has already logged the
        // miss.
        EventData eventData = GetData(id);
        if (string.IsNullOrEmpty(eventData.id))
        {
            return;
        }

        StartEvent(eventData);
    }

    public override void CheckData()
    {
        foreach (var pair in _data)
        {
            // Frequency must lie in 0 to 10, matching the draw in CreateRandomEvent, where 10 or
            // more is taken at once.
            if (pair.Value.frequency < 0 || pair.Value.frequency > 10)
            {
                Debug.Log("<color=red>Invalid frequency of event " + pair.Value.id + "</color>");
            }

            cRequirementManager.ValidateSyntax(pair.Value.requirements);

            // Options are looked up in _data, so events that are currently disabled also fail this
            // check.
            foreach (string id in pair.Value.options)
            {
                if (!string.IsNullOrEmpty(id))
                {
                    if (string.IsNullOrEmpty(GetData(id).id))
                    {
                        Debug.Log("<color=red>Invalid option of event " + pair.Value.id + ": " + id + "</color>");
                    }
                }
            }

            cResultManager.CrossCheckValues(pair.Value.results);
        }
    }

    public static EventCategory StringToCategory(string stringCategory)
    {
        // Matching is case-sensitive, and any other string, including null, maps to NEUTRAL and
        // never to UNKNOWN.
        switch (stringCategory)
        {
            case "food": return EventCategory.FOOD;
            case "danger": return EventCategory.DANGER;
            case "merchant": return EventCategory.MERCHANT;
            case "path": return EventCategory.PATH;
            case "water": return EventCategory.WATER;
            default: return EventCategory.NEUTRAL;
        }
    }
}
