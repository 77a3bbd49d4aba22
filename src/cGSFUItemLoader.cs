/*
 * Turns item sheet rows into ItemData keyed by cleaned, lowercased id, skipping rows whose id is
 * empty or "info" and rows whose category is "disabled". Names and texts become pairs with English
 * first, requirements are split into lines, and cResultManager turns the results into structs.
 */
using System.Collections.Generic;
using UnityEngine;

public class cGSFUItemLoader : cGSFULoader<ItemData, ItemSheetData>
{
    public cGSFUItemLoader() : base("items")
    {}

    public override void FetchData(out Dictionary<string, ItemData> container)
    {
        container = new Dictionary<string, ItemData>();

        foreach (var data in _sheetData)
        {
            string id = cLoaderUtility.CleanString(data.id, true);

            if (id.Equals("info") || string.IsNullOrEmpty(id))
                continue;

            if (cLoaderUtility.CleanString(data.category, true).Equals("disabled"))
                continue;

            ItemData item = new ItemData();
            item.id = id;
            item.name = new string[] {data.name_en, data.name};
            item.shorttext = new string[] { data.shorttext_en, data.shorttext };
            item.longtext = new string[] { data.longtext_en, data.longtext };
            // Value and flowerpicking are taken from the JSON as they are, without cleaning.
            item.value = data.value;
            item.flowerpicking = data.flowerpicking;

            // Only "special" and "singleuse" are accepted; any other category is logged in red,
            // and the item is still added without its category being set here.
            switch(cLoaderUtility.CleanString(data.category, true))
            {
                case "special":
                    item.category = ItemCategory.SPECIAL;
                    break;

                case "singleuse":
                    item.category = ItemCategory.SINGLEUSE;
                    break;

                default:
                    Debug.Log("<color=red>Invalid category of item " + id + "</color>");
                    break;
            }

            item.image = cLoaderUtility.CleanString(data.image);
            item.sound = cLoaderUtility.CleanString(data.sound);
            item.requirements = cLoaderUtility.CleanString(data.requirements, true).Split(cGlobalVariables.main.LineSeparators);
            item.results = cResultManager.StringToStruct(cLoaderUtility.CleanString(data.results, true).Split(cGlobalVariables.main.LineSeparators));

            container.Add(id, item);
        }
    }
}
