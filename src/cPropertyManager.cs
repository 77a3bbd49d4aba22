/*
 * Property catalog that resolves lists of property ids to their entries and cross-checks each
 * entry's results.
 */
using System.Collections.Generic;
using UnityEngine;
using System.Collections;

public class cPropertyManager : cDataManager<PropertyData>
{
    protected static cPropertyManager _instance;

    public static cPropertyManager main
    {
        get { return _instance; }
    }

    void Awake()
    {
        _instance = this;
    }

    protected override void InitDataLoader()
    {
        _dataLoader = new cGSFUPropertyLoader();
    }

    /// <summary>
    /// Keeps input order and duplicates. Empty ids are logged and skipped, and unknown ids are
    /// dropped after GetData logs them.
    /// </summary>
    public List<PropertyData> GetPropertyData(IEnumerable<string> ids)
    {
        List<PropertyData> properties = new List<PropertyData>();

        foreach (string id in ids)
        {
            if (string.IsNullOrEmpty(id))
            {
                Debug.Log("Property id is an empty string.");
                continue;
            }

            string propertyId = id;
            PropertyData propertyData = GetData(propertyId);
            if (!string.IsNullOrEmpty(propertyData.id))
            {
                properties.Add(propertyData);
            }
        }

        return properties;
    }

    /// <summary>
    /// Only the results of each property are cross-checked.
    /// </summary>
    public override void CheckData()
    {
        foreach (var pair in _data)
        {
            cResultManager.CrossCheckValues(pair.Value.results);
        }
    }
}
