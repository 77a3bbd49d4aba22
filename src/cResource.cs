/*
 * Maps resource type indexes to display names and three-letter short names, with both arrays
 * indexed by the enum value.
 */
using System.Collections.Generic;
using UnityEngine;

public static class cResource
{
    private static string[] _names = { "Zweifel", "Hunger", "Durst", "Müdigkeit", "Trunkenheit", "Verletzheit", "Krankheit" };
    private static string[] _shortNames = { "dou", "hun", "thi", "tir", "dru", "inj", "sic" };
    private static Dictionary<string, ResourceType> _nameToType = null;

    #region name

    public static string GetName(ResourceType type)
    {
        return GetName((int)type);
    }

    public static string GetName(int type)
    {
        return _names[type];
    }

    public static string GetShortName(ResourceType type)
    {
        return GetShortName((int)type);
    }

    public static string GetShortName(int type)
    {
        return _shortNames[type];
    }

    /// <summary>
    /// Builds the lookup table on first use. Only the first three characters of name are compared,
    /// case-sensitively, with the short names, so name needs at least three characters. No match
    /// gives COUNT_RESOURCES.
    /// </summary>
    public static ResourceType GetTypeFromName(string name)
    {
        if (_nameToType == null)
        {
            InitNameToType();
        }

        string shortName = name.Substring(0, 3);
        if (_nameToType.ContainsKey(shortName))
        {
            return _nameToType[shortName];
        }
        else
        {
            return ResourceType.COUNT_RESOURCES;
        }
    }

    static void InitNameToType()
    {
        _nameToType = new Dictionary<string, ResourceType>();
        for (int i = 0; i < _shortNames.Length; ++i)
        {
            _nameToType.Add(_shortNames[i], (ResourceType)i);
        }
    }

    #endregion
}
