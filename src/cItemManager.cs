/*
 * Item catalog that also parses item lists written as "id amount", applies single-use items and
 * spawns dropped items. Dropped items are draggable objects wired to cFlowerPickingManager's
 * callbacks, so once spawned they behave like flower pickups.
 */
using System.Collections.Generic;
using UnityEngine;
using System.Collections;

public class cItemManager : cDataManager<ItemData>
{
    public GameObject _droppedItemPrefab;

    static cItemManager _instance;

    private List<cDraggableItem> _droppedItemsList = new List<cDraggableItem>();


    public static cItemManager main
    {
        get { return _instance; }
    }

    void Awake()
    {
        _instance = this;
    }

    protected override void InitDataLoader()
    {
        _dataLoader = new cGSFUItemLoader();
    }

    /// <summary>
    /// Each entry is an id, optionally followed by a space and an amount; for example, "herb 3"
    /// gives herb with 3. Tokens after the second are ignored, an unparsable amount counts as 1,
    /// and unknown ids are skipped.
    /// </summary>
    public Dictionary<ItemData, int> GetItemDictionary(IEnumerable<string> ids)
    {
        Dictionary<ItemData, int> itemDictionary = new Dictionary<ItemData, int>();

        foreach (string id in ids)
        {
            if (string.IsNullOrEmpty(id))
            {
                Debug.Log("Item id is an empty string.");
                continue;
            }

            string itemId = id;
            string[] stringAmount = itemId.Split(' ');
            int amount = 1;
            if (stringAmount.Length > 1)
            {
                itemId = stringAmount[0];
                // TryParse leaves 0 on failure, so the default is set again.
                if (!int.TryParse(stringAmount[1], out amount))
                {
                    amount = 1;
                }
            }

            ItemData itemData = GetData(itemId);
            if (string.IsNullOrEmpty(itemData.id))
            {
                continue;
            }

            // An item id that appears twice adds up its amounts.
            itemDictionary.TryGetValue(itemData, out int held);
            itemDictionary[itemData] = held + amount;
        }

        return itemDictionary;
    }
    /// <summary>
    /// Unlike GetItemDictionary, this does not check ids against the catalog. Each id is repeated
    /// amount times, so "herb 2" adds herb twice and an amount of 0 or less adds nothing.
    /// </summary>
    public List<string> GetItemList(IEnumerable<string> ids)
    {
        List<string> itemList = new List<string>();

        foreach (string id in ids)
        {
            if (string.IsNullOrEmpty(id))
            {
                Debug.Log("Item id is an empty string.");
                continue;
            }

            string itemId = id;
            string[] stringAmount = itemId.Split(' ');
            int amount = 1;
            if (stringAmount.Length > 1)
            {
                itemId = stringAmount[0];
                if (!int.TryParse(stringAmount[1], out amount))
                {
                    amount = 1;
                }
            }

            for (; amount > 0; --amount)
            {
                itemList.Add(itemId);
            }
        }

        return itemList;
    }

    /// <summary>
    /// Only single-use items succeed. The character gets the animation and the log, and the results
    /// are applied with no requirement match passed.
    /// </summary>
    public bool UseItem(ItemData item, cCharacter character)
    {
        if (item.category == ItemCategory.SINGLEUSE)
        {
            character.AnimateUseItem();
            Debug.Log("Use item: " + item.id + " on " + character.Data.name);
            cResultManager.ApplyResults(item.results, null, false, null);
            return true;
        }

        return false;
    }

    public override void CheckData()
    {
        foreach (var pair in _data)
        {
            // flowerpicking must lie in 0 to 10, and value must not be negative.
            if (pair.Value.flowerpicking < 0 || pair.Value.flowerpicking > 10)
            {
                Debug.Log("<color=red>Invalid flowerpicking of item " + pair.Value.id + "</color>");
            }

            if (pair.Value.value < 0)
            {
                Debug.Log("<color=red>Invalid value of item " + pair.Value.id + "</color>");
            }

            cRequirementManager.ValidateSyntax(pair.Value.requirements);
            cResultManager.CrossCheckValues(pair.Value.results);
        }
    }

    /// <summary>
    /// Empty or unknown ids drop nothing.
    /// </summary>
    public void DropItem(string id, int amount = 1)
    {
        if (string.IsNullOrEmpty(id))
        {
            return;
        }

        ItemData item = GetData(id);
        if (!string.IsNullOrEmpty(item.id))
        {
            DropItem(item, amount);
        }
    }

    public void DropItem(ItemData item, int amount = 1)
    {
        for (int i = 0; i < amount; ++i)
        {
            cDraggableItem draggableItem = Instantiate(_droppedItemPrefab).GetComponent<cDraggableItem>();
            // The item is placed at the screen origin without a tween, then DropItem tweens it to
            // a random spawn point at 80% of the screen width.
            draggableItem.Setup(item, Vector2.zero, cFlowerPickingManager.main.DragSuccess, cFlowerPickingManager.main.DropItem);
            cFlowerPickingManager.main.DropItem(draggableItem);

            _droppedItemsList.Add(draggableItem);
        }
    }
}
