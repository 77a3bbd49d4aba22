/*
 * A merchant slot that never empties and whose label counts how many units of a stack have been
 * taken out. _maxItemCount remembers the largest stack seen for the current item id. Drag events
 * are ignored. A click moves one unit while more than one remains, and clicking the last unit
 * pulls units back from _limitTarget into the owner.
 */
using UnityEngine;
using UnityEngine.EventSystems;


public class cMerchantItem : cInventoryItem
{
    int _maxItemCount;

    public override void AddItem(ItemData item)
    {
        // A different item id starts a new maximum from zero.
        if (!item.id.Equals(_item.id))
        {
            _maxItemCount = 0;
        }
        base.AddItem(item);
        if (_itemCount > _maxItemCount)
        {
            _maxItemCount = _itemCount;
        }
        SetCountLabel();
    }


    public override void RemoveItem()
    {
        // The last unit always stays in the slot.
        if (_itemCount <= 1)
        {
            // Do nothing, cannot remove last item;
        }
        else
        {
            _itemCount--;
            SetCountLabel();
        }
    }


    protected override void SetCountLabel()
    {
        if (_itemCountLabel)
        {
            if (string.IsNullOrEmpty(_item.id))
            {
                _itemCountLabel.text = "";
            } else
            {
                // Reads taken out over available, with one unit held back: a maximum of 4 with 2
                // left shows 2/3.
                _itemCountLabel.text = (_maxItemCount - _itemCount) + "/" + (_maxItemCount - 1);
            }
        }
    }


    public override void OnBeginDrag(PointerEventData eventData)
    {
        // No interaction with merchant items
    }


    public override void OnDrag(PointerEventData eventData)
    {
        // No interaction with merchant items
    }


    public override void OnEndDrag(PointerEventData eventData)
    {
        // No interaction with merchant items
    }


    public override void OnPointerClick(PointerEventData eventData)
    {
        if (_itemCount > 1)
        {
            base.OnPointerClick(eventData);
        } else
        {
            // Takes back up to _maxItemCount - 1 units from _limitTarget one at a time and stops
            // when it has none left; a maximum of 4 tries three times.
            for (int i = 0; i < (_maxItemCount - 1); i++)
            {
                _draggedItem = _item;
                if (!_limitTarget.RemoveItem(_item, 1)) return;
                _item.owner.ReceiveItem(_draggedItem, 1);
            }
        }
    }
}
