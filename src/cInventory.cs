/*
 * Holds an owner's items, optionally a character's, as a list with one entry per unit, kept sorted
 * by id. An optional cInventoryDisplay shows the list. For a character, receiving and removing
 * apply or reverse the results of SPECIAL items once per unit, and queue a signed notice on that
 * character.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class cInventory : MonoBehaviour
{
    List<ItemData> _inventory = new List<ItemData>();

    public bool _limitSources = false;
    /// <summary>
    /// When set, a new item gets one extra entry on arrival, and removal never deletes its last
    /// entry.
    /// </summary>
    public bool _allowZero = false;

    cCharacter _character;
    cInventoryDisplay _display;

    string _owner;

    public List<ItemData> List
    {
        get
        {
            return _inventory;
        }
    }

    public string Owner
    {
        get
        {
            return _owner;
        }
        set
        {
            _owner = value;
        }
    }

    /// <summary>
    /// The character is set only for character inventories; leaving it null selects the
    /// ShowItemList display path.
    /// </summary>
    public void Init(string name, cInventoryDisplay display, cCharacter character = null)
    {
        _owner = name;
        _display = display;
        _character = character;
    }

    public void UpdateDisplay()
    {
        _display.ShowItemList(_inventory);
    }

    public void ClearItems()
    {
        _inventory.Clear();
    }

    public bool ReceiveItem(string item, int amount = 1)
    {
        ItemData data = cItemManager.main.GetData(item);

        return ReceiveItem(data, amount);
    }

    public bool RemoveItem(string item, int amount = 1)
    {
        ItemData data = cItemManager.main.GetData(item);

        return RemoveItem(data, amount);
    }

    public bool ReceiveItem(ItemData item, int amount = 1)
    {
        if(string.IsNullOrEmpty(item.id))
        {
            return false;
        }

        cGlossary.main.UnlockItem(item.id);
        item.owner = this;

        bool newItem = _inventory.FindIndex(a => a.id.Equals(item.id)) < 0;
        // The placeholder unit is added on top of the first arrival of a new item, and it counts
        // toward SPECIAL results and the notice too.
        if(_allowZero && newItem)
        {
            ++amount;
        }

        if(newItem)
        {
            // Capacity counts distinct ids, so a full inventory still accepts more units of items
            // it already holds. This check reads the display, so one must be set.
            if (_inventory.Select(a => a.id).Distinct().ToList().Count >= _display.GetCapacity())
            {
                Debug.Log("Inventory of " + _owner + " full.");
                return false;
            }
        }

        for(int i = 0; i < amount; ++i)
        {
            _inventory.Add(item);
        }

        _inventory.Sort((a, b) => a.id.CompareTo(b.id));

        if (_character)
        {
            // Special item results are applied once per unit received and reversed once per unit removed.
            if (item.category == ItemCategory.SPECIAL)
            {
                for(int i = 0; i < amount; ++i)
                {
                    cResultManager.ApplyResults(item.results, _character);
                }
            }
            _character.EnqueueInfo(new cCharacter.InfoText(amount, cImageManager.main.GetFile(item.image)));
        }

        if (_display)
        {
            if (_character == null)
            {
                _display.ShowItemList(_inventory);
            }
            else
            {
                _display.Refresh();
            }
        }

        return true;
    }

    public bool RemoveItem(ItemData item, int amount = 1)
    {
        if (string.IsNullOrEmpty(item.id))
        {
            return false;
        }

        int index = _inventory.FindIndex(e => e.id.Equals(item.id));
        if (index < 0)
        {
            return false;
        }

        // Removes one entry per requested unit until the id runs out; rest is the unmet part.
        int rest = amount;
        while(rest > 0 && index >= 0)
        {
            _inventory.RemoveAt(index);
            index = _inventory.FindIndex(e => e.id.Equals(item.id));
            --rest;
        }

        // With _allowZero the last entry is put back and counted as unmet: removing 2 from 2
        // entries leaves 1, reports -1, and returns false.
        if(_allowZero && index < 0)
        {
            ++rest;
            _inventory.Add(item);
        }

        _inventory.Sort((a, b) => a.id.CompareTo(b.id));

        amount -= rest;
        if (_character)
        {
            if (item.category == ItemCategory.SPECIAL)
            {
                for (int i = 0; i < amount; ++i)
                {
                    cResultManager.ApplyResults(item.results, _character, true);
                }
            }

            _character.EnqueueInfo(new cCharacter.InfoText(-amount, cImageManager.main.GetFile(item.image)));
        }

        item.owner = null;

        if (_display)
        {
            if (_character == null)
            {
                _display.ShowItemList(_inventory);
            }
            else
            {
                _display.Refresh();
            }
        }

        if(rest > 0)
        {
            return false;
        }

        return true;
    }

    public bool HasItem(string id)
    {
        return _inventory.FindIndex(e => e.id.Equals(id)) >= 0;
    }

    /// <summary>
    /// Counts entries, so with _allowZero the kept entry is included.
    /// </summary>
    public int GetItemCount(string id)
    {
        return _inventory.Count(item => item.id.Equals(id));
    }

    public int GetItemCount(ItemData data)
    {
        return _inventory.Count(item => item.id.Equals(data.id));
    }

    public void SetTarget(cInventory target)
    {
        _display.SetTarget(target);
    }
}
