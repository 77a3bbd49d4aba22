/*
 * Turns event sheet rows into EventData keyed by cleaned, lowercased id, skipping rows whose id is
 * empty or "info" and rows whose category is "disabled". Text fields become pairs with English
 * first, and cells holding several lines are split into arrays on the line separators.
 */
using System.Collections.Generic;
using UnityEngine;

public class cGSFUEventLoader : cGSFULoader<EventData, EventSheetData>
{
    public cGSFUEventLoader() : base("events")
    {}

    public override void FetchData(out Dictionary<string, EventData> container)
    {
        container = new Dictionary<string, EventData>();

        foreach (var data in _sheetData)
        {
            string id = cLoaderUtility.CleanString(data.id, true);

            if (id.Equals("info") || string.IsNullOrEmpty(id))
                continue;

            if (cLoaderUtility.CleanString(data.category, true).Equals("disabled"))
                continue;

            EventData eventData = new EventData();
            eventData.id = id;
            eventData.name = new string[] { data.name_en, data.name };
            eventData.flavour = new string[] { data.flavour_en, data.flavour };
            eventData.image = cLoaderUtility.CleanString(data.image); ;

            // Each frequency token is either "once", which sets the once flag, or an integer. With
            // the tokens "once" and "3" the event gets once and frequency 3; a later integer
            // overwrites an earlier one, and any other token is ignored.
            string[] frequencies = cLoaderUtility.CleanString(data.frequency, true).Split(cGlobalVariables.main.LineSeparators);

            foreach (var f in frequencies)
            {
                if (string.IsNullOrEmpty(f))
                    continue;

                if (f.Equals("once"))
                    eventData.once = true;
                else
                {
                    if (int.TryParse(f, out int value))
                        eventData.frequency = value;
                }
            }

            eventData.category = cEventManager.StringToCategory(cLoaderUtility.CleanString(data.category, true));
            // The raw category also decides isBig, so "big" is both passed to StringToCategory and
            // marks the event as big.
            eventData.isBig = cLoaderUtility.CleanString(data.category, true).Equals("big");
            eventData.sound = cLoaderUtility.CleanString(data.sound);

            eventData.requirements = cLoaderUtility.CleanString(data.requirements, true).Split(cGlobalVariables.main.LineSeparators);
            eventData.options = cLoaderUtility.CleanString(data.options, true).Split(cGlobalVariables.main.LineSeparators);
            eventData.results = cResultManager.StringToStruct(cLoaderUtility.CleanString(data.results, true).Split(cGlobalVariables.main.LineSeparators));

            container.Add(id, eventData);
        }
    }
}
