/*
 * Serves per-language string arrays for localization ids and keeps the current language in a
 * static field; every language change refreshes all registered cLocalizedItem components. Loading
 * is handed to the base data manager through a cGSFULocalizationLoader.
 */
using UnityEngine;

public class cLocalizationManager : cDataManager<LocalizationData>
{
    private static cLocalizationManager _instance = null;
    public static cLocalizationManager main
    {
        get
        {
            return _instance;
        }
    }

    private static GameLanguage _currentLanguage;
    public static GameLanguage Language
    {
        get
        {
            return _currentLanguage;
        }
        set
        {
            // Setting, even to the same value, refreshes every registered localized item.
            _currentLanguage = value;
            RefreshLanguage();
        }
    }

    private void Awake()
    {
        _instance = this;
    }

    protected override void InitDataLoader()
    {
        _dataLoader = new cGSFULocalizationLoader();
    }

    public override void CheckData()
    {

    }

    public string[] GetStrings(string id)
    {
        LocalizationData localization = GetData(id);
        // A record with an empty id counts as not found.
        if (string.IsNullOrEmpty(localization.id))
        {
            return null;
        }
        return localization.strings;
    }

    public static void RefreshLanguage()
    {
        cLocalizedItem.RefreshAll();
    }

    /// <summary>
    /// Replaces {0}, {1} and so on in text with the per-language entries of each array: text "{0}
    /// km" with one array {"5", "5"} yields {"5 km", "5 km"}. All arrays must be non-null and
    /// equally long, otherwise null is returned; the result has one string per entry.
    /// </summary>
    public static string[] Format(string text, params string[][] arrays)
    {
        if (arrays.Length == 0)
        {
            Debug.Log("Cannot concat string arrays - no arrays provided.");
            return null;
        }

        if (arrays[0] == null)
        {
            Debug.Log("Cannot concat string arrays - array 0 is null.");
            return null;
        }

        int length = arrays[0].Length;
        for (int i = 0; i < arrays.Length; i++)
        {
            if (arrays[i] == null)
            {
                Debug.Log("Cannot concat string arrays - array " + i + " is null.");
                return null;
            }
            if (arrays[i].Length != length)
            {
                Debug.Log("Cannot concat string arrays - array lenght does not match.");
                return null;
            }
        }

        string[] strings = new string[length];
        for (int lang = 0; lang < length; lang++)
        {
            strings[lang] = text;
            for (int arr = 0; arr < arrays.Length; arr++)
            {
                strings[lang] = strings[lang].Replace("{" + arr + "}", arrays[arr][lang]);
            }
        }
        return strings;
    }

    /// <summary>
    /// True for null, for an empty array, or when every entry is null or empty.
    /// </summary>
    public static bool IsNullOrEmpty(string[] strings)
    {
        if (strings == null)
        {
            return true;
        }
        foreach (string s in strings)
        {
            if (!string.IsNullOrEmpty(s))
            {
                return false;
            }
        }
        return true;
    }
}
