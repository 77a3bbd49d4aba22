using System.Collections;
using System.Collections.Generic;
using UnityEngine;

//Generate and display random events. Unknown ones at the end of the line.
public class cSpawnDynamicEvents : MonoBehaviour {
    //Singleton
    private static cSpawnDynamicEvents _instance;
    /// <summary>
    /// Set in Awake. The last instance to wake wins.
    /// </summary>
    public static cSpawnDynamicEvents main { get { return _instance; } }

    [SerializeField]
    private cEventMarker _prefabEvent;
    [SerializeField]
    private Transform _eventMarkerContainer;
    private ArrayList _spawnedEvents;
    /// <summary>
    /// Extra look-ahead is added to the base range in Update, and only for the next Update.
    /// </summary>
    private int _temporaryVisibilityRange;

    private float _viewDistance = 20.0f;


    //==== Code =======================================================================================================================

    #region Interface
    public void AddToVisibility(int value) {
        // Counts for one frame only, because Update resets the range after its pass.
        _temporaryVisibilityRange += value;
    }
    public void CleanDisplay() {
        foreach (cEventMarker evt in _spawnedEvents) {
            if (evt)
                evt.Remove();
        }
        _spawnedEvents.Clear();
    }
    #endregion

    #region Unity Callbacks
    private void Awake() {
        _instance = this;
    }
    
    private void Start() {
        //init
        _spawnedEvents = new ArrayList();
        _temporaryVisibilityRange = cGlobalVariables.main.EventVisibilityRange;
    }
    
    // Update is called once per frame
    private void Update() {
        // Relies on the GameState enum order: every state declared after LOADING counts as
        // started.
        if(cGameManager.main.GameState > GameState.LOADING) {
            //Loop returns events for next run of the line
            for (int i = cGameManager.main.NextEventIndex; i < cGameManager.main.EventList.Count; i++) {
                EventData evt = cGameManager.main.EventList[i];
                float pos = evt.position;//get position
                float dist = pos - cGameManager.main._travelProgress;//get distance to current player pos

                if (dist < 0)//event behind player?
                    continue;

                // The loop stops at the first event beyond the view distance. Nearer events placed
                // later in EventList would get no marker, so the list has to be ordered by
                // position.
                if (dist < _viewDistance) {
                    //search for new events
                    bool found = false;//flag if we found this event already
                    foreach(cEventMarker evtmarker in _spawnedEvents) {//loop through spawned events
                        // Markers are matched to events by exact float position. Two events at the
                        // same position share one marker.
                        if (pos == evtmarker._eventPosition) {
                            //this event is already spawned
                            if (i < (cGameManager.main.NextEventIndex + _temporaryVisibilityRange))
                                evtmarker.RevealCategory();
                            found = true;
                            break;
                        }
                    }

                    if (found == false) {
                        //not found -> spawn it
                        //create random event
                        EventData rndEvent = cEventManager.main.CreateRandomEvent(false, EventCategory.UNKNOWN);
                        rndEvent.position = evt.position;
                        //create marker
                        GameObject evtinst = Instantiate(_prefabEvent.gameObject, _eventMarkerContainer);
                        cEventMarker marker = evtinst.GetComponent<cEventMarker>();
                        marker._eventPosition = rndEvent.position;
                        marker.SetCategory(rndEvent.category);
                        //add to list
                        _spawnedEvents.Add(evtinst.GetComponent<cEventMarker>());
                        //replace event in eventlist
                        cGameManager.main.EventList[i] = rndEvent;
                    }
                } else {//stop after display distance is meet, dont check rest of the events
                    break;
                }
            }

            //reset temporary visibility range
            _temporaryVisibilityRange = cGlobalVariables.main.EventVisibilityRange;
        }
    }
    #endregion
}
