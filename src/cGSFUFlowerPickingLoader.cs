/*
 * Turns flower-picking sheet rows into FlowerPickingData keyed by cleaned, lowercased id, skipping
 * rows whose id is empty or "info" and rows whose category is "disabled".
 */
using System.Collections.Generic;
using UnityEngine;

public class cGSFUFlowerPickingLoader : cGSFULoader<FlowerPickingData, FlowerPickingSheetData>
{
    public cGSFUFlowerPickingLoader() : base("flowerpicking")
    {}

    public override void FetchData(out Dictionary<string, FlowerPickingData> container)
    {
        container = new Dictionary<string, FlowerPickingData>();

        foreach (var data in _sheetData)
        {
            string id = cLoaderUtility.CleanString(data.id, true);

            if (id.Equals("info") || string.IsNullOrEmpty(id))
                continue;

            if (cLoaderUtility.CleanString(data.category, true).Equals("disabled"))
                continue;

            FlowerPickingData flowerData = new FlowerPickingData();
            flowerData.id = id;
            // Items stay as one cleaned, lowercased string and are not split into an array here.
            flowerData.items = cLoaderUtility.CleanString(data.items, true);
            flowerData.image = cLoaderUtility.CleanString(data.image); ;
            flowerData.sound = cLoaderUtility.CleanString(data.sound);
            // Frequency is copied as parsed from the JSON, without cleaning.
            flowerData.frequency = data.frequency;

            container.Add(id, flowerData);
        }
    }
}
