/*
 * Turns merchant sheet rows into MerchantData keyed by cleaned, lowercased id, skipping rows whose
 * id is empty or "info"; this loader has no check for a "disabled" category.
 */
using System.Collections.Generic;
using UnityEngine;

public class cGSFUMerchantLoader : cGSFULoader<MerchantData, MerchantSheetData>
{
    public cGSFUMerchantLoader() : base("merchants")
    {}

    public override void FetchData(out Dictionary<string, MerchantData> container)
    {
        container = new Dictionary<string, MerchantData>();

        foreach (var data in _sheetData)
        {
            string id = cLoaderUtility.CleanString(data.id, true);

            if (id.Equals("info") || string.IsNullOrEmpty(id))
                continue;

            MerchantData merchant = new MerchantData();
            merchant.id = id;
            merchant.name = new string[] { data.name_en, data.name };
            merchant.flavour = new string[] { data.flavour_en, data.flavour };
            merchant.image = cLoaderUtility.CleanString(data.image);
            merchant.sound = cLoaderUtility.CleanString(data.sound);
            // The inventory, low-value and high-value cells are each cleaned, lowercased and split
            // on the line separators; an empty cell gives an array holding one empty string.
            merchant.inventory = cLoaderUtility.CleanString(data.inventory, true).Split(cGlobalVariables.main.LineSeparators);
            merchant.lowvalue = cLoaderUtility.CleanString(data.lowvalue, true).Split(cGlobalVariables.main.LineSeparators);
            merchant.highvalue = cLoaderUtility.CleanString(data.highvalue, true).Split(cGlobalVariables.main.LineSeparators);

            // Duplicate ids make Dictionary.Add throw.
            container.Add(id, merchant);
        }
    }
}
