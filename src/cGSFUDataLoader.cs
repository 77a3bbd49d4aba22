/*
 * Fetches every worksheet from the cloud connector and caches the table names and their JSON in
 * two parallel lists, then hands one worksheet's JSON to whoever asks for it. A static state moves
 * from NONE to READY when saved files exist, or else to DIRTY, then to LOADING while a request is
 * out, then to READY. Requests made during LOADING wait per worksheet name until ParseData
 * receives the response, and ParseData also saves both lists to disk for the next start.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using static CloudConnectorCore;

public class cGSFUDataLoader 
{
    enum DataState { NONE, DIRTY, LOADING, READY }

    private static DataState _state = DataState.NONE;

    private static List<string> _tableNames;
    /// <summary>
    /// Parallel to _tableNames: entry i is the JSON of the table named at index i.
    /// </summary>
    private static List<string> _jsonData;

    private static Dictionary<string, UnityAction<string>> _dataCallback = new Dictionary<string, UnityAction<string>>();
    private static UnityAction _dataCallbackSingle;

    private static cFileIO<List<string>> _tableFile;
    private static cFileIO<List<string>> _jsonFile;

    private static void SendRequest(bool runtime = true)
    {
        // Removing ParseData before adding it keeps it registered once however many requests are
        // sent, so a response is not parsed twice.
        processedResponseCallback.RemoveListener(ParseData);
        processedResponseCallback.AddListener(ParseData);
        GetAllTables(runtime);
        _state = DataState.LOADING;
    }

    private static void ParseData(QueryType query, List<string> tableNames, List<string> jsonData)
    {
        _tableNames = tableNames;
        _jsonData = jsonData;

        SaveToFile();

        // Ready before the callbacks, so a worksheet that one of them asks for is served at once.
        _state = DataState.READY;

        InvokeCallbacks();
    }

    static void InvokeCallbacks()
    {
        // Only names present in the response are answered; a waiting callback for any other
        // worksheet is dropped by the Clear below without being called.
        for (int i = 0; i < _tableNames.Count; i++)
        {
            if (_dataCallback.ContainsKey(_tableNames[i]))
                _dataCallback[_tableNames[i]]?.Invoke(_jsonData[i]);
        }

        _dataCallback.Clear();
        // The single reload callback runs after all the worksheet callbacks.
        _dataCallbackSingle?.Invoke();
        _dataCallbackSingle = null;
    }

    public static void GetWorksheetData(string worksheetName, UnityAction<string> OnUpdate)
    {
        switch (_state)
        {
            case DataState.NONE:
                if (FilesExist())
                {
                    LoadFromFile();
                }
                else
                {
                    _state = DataState.DIRTY;
                }
                // Both branches change the state, so this recursive call lands in READY or DIRTY
                // and does not loop.
                GetWorksheetData(worksheetName, OnUpdate);
                break;

            case DataState.DIRTY:
                SendRequest(true);
                // SendRequest has already switched to LOADING, so this call only queues OnUpdate.
                GetWorksheetData(worksheetName, OnUpdate);
                break;

            case DataState.LOADING:
                // The latest request wins: a manager that loads again has replaced its loader.
                _dataCallback[worksheetName] = OnUpdate;
                break;

            case DataState.READY:
                int index = _tableNames.IndexOf(worksheetName);

                // An unknown worksheet name is ignored, and OnUpdate is never called.
                if (index >= 0)
                    OnUpdate?.Invoke(_jsonData[index]);
                break;
        }
    }
    
    /// <summary>
    /// Sends a fresh request even when cached data is READY; because the state becomes LOADING,
    /// worksheet requests made afterwards wait for the new data.
    /// </summary>
    public static void ReloadData(bool runtime = true, UnityAction OnUpdate = null)
    {
        _dataCallbackSingle = OnUpdate;
        SendRequest(runtime);
    }

    public static bool FilesExist()
    {
        if (_tableFile == null)
            _tableFile = new cFileIO<List<string>>("tables");

        if (_jsonFile == null)
            _jsonFile = new cFileIO<List<string>>("json");

        return _tableFile.FileExists() && _jsonFile.FileExists();
    }

    /// <summary>
    /// Seeds the cache files from bundled assets written in the same binary format as SaveToFile;
    /// the state is unchanged, so this only matters if it runs before the first worksheet request
    /// reads the files.
    /// </summary>
    public static void CreateFilesFrom(TextAsset tables, TextAsset json)
    {
        if (_tableFile == null)
            _tableFile = new cFileIO<List<string>>("tables");

        if (_jsonFile == null)
            _jsonFile = new cFileIO<List<string>>("json");

        _tableFile.OverwriteWith(tables);
        _jsonFile.OverwriteWith(json);
    }

    private static void SaveToFile()
    {
        if (_tableFile == null)
            _tableFile = new cFileIO<List<string>>("tables");

        if (_jsonFile == null)
            _jsonFile = new cFileIO<List<string>>("json");

        _tableFile.SaveFile(_tableNames);
        _jsonFile.SaveFile(_jsonData);
    }

    private static void LoadFromFile()
    {
        if (_tableFile == null)
            _tableFile = new cFileIO<List<string>>("tables");

        if (_jsonFile == null)
            _jsonFile = new cFileIO<List<string>>("json");

        _tableNames = _tableFile.LoadFile();
        _jsonData = _jsonFile.LoadFile();
        _state = DataState.READY;
    }
}
