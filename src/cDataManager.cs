/*
 * Generic base for the game's data catalogs: each subclass supplies a loader in InitDataLoader and
 * a validation pass in CheckData, and this class drives loading and lookup by string id. LoadData
 * marks the state LOADING and hands ParseData to the loader as its completion callback. ParseData
 * then marks the state DONE, and FetchData fills the shared _data dictionary from the loader.
 * GetAllData and GetData first call CheckLoadedData, which starts a load whenever the state is not
 * DONE.
 */
using System.Collections.Generic;
using UnityEngine;
using System.Linq;

public interface IDataManager
{
    void CheckLoadedData();
    DataLoadingState State { get; }
    void ResetState();
    void LoadData();
    void CheckData();
}

public enum DataLoadingState
{
    LOADING,
    DONE,
    NONE,
    ERROR
}

public abstract class cDataManager<Data> : MonoBehaviour, IDataManager
{
    protected cGSFULoader<Data> _dataLoader;
    protected DataLoadingState _loadingState;
    protected abstract void InitDataLoader();
    public abstract void CheckData();


    public DataLoadingState State
    {
        get { return _loadingState; }
    }
    public void ResetState()
    {
        // With the state back at NONE, the next GetData or GetAllData call starts a fresh load
        // through CheckLoadedData.
        _loadingState = DataLoadingState.NONE;
    }
    public void LoadData()
    {
        _loadingState = DataLoadingState.LOADING;

        InitDataLoader();

        _dataLoader.LoadData(ParseData);
    }
    public void ParseData()
    {
        _loadingState = DataLoadingState.DONE;

        FetchData();
    }
    protected virtual void FetchData()
    {
        _dataLoader.FetchData(out _data);
    }
    public void CheckLoadedData()
    {
        if (_loadingState != DataLoadingState.DONE)
        {
            if (_dataLoader == null)
            {
                InitDataLoader();
            }
            LoadData();
        }
    }

    protected Dictionary<string, Data> _data = new Dictionary<string, Data>();

    public List<Data> GetAllData()
    {
        CheckLoadedData();
        return _data.Values.ToList();
    }

    public Data GetData(string id)
    {
        CheckLoadedData();

        Data data = default(Data);
        if (id != null && _data.TryGetValue(id, out data))
        {
            return data;
        }
        else
        {
            if (string.IsNullOrEmpty(id))
            {
                Debug.Log("Id is an empty string.");
            }
            else
            {
                Debug.Log("\"" + id + "\" not found.");
            }
            // On a miss the default value is returned, and callers in these files detect it by its
            // empty id.
            return data;
        }
    }
}
