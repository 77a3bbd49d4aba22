/*
 * Drives game audio from cGameManager state each frame. It fades menu music, two alternating
 * game-music sources and two ambience sources to per-state volumes, switches the nature ambience
 * and the music variant by pursuer distance, and swaps the travel-speed ambience clip. Game music
 * is queued gaplessly on the DSP clock, alternating between the two sources so one can be
 * scheduled while the other plays. A cGameManager instance must exist for Update and ResetMusic.
 */
using UnityEngine;

public class cMusicPlayer : MonoBehaviour
{
    private static cMusicPlayer _instance;
    public static cMusicPlayer main { get { return _instance; } }

    /// <summary>
    /// Needs at least two entries; only indexes 0 and 1 are used.
    /// </summary>
    [SerializeField] private AudioSource[]  _musicPlayers;
    [SerializeField] private AudioSource    _menuMusicPlayer;
    [SerializeField] private AudioSource    _atmoTravelspeedPlayer;
    [SerializeField] private AudioSource    _atmoNaturePlayer;

    [SerializeField] private AudioClip[] _musicPursuerFar;
    [SerializeField] private AudioClip[] _musicPursuerClose;
    [SerializeField] private AudioClip[] _travelSpeedClips;
    [SerializeField] private AudioClip[] _atmoNatureClips;

    private bool _pursuersClose = false;

    /// <summary>
    /// DSP time at which the next scheduled game clip starts.
    /// </summary>
    private double _nextClipTime;
    private int _musicPlayerIndex = 0;
    private int _nextClipIndex = 0;
    private GameState _currentGamestate;
    private float _silentMusicVolume = 0.1f;
    private float _defaultMusicVolume = 0.5f;

    void Awake()
    {
        _instance = this;
    }
    void Start()
    {
        // Everything starts silent; Update then fades sources up to their state's volumes.
        SetVolume(_musicPlayers[0], 0);
        SetVolume(_musicPlayers[1], 0);
        SetVolume(_menuMusicPlayer, 0);
        SetVolume(_atmoTravelspeedPlayer, 0);
        SetVolume(_atmoNaturePlayer, 0);
        ResetGameMusic();
    }

    private TravelSpeed _currentTravelSpeed = TravelSpeed.NORMAL;

    void Update()
    {
        // A speed index beyond the clip array changes nothing audible but is still recorded, so it
        // is not retried every frame.
        if (_currentTravelSpeed != cGameManager.main.CurrentTravelSpeedType)
        {
            int i = (int)cGameManager.main.CurrentTravelSpeedType;
            if (i < _travelSpeedClips.Length)
            {
                _atmoTravelspeedPlayer.clip = _travelSpeedClips[i];
                _atmoTravelspeedPlayer.Play();
            }
            _currentTravelSpeed = cGameManager.main.CurrentTravelSpeedType;
        }

        bool decreaseMusicVolume = cGameManager.main.CurrentTravelSpeedType == TravelSpeed.REST || cGameManager.main.CurrentTravelSpeedType == TravelSpeed.PREACH;
        // The nature clip switches only on a change, to index 0 when pursuers are farther than the
        // threshold and to index 1 otherwise; both entries must exist.
        if (cGameManager.main.GetPursuerDistance() > cGlobalVariables.main.MusicSwitchDistance)
        {
            if (_pursuersClose)
            {
                _atmoNaturePlayer.clip = _atmoNatureClips[0];
                _atmoNaturePlayer.Play();
                _pursuersClose = false;
            }
        }
        else
        {
            if (!_pursuersClose)
            {
                _atmoNaturePlayer.clip = _atmoNatureClips[1];
                _atmoNaturePlayer.Play();
                _pursuersClose = true;
            }
        }
        // Fades last one second; states without a case keep every volume.
        switch (cGameManager.main.GameState)
        {
            case GameState.GLOSSARY:
                Fade(_atmoTravelspeedPlayer, 1f, 0f);
                break;
            case GameState.MENU:
            case GameState.CREDITS_END:
                Fade(_musicPlayers[0], 1f, 0f);
                Fade(_musicPlayers[1], 1f, 0f);
                Fade(_atmoTravelspeedPlayer, 1f, 0f);
                Fade(_atmoNaturePlayer, 1f, 0f);
                Fade(_menuMusicPlayer, 1f, 1f);
                break;
            case GameState.INTRO:
            case GameState.POPUP:
            case GameState.DRAGGING:
            case GameState.OUTRO:
                Fade(_musicPlayers[0], 1f, decreaseMusicVolume ? _silentMusicVolume : _defaultMusicVolume);
                Fade(_musicPlayers[1], 1f, decreaseMusicVolume ? _silentMusicVolume : _defaultMusicVolume);
                Fade(_menuMusicPlayer, 1f, 0f);
                Fade(_atmoTravelspeedPlayer, 1f, 0f);
                Fade(_atmoNaturePlayer, 1f, 0f);
                break;
            case GameState.RUNNING:
                Fade(_musicPlayers[0], 1f, decreaseMusicVolume ? _silentMusicVolume : _defaultMusicVolume);
                Fade(_musicPlayers[1], 1f, decreaseMusicVolume ? _silentMusicVolume : _defaultMusicVolume);
                Fade(_menuMusicPlayer, 1f, 0f);
                Fade(_atmoTravelspeedPlayer, 1f, decreaseMusicVolume ? 1f : 0.5f);
                Fade(_atmoNaturePlayer, 1f, 1f);
                break;
            default:
                break;
        }

        // Schedules the next clip once less than one second of DSP time remains before it is due.
        if (AudioSettings.dspTime + 1 > _nextClipTime)
        {
            SetNextClip();
        }
    }

    public void ResetMusic()
    {
        switch (cGameManager.main.GameState)
        {
            case GameState.MENU:
                ResetMenuMusic();
                break;
            default:
                ResetGameMusic();
                break;
        }
    }
    private void ResetMenuMusic()
    {
        _menuMusicPlayer.Play();
    }
    private void ResetGameMusic()
    {
        _musicPlayers[0].clip = null;
        _musicPlayers[1].clip = null;

        _nextClipIndex = 0;
        // Starting from the current DSP time makes the first clip play at once.
        _nextClipTime = AudioSettings.dspTime;

        SetNextClip();
    }

    private void Fade (AudioSource source, float duration, float volume)
    {
        // Skips when already at the target or while any tween runs on that object, so a new target
        // waits until the running fade ends.
        if (source.volume != volume && !LeanTween.isTweening(source.gameObject))
        {
            LeanTween.value(source.gameObject, value =>
            {
                SetVolume(source, value);
            }, source.volume, volume, duration);
        }
    }

    private void SetVolume (AudioSource source, float value)
	{
        source.volume = value;
    }

    private void SetMenuMusic ()
    {
        _musicPlayers[_musicPlayerIndex].clip = _musicPursuerClose[_nextClipIndex];
        _musicPlayers[_musicPlayerIndex].PlayScheduled(_nextClipTime);
        _nextClipTime += _musicPursuerFar[_nextClipIndex].length;
        _musicPlayerIndex = 1 - _musicPlayerIndex;
    }

    private void SetNextClip ()
    {
        // The index advances before use, so after ResetGameMusic the first clip played is at index
        // 1, or 0 with a single clip.
        _nextClipIndex = NextIndex(_nextClipIndex, _musicPursuerFar);

        // The variant is chosen once per clip; a distance change during a clip takes effect at the
        // next one.
        if (cGameManager.main.GetPursuerDistance() > cGlobalVariables.main.MusicSwitchDistance)
        {
            _musicPlayers[_musicPlayerIndex].clip = _musicPursuerFar[_nextClipIndex];
        }
        else
        {
            _musicPlayers[_musicPlayerIndex].clip = _musicPursuerClose[_nextClipIndex];
        }

        _musicPlayers[_musicPlayerIndex].PlayScheduled(_nextClipTime);
        // The far clip's length sets the next start time for both variants.
        _nextClipTime += _musicPursuerFar[_nextClipIndex].length;
        _musicPlayerIndex = 1 - _musicPlayerIndex;
    }

    private int NextIndex(int i, AudioClip[] clips)
    {
        // Wraps around the far-clip array: with 3 clips, index 2 goes to 0.
        int next = (i + 1 >= _musicPursuerFar.Length) ? 0 : (i + 1);
        return next;
    }
}
