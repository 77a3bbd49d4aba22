/*
 * Merchant catalog that opens a merchant popup and cross-checks merchant entries against the item
 * catalog. StartMerchant by id looks the merchant up first. CheckData logs every inventory,
 * high-value and low-value entry whose item id is unknown.
 */
using UnityEngine;

public class cMerchantManager : cDataManager<MerchantData>
{
    static cMerchantManager _instance;
    [SerializeField]
    GameObject _guiMerchant;

    public static cMerchantManager main
    {
        get { return _instance; }
    }

    void Awake()
    {
        _instance = this;
    }

    protected override void InitDataLoader()
    {
        _dataLoader = new cGSFUMerchantLoader();
    }

    public void StartMerchant(MerchantData merchantData)
    {
        // Without flavour text, no popup opens and nothing is logged.
        if (merchantData.flavour != null && merchantData.flavour.Length > 0)
        {
            Debug.Log("Starting merchant: " + merchantData.id);
            GameObject newMerchantGUISpawned = Instantiate(_guiMerchant);
            newMerchantGUISpawned.GetComponent<cMerchantPopup>().GiveContent(merchantData);
        }
    }

    public void StartMerchant(string id)
    {
        MerchantData merchantData = GetData(id);
        if (string.IsNullOrEmpty(merchantData.id))
        {
            return;
        }

        StartMerchant(merchantData);
    }

    public override void CheckData()
    {
        foreach (var pair in _data)
        {
            foreach (string inv in pair.Value.inventory)
            {
                if (!string.IsNullOrEmpty(inv))
                {
                    // Only the first token of an inventory entry, split by the global command
                    // separators, is checked as an item id; the rest of the entry is not
                    // validated.
                    string[] splitInv = inv.Split(cGlobalVariables.main.CommandSeparators);
                    if (splitInv.Length > 0)
                    {
                        if (string.IsNullOrEmpty(cItemManager.main.GetData(splitInv[0]).id))
                        {
                            Debug.Log("<color=red>Invalid item of merchant " + pair.Value.id + ": " + inv + "</color>");
                        }
                    }
                }
            }

            // High-value and low-value entries are checked whole as item ids, with no separators
            // split off.
            foreach (string high in pair.Value.highvalue)
            {
                if (!string.IsNullOrEmpty(high))
                {
                    if (string.IsNullOrEmpty(cItemManager.main.GetData(high).id))
                    {
                        Debug.Log("<color=red>Invalid property of merchant " + pair.Value.id + ": " + high + "</color>");
                    }
                }
            }

            foreach (string low in pair.Value.lowvalue)
            {
                if (!string.IsNullOrEmpty(low))
                {
                    if (string.IsNullOrEmpty(cItemManager.main.GetData(low).id))
                    {
                        Debug.Log("<color=red>Invalid property of merchant " + pair.Value.id + ": " + low + "</color>");
                    }
                }
            }
        }
    }
}
