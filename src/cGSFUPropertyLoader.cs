/*
 * Turns property sheet rows into PropertyData keyed by cleaned, lowercased id, skipping rows whose
 * id is empty or "info" and rows whose category is "disabled".
 */
using System.Collections.Generic;
using UnityEngine;

public class cGSFUPropertyLoader : cGSFULoader<PropertyData, PropertySheetData>
{
    public cGSFUPropertyLoader() : base("properties")
    {}

    public override void FetchData(out Dictionary<string, PropertyData> container)
    {
        container = new Dictionary<string, PropertyData>();

        foreach (var data in _sheetData)
        {
            string id = cLoaderUtility.CleanString(data.id, true);

            if (id.Equals("info") || string.IsNullOrEmpty(id))
                continue;

            if (cLoaderUtility.CleanString(data.category, true).Equals("disabled"))
                continue;

            PropertyData property = new PropertyData();
            property.id = id;
            // The name and both texts are pairs with English at index 0.
            property.name = new string[] { data.name_en, data.name };
            property.shorttext = new string[] { data.shorttext_en, data.shorttext };
            property.longtext = new string[] { data.longtext_en, data.longtext };
            // Results are cleaned, lowercased and split into lines before cResultManager turns
            // them into result structs.
            property.results = cResultManager.StringToStruct(cLoaderUtility.CleanString(data.results, true).Split(cGlobalVariables.main.LineSeparators));

            container.Add(id, property);
        }
    }
}
