/*
 * Tracks the time of day as a clock value that normally runs from 0 to 1, mapping it to Night,
 * Morning, Midday or Evening. UpdateClock advances the clock and goes through SetClock, which
 * recomputes the daytime and calls UpdateSun only when the daytime changes. Callers can test the
 * current time with IsTime, using either the enum or a lowercase name.
 */
using System;
using UnityEngine;

public class cWeather : MonoBehaviour {
    //Manager
    [SerializeField]
    private GameObject _sun;
    //Singleton
    private static cWeather _instance;
    public static cWeather main { get { return _instance; } }
    //Status
    private Weathermodes _currentWeather;
    public Weathermodes CurrentWeather { get { return _currentWeather; } }


    //Size of the Daytime
    private float _clock = 0.25f;
    public float Clock {
        // This setter stores the value without recomputing the daytime. Use SetClock to have the
        // daytime follow.
        set {
            _clock = value;
        }
    }

    //Private Variablers
    private Daytimes _daytime = Daytimes.Morning;

    //Public ENUM Getter
    public Daytimes Daytime { get { return _daytime; } }

    /* Public Setter */
    public void SetClock(float clocktime) {
        _clock = clocktime;
        UpdateDayTime(out bool valuechanged);
        if (valuechanged) {
            UpdateSun();
        }
    }

    //Unity Callbacks
    void Awake() {
        _instance = this;
    }

    void Start() {
        // Daytime starts as Morning and 0.25 maps to Morning, so SetClock reports no change.
        // UpdateSun is therefore called here directly.
        SetClock(_clock);
        UpdateSun();
    }

    public void UpdateClock(float deltaTime) {
        // For example, a DaytimeSpeed of 1 adds 0.01 per second, so the clock covers 0 to 1 in 100
        // seconds.
        float newClock = _clock + (deltaTime * 0.01f * cGlobalVariables.main.DaytimeSpeed);
        SetClock(newClock);
    }


    /* Methods */
    private void UpdateDayTime(out bool changed) {
        Daytimes oldDaytime = _daytime;

        // The later checks override the earlier ones. For example, 0.5 passes 0.2 and 0.4 but not
        // 0.6, giving Midday. At or below 0.2, the previous daytime is kept.
        if (_clock > 0.2f) {
            _daytime = Daytimes.Morning;
        }
        if (_clock > 0.4f) {
            _daytime = Daytimes.Midday;
        }
        if (_clock > 0.6f) {
            _daytime = Daytimes.Evening;
        }
        if (_clock > 0.8f) {
            _daytime = Daytimes.Night;
        }
        // The reset happens after the checks above, so this call still reports Night. Later calls
        // keep Night until the clock passes 0.2 again.
        if (_clock > 1.0f) {
            // Happens when you are traveling for long
            _clock = 0;
        }
        if (oldDaytime != _daytime) {
            changed = true;
        } else {
            changed = false;
        }
    }

    public Daytimes StringToTime(string daytime) {
        // The match is exact and case-sensitive. Any other text gives None.
        if (daytime.Equals("morning")) {
            return Daytimes.Morning;
        } else if (daytime.Equals("midday")) {
            return Daytimes.Midday;
        } else if (daytime.Equals("evening")) {
            return Daytimes.Evening;
        } else if (daytime.Equals("night")) {
            return Daytimes.Night;
        } else {
            return Daytimes.None;
        }
    }

    public bool IsTime(string daytime) {
        return IsTime(StringToTime(daytime));
    }

    /// <summary>
    /// _daytime is only ever set to the four real times, so asking for None always gives false.
    /// </summary>
    public bool IsTime(Daytimes daytime) {
        return (_daytime == daytime);
    }

    private void UpdateSun() {
        Color x1, x2;
    }
}
