using System;
using System.IO;
using System.Linq;
using System.Text;
using Newtonsoft.Json.Linq;
using UnityEngine.UI;
using System.Reflection;
using Example;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// One run of the start, as a user drives it: typed commands through the example's session, with a
/// persistent folder of its own. The output is what the run printed since the last read.
/// </summary>
public sealed unsafe class Play : IDisposable
{
    readonly StringWriter _out = new StringWriter();
    int _read;
    public readonly Session Session;
    public readonly string Folder;
    readonly bool _ownFolder;

    public Play(bool boot = true, string folder = null, bool offline = false, SystemLanguage language = SystemLanguage.English)
    {
        _ownFolder = folder == null;
        Folder = folder ?? NewFolder();
        Application.persistentDataPath = Folder;
        Application.internetReachability = offline ? NetworkReachability.NotReachable : NetworkReachability.ReachableViaLocalAreaNetwork;
        Application.systemLanguage = language;
        // Each run is a new start of the program: every static of the scripts begins as it was declared.
        foreach (var type in typeof(cGameManager).Assembly.GetTypes().Where(t => !t.ContainsGenericParameters))
        {
            var fields = type.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic).Where(f => !f.IsLiteral && !f.IsInitOnly).ToList();
            foreach (var field in fields) field.SetValue(null, field.FieldType.IsValueType ? Activator.CreateInstance(field.FieldType) : null);
            // The initializer is called by its address: reflection runs it only once.
            if (fields.Count > 0 && type.TypeInitializer != null) ((delegate*<void>)type.TypeInitializer.MethodHandle.GetFunctionPointer())();
        }
        Session = new Session(_out);
        Session.Start();
        if (boot) Run("wait 4");
    }

    /// <summary>Runs the commands; returns what was printed meanwhile.</summary>
    public string Run(params string[] commands)
    {
        foreach (var c in commands) Session.Run(c);
        string all = _out.ToString(), now = all.Substring(_read);
        _read = all.Length;
        return now;
    }

    /// <summary>From the menu through the new-game popups into the running first level.</summary>
    public string NewGame()
    {
        return Run("click New game", "click Start", "click Set out", "wait 2.5", "click Just go", "wait 0.2");
    }

    public static cGameManager Game { get { return cGameManager.main; } }

    /// <summary>Runs frames for a while, answering each popup that opens with its last button.</summary>
    public string Travel(float seconds, Func<bool> until = null)
    {
        var output = new StringBuilder();
        for (int i = 0; i < seconds / Session.FrameTime && (until == null || !until()); i++)
        {
            output.Append(Run("wait 0.1"));
            var popup = UnityEngine.Object.FindObjectsOfType<cPopup>().LastOrDefault();
            var button = popup == null ? null : popup.GetComponentsInChildren<Button>().LastOrDefault();
            if (button != null) output.Append(Run("click " + string.Join(" ", button.GetComponentsInChildren<Text>().Select(t => t.text).Where(t => !string.IsNullOrEmpty(t)))));
        }
        return output.ToString();
    }

    public static string NewFolder() { return Path.Combine(Path.GetTempPath(), "game-test-" + Guid.NewGuid().ToString("N")); }

    /// <summary>A copy of the shipped worksheets, changed by edit, served instead of them.</summary>
    public static string ServeSheets(Action<string> edit)
    {
        string dir = NewFolder();
        Directory.CreateDirectory(dir);
        foreach (var f in Directory.GetFiles(CloudConnectorCore.tablesPath)) File.Copy(f, Path.Combine(dir, Path.GetFileName(f)));
        edit(dir);
        CloudConnectorCore.tablesPath = dir;
        return dir;
    }

    /// <summary>Adds rows to a worksheet of a copy; the fields they leave out are blank, as in the sheet.</summary>
    public static void AddRows(string dir, string sheet, params string[] rows)
    {
        string file = Path.Combine(dir, sheet + ".json");
        var table = JArray.Parse(File.ReadAllText(file));
        foreach (var row in rows.Select(JObject.Parse))
        {
            foreach (var field in ((JObject)table[0]).Properties())
                if (row[field.Name] == null) row[field.Name] = field.Value.Type == JTokenType.String ? (JToken)"" : 0;
            table.Add(row);
        }
        File.WriteAllText(file, table.ToString());
    }

    /// <summary>Starts an event by id the way the debug key E does (cInputManager._eventId).</summary>
    public string StartEvent(string id, params string[] then)
    {
        Find<cInputManager>()._eventId = id;
        return Run(new[] { "key E" }.Concat(then).ToArray());
    }

    public static T Find<T>() where T : UnityEngine.Object { return UnityEngine.Object.FindObjectOfType<T>(); }

    public void Dispose()
    {
        Session.Dispose();
        Engine.Reset();
        Application.internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
        CloudConnectorCore.tablesPath = null;
        if (_ownFolder) Directory.Delete(Folder, true);
    }
}
