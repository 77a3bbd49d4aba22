/*
 * Drives the startup scene: it asks the level loader for scene 1 and lets it switch only after
 * data is ready and _minLoadingDuration seconds have passed. With no network, the bundled table
 * and JSON assets are written through cGSFUDataLoader if no files exist. An offline popup then
 * lets the player continue offline or retry. With a network, the data is reloaded and DataLoaded
 * is called back.
 */
using UnityEngine;
using UnityEngine.Events;

public class cLoadingScene : MonoBehaviour {

    public cPopup _popup;
    public TextAsset _jsonFile;
    public TextAsset _tableFile;
    public float _minLoadingDuration;
    private bool _dataLoaded = false;
    private bool _queryConnectivity = false;

    // Use this for initialization
    void Start ()
    {
        cLevelLoader.instance.Load(1);

        LoadDataIfConnected();
    }
	
	// Update is called once per frame
	void Update ()
    {
        _minLoadingDuration -= Time.deltaTime;
        if (_minLoadingDuration < 0)
        {
            // The popup request is used once and shown after 3 seconds; retrying while still
            // offline sets it again.
            if (_queryConnectivity)
            {
                _queryConnectivity = false;
                LeanTween.delayedCall(3, ConnectionPopup);
            } else if (_dataLoaded)
            {
                // Runs every frame once data is loaded, since the loader only needs its flag set.
                cLevelLoader.instance.AllowSceneTransition();
            }
        }
	}


    private void LoadDataIfConnected()
    {
        if (Application.internetReachability == NetworkReachability.NotReachable)
        {
            if (!cGSFUDataLoader.FilesExist())
            {
                cGSFUDataLoader.CreateFilesFrom(_tableFile, _jsonFile);
            }
            _queryConnectivity = true;
        }
        else
        {
            cGSFUDataLoader.ReloadData(true, new UnityAction(DataLoaded));
        }
    }


    private void ConnectionPopup()
    {
        cPopup offlinePopup = Instantiate(_popup);
        offlinePopup.GiveContent(cLocalizationManager.main.GetStrings("_offline_popup_title"), cLocalizationManager.main.GetStrings("_offline_popup_text"), null, null);
        offlinePopup.AddButton(cLocalizationManager.main.GetStrings("_offline_popup_button_offline"), DataLoaded);
        offlinePopup.AddButton(cLocalizationManager.main.GetStrings("_offline_popup_button_retry"), LoadDataIfConnected);
    }


    private void DataLoaded()
    {
        _dataLoaded = true;
    }
}
