/*
 * Base class for worksheet loaders. LoadData asks cGSFUDataLoader for one worksheet's JSON, the
 * two-parameter subclass parses it into an array of rows and fires the caller's callback, and
 * after that FetchData can turn those rows into a dictionary.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

public abstract class cGSFULoader<T>
{
    public delegate void LoaderCallback();

    protected LoaderCallback _callback;
    protected string _worksheetName;

    public cGSFULoader(string worksheetName)
    {
        _worksheetName = worksheetName;
    }

    public void LoadData(LoaderCallback callback)
    {
        // The callback is stored before the request because, when the data is READY,
        // GetWorksheetData calls ParseData at once and ParseData invokes it.
        _callback = callback;
        cGSFUDataLoader.GetWorksheetData(_worksheetName, ParseData);
    }

    public abstract void FetchData(out Dictionary<string, T> data);
    protected abstract void ParseData(string jsonData);
}

public abstract class cGSFULoader<Data, SheetData> : cGSFULoader<Data>
{
    protected SheetData[] _sheetData;

    public cGSFULoader(string worksheetName) : base(worksheetName) { }

    protected override void ParseData(string jsonData)
    {
        _sheetData = GSFUJsonHelper.JsonArray<SheetData>(jsonData);
        _callback.Invoke();
    }
}
