/*
 * Turns parsed character sheet rows into CharacterData entries keyed by their cleaned, lowercased
 * id, skipping rows whose id is empty or "info". Also declares LocalizationData, the record that
 * holds a set of localized strings.
 */
using System.Collections.Generic;
using UnityEngine;

public struct LocalizationData
{
    public string id;
    public string[] strings;

    /// <summary>
    /// Builds an entry that is not read from a sheet, so the id is fixed to "generated".
    /// </summary>
    public LocalizationData(string[] strings)
    {
        id = "generated";
        this.strings = strings;
    }
}

public class cGSFUCharacterLoader : cGSFULoader<CharacterData, CharacterSheetData>
{
    public cGSFUCharacterLoader() : base("characters")
    {}

    public override void FetchData(out Dictionary<string, CharacterData> container)
    {
        container = new Dictionary<string, CharacterData>();

        foreach (var data in _sheetData)
        {
            string id = cLoaderUtility.CleanString(data.id, true);

            if (id.Equals("info") || string.IsNullOrEmpty(id))
                continue;

            CharacterData character = new CharacterData();
            character.id = id;
            // Each text field is a two-element array, with English at index 0 and the other text
            // at index 1.
            character.name = new string[] { data.name_en, data.name };
            character.shorttext = new string[] { data.shorttext_en, data.shorttext };
            character.longtext = new string[] { data.longtext_en, data.longtext };
            character.image = cLoaderUtility.CleanString(data.image);
            character.sound = cLoaderUtility.CleanString(data.sound);
            // Split turns an empty cell into an array holding one empty string, not into an empty
            // array.
            character.inventory = cLoaderUtility.CleanString(data.inventory, true).Split(cGlobalVariables.main.LineSeparators);
            character.properties = cLoaderUtility.CleanString(data.properties, true).Split(cGlobalVariables.main.LineSeparators);

            // Dictionary.Add throws if two rows clean to the same id.
            container.Add(id, character);
        }
    }
}
