using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Whole run state written to the current and level save files; lists indexed per character run
/// parallel to characters.
/// </summary>
[System.Serializable]
public struct sSaveGame
{
    // played level
    public int levelNumber; 

    // physical distance remaining that is travelled so far computed from initial distance 
    public float travelProgress;

    // % [0.0, 1.0] of the distance travelled by the pursuers
    public float pursuerProgress;

    // list of remaining characters as names
    // the first character in this group is always the leader character
    public List<string> characters; 

    // list of inventory items per character as names 
    public List<List<string>> inventories; 

    // list of properties per character as names
    public List<List<string>> properties; 

    // list of resources per character
    public List<List<float>> resources;

    // list of rates to consider with each character
    public List<List<float>> resourceRates;

    // current travel speed as enum
    public TravelSpeed travelSpeedType;

    // amount of time played in the _current_ level
    public float levelTime;

    // list of locked travel speeds
    public int[] lockedTravelSpeeds;

    // list of global resource rates per resource
    public float[] globalResourceRates;

    // number of special shortcut interactions available from start
    public int availableShortcuts;

    // list of disabled events (by disabling resource acquisition)
    public List<string> disabledEvents;

    /// <summary>
    /// Allocates every collection so a fresh save serializes with empty lists rather than nulls;
    /// the numeric fields stay zero.
    /// </summary>
    public sSaveGame(bool init) : this ()
    {
        characters = new List<string>();
        inventories = new List<List<string>>();
        properties = new List<List<string>>();
        resources = new List<List<float>>();
        resourceRates = new List<List<float>>();
        lockedTravelSpeeds = new int[(int)TravelSpeed.COUNT];
        globalResourceRates = new float[(int)ResourceType.COUNT_RESOURCES];
        disabledEvents = new List<string>();
    }   
}

[System.Serializable]
public struct sSaveCollectibles
{
    public List<string> unlockedItems;
    public List<string> unlockedCharacters;

    public sSaveCollectibles (bool init) : this ()
    {
        unlockedItems = new List<string>();
        unlockedCharacters = new List<string>();
    }
}

/// <summary>
/// Lazily created singleton over three files: the running save, the save taken at level start, and
/// collectibles that outlive a new game.
/// </summary>
public class cSavegameManager
{
    public cSavegameManager()
    {
        _instance = this;
    }
    public static cSavegameManager main
    {
        // The constructor stores itself in _instance, so creating the object here is enough to
        // fill it.
        get { if (_instance == null) { new cSavegameManager(); } return _instance; }
    }
    private static cSavegameManager _instance = null;
    private cFileIO<sSaveGame> fileManagerCurrent = new cFileIO<sSaveGame>("cur.sav");
    private cFileIO<sSaveGame> fileManagerLevel = new cFileIO<sSaveGame>("lev.sav");
    private cFileIO<sSaveCollectibles> fileManagerCollectibles = new cFileIO<sSaveCollectibles>("persistent");

    public bool SavegameExists()
    {
        return fileManagerCurrent.FileExists();
    }

    public bool CollectiblesExist()
    {
        return fileManagerCollectibles.FileExists();
    }

    public sSaveGame LoadCurrentSavegame()
    {
        return fileManagerCurrent.LoadFile();
    }
    public sSaveGame LoadLevelSavegame()
    {
        return fileManagerLevel.LoadFile();
    }
    public sSaveCollectibles LoadCollectibles()
    {
        return fileManagerCollectibles.LoadFile();
    }
    public void SaveCurrentSavegame(sSaveGame savegame)
    {
        fileManagerCurrent.SaveFile(savegame);
    }
    public void SaveLevelSavegame(sSaveGame savegame)
    {
        fileManagerLevel.SaveFile(savegame);
    }
    public void SaveCollectibles(sSaveCollectibles savegame)
    {
        fileManagerCollectibles.SaveFile(savegame);
    }
    /// <summary>
    /// Both save slots are overwritten with empty states; collectibles are left untouched.
    /// </summary>
    public void NewSavegame()
    {
        fileManagerCurrent.SaveFile(new sSaveGame(true));
        fileManagerLevel.SaveFile(new sSaveGame(true));
    }
    public void NewCollectibles()
    {
        fileManagerCollectibles.SaveFile(new sSaveCollectibles(true));
    }
    /// <summary>
    /// Deletes only the two game saves, so unlocked collectibles survive.
    /// </summary>
    public void DeleteSavegame()
    {
        fileManagerCurrent.DeleteFile();
        fileManagerLevel.DeleteFile();
    }
}
