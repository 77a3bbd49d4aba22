/*
 * Declares the row shapes for the game's data tables and the working forms built from them. Each
 * serializable SheetData struct holds one flat row: lists and results as single strings, and text
 * as a plain column plus an _en column. Its Data counterpart holds the same content with text as
 * per-language arrays, lists as string arrays, and results as cResultManager.EventResult arrays.
 * Data structs that are used at runtime also gain fields that no table supplies, such as an owner,
 * a map position or a character match.
 */
using System;
using UnityEngine;


[Serializable]
public struct LocalizationSheetData {
    public string id;
    public string value_en;
    public string value_de;
}

[Serializable]
public struct VariableSheetData {
    public String name;
    public String value;
}

[Serializable]
public struct ItemSheetData {
    public string id;
    public string image;
    public string sound;
    public float flowerpicking;
    public float value;
    public string requirements;
    public string category;
    public string results;
    public string name;
    public string shorttext;
    public string longtext;
    public string name_en;
    public string shorttext_en;
    public string longtext_en;
}
/// <summary>
/// cResourceBar highlights bars only while a SINGLEUSE item is being dragged.
/// </summary>
public enum ItemCategory {
    SPECIAL,
    SINGLEUSE
}
public struct ItemData {
    public string id;
    public string[] name;       //Englisch, Deutsch
    public string[] shorttext;  //Englisch, Deutsch
    public string[] longtext;   //Englisch, Deutsch
    public string image;
    public string sound;
    public float flowerpicking;
    public float value; //Wenn über einem Wert, gibt Händler Item auf Karte
    public ItemCategory category;
    public string[] requirements;
    /// <summary>
    /// cResourceBar reads probability, primaryCommand, intValue and floatValue from these to decide
    /// which bars to highlight.
    /// </summary>
    public cResultManager.EventResult[] results;

    public cInventory owner; //MUSS das sein -> nicht kontruierbar deshalb auch keine unitiy callback mehr
}

[Serializable]
public struct EventSheetData {
    public string id;
    public string category;
    public string image;
    public string sound;
    public string frequency;// 0 - 100
    public string requirements;//p1p2
    public string name;
    public string flavour;
    public string name_en;
    public string flavour_en;
    public string options;
    public string results;
}
public enum EventCategory {
    DANGER,
    NEUTRAL,
    MERCHANT,
    PATH,
    FOOD,
    WATER,
    UNKNOWN,
}
/// <summary>
/// This is a struct, so changing a copy leaves the stored event unchanged. cSpawnDynamicEvents
/// therefore writes its replacement back with EventList[i] = rndEvent.
/// </summary>
public struct EventData {
    public string id;
    public string[] name;
    public string[] flavour;
    public EventCategory category;
    public bool isBig;
    public int frequency;
    public bool once;//darf nur einmal vorkommen

    public string image;
    public string sound;
    public string[] requirements;
    public string[] options;
    public cResultManager.EventResult[] results;

    /// <summary>
    /// Compared against the travel progress to find how far ahead the event lies.
    /// cSpawnDynamicEvents also matches markers to events by exact equality on this value.
    /// </summary>
    public float position;
    public cCharacter requirementMatch;
}


[Serializable]
public struct PropertySheetData {
    public string id;
    public string category;
    public string results;
    public string name;
    public string shorttext;
    public string longtext;
    public string name_en;
    public string shorttext_en;
    public string longtext_en;
}
public struct PropertyData {
    public string id;
    public string[] name;       //Englisch, Deutsch
    public string[] shorttext;  //Englisch, Deutsch
    public string[] longtext;   //Englisch, Deutsch
    public cResultManager.EventResult[] results;
}

[Serializable]
public struct CharacterSheetData {
    public string id;
    public string image;
    public string sound;
    public string inventory;
    public string properties;
    public string name;
    public string shorttext;
    public string longtext;
    public string name_en;
    public string shorttext_en;
    public string longtext_en;
}
public struct CharacterData {
    public string id;
    public string[] name;       //Englisch, Deutsch
    public string[] shorttext;  //Englisch, Deutsch
    public string[] longtext;   //Englisch, Deutsch
    public string image;
    public string sound;
    public string[] inventory;
    public string[] properties;
}

[Serializable]
public struct MerchantSheetData {
    public string id;
    public string image;
    public string sound;
    public string name;
    public string flavour;
    public string name_en;
    public string flavour_en;
    public string inventory;
    public string highvalue;
    public string lowvalue;
}
public struct MerchantData {
    public string id;
    public string[] name;       //Englisch, Deutsch
    public string[] flavour;  //Englisch, Deutsch
    public string image;
    public string sound;
    public string[] inventory;
    public string[] highvalue;
    public string[] lowvalue;
}

[Serializable]
public struct FlowerPickingSheetData {
    public string id;
    public string items;
    public string category;
    public string image;
    public string sound;
    public float frequency;
}
/// <summary>
/// Unlike its sheet row, this struct has no category, and items stays a single string.
/// </summary>
public struct FlowerPickingData {
    public string id;
    public string items;
    public string image;
    public string sound;
    public float frequency;
}
