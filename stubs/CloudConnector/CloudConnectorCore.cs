// Stand-in for the connector to the spreadsheet web service. GetAllTables reads every worksheet
// from the tables folder (setting STUB_TABLES_PATH, default data/sheets): the table names are the
// file names, the JSON is each file's text. The answer comes on a later frame, as a web request's
// would, and without a connection there is none.
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.Events;

public class CloudConnectorCore
{
    public enum QueryType { getAllTables }

    public class ProcessedResponseEvent : UnityEvent<QueryType, List<string>, List<string>> { }

    public static ProcessedResponseEvent processedResponseCallback = new ProcessedResponseEvent();

    static string _tablesPath;
    public static string tablesPath
    {
        get { return _tablesPath ?? Application.Setting("STUB_TABLES_PATH") ?? Path.Combine(Application.DataRoot, "data", "sheets"); }
        set { _tablesPath = value; }
    }

    class Request : MonoBehaviour { }

    internal static void Clear() { processedResponseCallback = new ProcessedResponseEvent(); }

    public static void GetAllTables(bool runtime = true)
    {
        if (Application.internetReachability == NetworkReachability.NotReachable)
        {
            Debug.LogError("Connection to the spreadsheet service failed: no connection.");
            return;
        }
        var request = new GameObject("~CloudConnector").AddComponent<Request>();
        Object.DontDestroyOnLoad(request.gameObject);
        request.StartCoroutine(Answer(request.gameObject));
    }

    static IEnumerator Answer(GameObject request)
    {
        yield return null;
        var files = Directory.GetFiles(tablesPath, "*.json").OrderBy(f => f).ToList();
        var names = files.Select(Path.GetFileNameWithoutExtension).ToList();
        var json = files.Select(File.ReadAllText).ToList();
        Object.Destroy(request);
        processedResponseCallback.Invoke(QueryType.getAllTables, names, json);
    }
}
