/*
 * Shows an item list in the slots found among its children, with one slot per run of equal item
 * ids. ShowItemList clears every slot and then fills them in order. Refresh redraws the active
 * character's inventory, and SetTarget passes a limit target to every slot.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class cInventoryDisplay : MonoBehaviour
{
    [SerializeField]
    private Sprite _empty = new Sprite();

    /// <summary>
    /// Shared by all instances; each Awake overwrites it with that instance's serialized sprite.
    /// </summary>
    private static Sprite _sEmpty;

    private cInventoryItem[] _slots;

    private void Awake()
    {
        // GetComponentsInChildren skips inactive children, so only slots that are active at Awake
        // are used.
        if (_slots == null)
            _slots = GetComponentsInChildren<cInventoryItem>();

        _sEmpty = _empty;
    }

    public int GetCapacity()
    {
        return _slots.Length;
    }

    public void ShowItemList(List<ItemData> items)
    {
        foreach (var i in _slots)
        {
            i.Clear();
        }

        string prevId = string.Empty;

        // Only adjacent equal ids share a slot. For example, a, a, b, a fills three slots as a×2,
        // b and a. Items past the last slot are not shown.
        int index = -1;
        foreach (var i in items)
        {
            if (!i.id.Equals(prevId))
            {
                index++;

                if (index >= _slots.Length)
                {
                    break;
                }

                prevId = i.id;
            }

            _slots[index].AddItem(i);
        }
    }

    public void Refresh()
    {
        if (cCharacterManager.main.GetActiveCharacter() != null)
        {
            ShowItemList(cCharacterManager.main.GetActiveCharacter().Inventory.List);
        }
    }

    public void SetTarget(cInventory target)
    {
        foreach (var i in _slots)
        {
            i._limitTarget = target;
        }
    }
}
