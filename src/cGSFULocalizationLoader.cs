/*
 * Builds LocalizationData entries from the strings sheet, keyed by cleaned, lowercased id and
 * skipping rows whose id is empty or "info".
 */
using System.Collections.Generic;
using UnityEngine;

public class cGSFULocalizationLoader : cGSFULoader<LocalizationData, LocalizationSheetData>
{
    public cGSFULocalizationLoader() : base("strings")
    {}

    public override void FetchData(out Dictionary<string, LocalizationData> variables)
    {
        variables = new Dictionary<string, LocalizationData>();

        foreach (var data in _sheetData)
        {
            string id = cLoaderUtility.CleanString(data.id, true);

            if (id.Equals("info") || string.IsNullOrEmpty(id))
                continue;

            LocalizationData strings = new LocalizationData();
            strings.id = id;
            // Index 0 holds the English text and index 1 the German text.
            strings.strings = new string[] { data.value_en, data.value_de };

            variables.Add(id, strings);
        }
    }
}
