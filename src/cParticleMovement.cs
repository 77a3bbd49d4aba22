/*
 * Each frame, sets the particle system's start speed to match the travel speed: 1, 3 or 8 for
 * SLOW, NORMAL or FAST, and 0 for other speeds or whenever the game isn't RUNNING.
 */
using UnityEngine;

public class cParticleMovement : MonoBehaviour
{
    ParticleSystem _particleSystem;

    void Awake() {
        _particleSystem = GetComponent<ParticleSystem>();
    }

    void Update()
    {
        if(cGameManager.main.GameState == GameState.RUNNING) {
            switch (cGameManager.main.CurrentTravelSpeedType) {
                case TravelSpeed.SLOW:
                    SetParticleStartSpeed(1);
                    break;
                case TravelSpeed.NORMAL:
                    SetParticleStartSpeed(3);
                    break;
                case TravelSpeed.FAST:
                    SetParticleStartSpeed(8);
                    break;
                default:
                    SetParticleStartSpeed(0);
                    break;
            }
        } else {
            SetParticleStartSpeed(0);
        }
    }

    /// <summary>
    /// The startSpeed curve is a value copy, so its constant takes effect only after the curve is
    /// assigned back to the main module.
    /// </summary>
    void SetParticleStartSpeed(float value) {
        var mainModule = _particleSystem.main;
        var startSpeed = mainModule.startSpeed;
        startSpeed.constant = value;
        mainModule.startSpeed = startSpeed;
    }
}
