/*
 * Persists the language setting to a settings file and applies it on Awake, writing
 * system-language defaults when no file exists yet.
 */
using UnityEngine;

class cSettingsManager : MonoBehaviour
{
    private static cSettingsManager _instance;
    public static cSettingsManager main
    {
        get { return _instance; }
    }

    private cFileIO<sSettings> fileManager = new cFileIO<sSettings>("settings");
    private void Awake()
    {
        _instance = this;
        if (!FileExists())
        {
            LoadDefault();
        }
        else
        {
            Load();
        }
    }
    public void LoadDefault()
    {
        // German systems get DE and every other system language gets EN; assigning Language
        // refreshes all localized items.
        switch (Application.systemLanguage)
        {
            case SystemLanguage.German:
                cLocalizationManager.Language = GameLanguage.DE;
                break;
            default:
                cLocalizationManager.Language = GameLanguage.EN;
                break;
        }
        Save();
    }
    public void Load()
    {
        sSettings settings = fileManager.LoadFile();
        cLocalizationManager.Language = settings.language;
    }
    public void Save()
    {
        // The stored settings hold only the language.
        sSettings settings = new sSettings();
        settings.language = cLocalizationManager.Language;
        fileManager.SaveFile(settings);
    }
    public bool FileExists()
    {
        return fileManager.FileExists();
    }
}
