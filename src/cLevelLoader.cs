/*
 * A loading screen that persists across scenes, loads scenes in the background and covers each
 * switch with a fading panel. Awake keeps a single instance alive. Load stores a scene index and
 * starts LoadNewScene, which holds back activation until AllowSceneTransition has been called and
 * the load reaches 90%. It then fades the panel in and lets the scene activate when the fade
 * completes. After each scene load, Update fades the panel out once no game manager exists or the
 * game state is no longer LOADING.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using UnityEngine.SceneManagement;

public class cLevelLoader : MonoBehaviour
{
    /// <summary>
    /// Pending scene index. -1 means none, in which case sLoadLevel names the scene instead.
    /// </summary>
    public static int iLoadLevel = -1;
    public static string sLoadLevel = string.Empty;
    [SerializeField] Image _panel;
    [SerializeField] Text _loadingText;

    static Canvas _canvas;

    public static cLevelLoader instance; //Singleton
    bool _fadingIn = false;
    /// <summary>
    /// Only ever set to true, so once allowed, later loads show progress and fade in without
    /// waiting again.
    /// </summary>
    bool _sceneTransitionAllowed = false;

    /// <summary>
    /// Starts true so the first scene also fades out, and each sceneLoaded callback re-arms it.
    /// </summary>
    bool _readyForFadeOut = true;

    public Color _bgColor;
    private Color _bgColorTransparent;

    void Awake()
    {
        // Any later loader destroys its own object, so only the first one survives across scenes.
        if (instance != null)
        {
            Destroy(gameObject);
        } else
        {
            instance = this;
            Setup();
        }
    }


    void Setup()
    {
        _canvas = GetComponent<Canvas>();
        DontDestroyOnLoad(gameObject);
        SceneManager.sceneLoaded += OnLevelFinishedLoading;
        _panel.color = _bgColor;
        // The transparent colour is the background colour with alpha 0, so the fades change only
        // opacity.
        _bgColorTransparent = _bgColor;
        _bgColorTransparent.a = 0f;
    }

    //Called by LeanTween
    void FinishFadeOut()
    {
        _canvas.enabled = false;
        _panel.color = _bgColorTransparent;
    }


    public void Load(int index)
    {
        // An index already stored in iLoadLevel wins over the argument: Load(1) with iLoadLevel 3
        // loads scene 3.
        if (iLoadLevel < 0)
        {
            if (!HasInstance())
            {
                return;
            }
            iLoadLevel = index;
        }

        LoadScene();
    }


    public void AllowSceneTransition()
    {
        _sceneTransitionAllowed = true;
    }


    void LoadScene()
    {
        StartCoroutine(LoadNewScene());
    }

    //Called with StartCorutine
    IEnumerator LoadNewScene()
    {
        AsyncOperation async;
        if (iLoadLevel >= 0)
        {
            async = SceneManager.LoadSceneAsync(iLoadLevel);
        }
        else
        {
            async = SceneManager.LoadSceneAsync(sLoadLevel);
        }
        // With activation off, the operation stops at progress 0.9 and isDone stays false until
        // the fade-in sets it back on.
        async.allowSceneActivation = false;

        // The requests are cleared at once so the next Load can store new ones.
        sLoadLevel = string.Empty;
        iLoadLevel = -1;
        _fadingIn = false;

        while (!async.isDone)
        {
            if (async.progress < 0.9f)
            {
                if (_loadingText && _sceneTransitionAllowed)
                {
                    _loadingText.enabled = true;
                    // Progress runs from 0 to 0.9 here, so adding 10 shows 10% to 99%; for
                    // example, 0.45 shows 55%.
                    _loadingText.text = Mathf.Floor(async.progress * 100 + 10) + "%";
                }
            }
            else
            {
                // _fadingIn ensures the fade-in tween starts only once per load.
                if (!_fadingIn && _sceneTransitionAllowed)
                {
                    if (_loadingText) _loadingText.text = "100%";
                    _fadingIn = true;
                    _canvas.enabled = true;
                    LeanTween.value(_panel.gameObject, _bgColorTransparent, _bgColor, 1).setOnUpdate(
                                    val => { _panel.color = val; }).setOnComplete(() =>
                    {
                        //Allow Activation of the new level
                        async.allowSceneActivation = true;
                    });
                }
                else if (_loadingText)
                {
                    _loadingText.text = "100%";
                }
            }
            
            yield return null;
        }
        yield return async;
    }


    void Update()
    {
        if (_readyForFadeOut)
        {
            // A missing game manager counts as not loading, so scenes without one fade out right
            // away.
            if (cGameManager.main == null || cGameManager.main.GameState != GameState.LOADING)
            {
                FadeOut();
                _readyForFadeOut = false;
            }
        }
    }


    void FadeOut()
    {
        LeanTween.value(_panel.gameObject, _bgColor, _bgColorTransparent, 1).setOnUpdate(
                        val => { _panel.color = val; }).setOnComplete(FinishFadeOut);
    }


    private void OnDisable()
    {
        SceneManager.sceneLoaded -= OnLevelFinishedLoading;
    }


    private void OnLevelFinishedLoading(Scene scene, LoadSceneMode mode)
    {
        // Re-arms Update to fade the panel out for the newly loaded scene.
        _readyForFadeOut = true;
    }


    static bool HasInstance()
    {
        if (!instance)
        {
            Debug.LogError("Loading Screen is not existing in scene.");
        }
        return instance;
    }
}
