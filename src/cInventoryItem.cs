/*
 * A UI slot that shows one stacked item type with its icon, localized name and count, and lets the
 * player move single units out by dragging or clicking. AddItem, RemoveItem and Clear keep _item
 * and _itemCount in step with the label and image. A drag spawns a cDraggableItem from _itemPrefab
 * and forwards the pointer events to it. At drag start one unit leaves both the slot and the
 * item's owner, and the drag ends through DragSuccess or DragCancel. OnPointerDown resets
 * _hasDragged, so a later pointer release counts as a click only when no drag began.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class cInventoryItem : MonoBehaviour,
    IBeginDragHandler,
    IDragHandler,
    IEndDragHandler,
    IPointerClickHandler,
    IPointerDownHandler
{
    [SerializeField] private GameObject _itemPrefab;
    [SerializeField] private cLocalizedText _itemLabel;
    [SerializeField] protected Text _itemCountLabel;
    /// <summary>
    /// Number of units stacked here. 0 means the slot is empty, and _item keeps its last value
    /// after Clear.
    /// </summary>
    protected int _itemCount;
    [SerializeField] private Image _itemImage;

    protected ItemData _item;
    /// <summary>
    /// Unit taken out by the last drag or click, kept so it can go back to its owner if nothing
    /// else accepts it.
    /// </summary>
    protected ItemData _draggedItem;
    public cInventory _limitTarget;
    private bool _hasDragged;
    cDraggableItem _draggedInstance;

	public virtual void AddItem(ItemData item)
    {
        // An empty slot adopts whatever item arrives, while a filled slot counts only items with
        // the same id and ignores others. The first item skips SetCountLabel, because a count of 1
        // shows no number.
        if (_itemCount <= 0)
        {
            _item = item;
            if (_itemLabel)
            {
                _itemLabel.Init(item.name);
                _itemLabel.enabled = true;
            }
            if (_itemImage)
            {            
                _itemImage.enabled = true;
                cImageManager.main.GetFile(_item.image, _itemImage);
            }
            _itemCount++;
        } else if (_item.id.Equals(item.id))
        {
            _itemCount++;
            SetCountLabel();
        }
    }


    protected virtual void SetCountLabel()
    {
        if (_itemCountLabel)
        {
            // Shows a number only for stacks of two or more: a count of 3 gives "3", and 1 gives
            // an empty label.
            _itemCountLabel.text = _itemCount > 1 ? "" + _itemCount : "";
        }
    }


    public virtual void RemoveItem()
    {
        // Removing the last unit clears the whole slot, so no icon stays visible with a count of
        // 0.
        if (_itemCount <= 1)
        {
            Clear();
        } else
        {
            _itemCount--;
            SetCountLabel();
        }
    }


    public virtual void Clear()
    {
        if (_itemImage)
        {
            _itemImage.sprite = null;
            _itemImage.enabled = false;
        }
        if (_itemLabel)
        {
            _itemLabel.Clear();
            _itemLabel.enabled = false;
        }
        _itemCount = 0;
        SetCountLabel();
    }


    /* DRAGGABLE ITEM INTERFACE
     ********************************************************************************/

    public virtual void OnBeginDrag(PointerEventData eventData)
    {
        // An empty slot starts no drag, and _hasDragged stays false, so OnDrag and OnEndDrag do
        // nothing.
        if (_itemCount <= 0)
        {
            return;
        }
        
        _hasDragged = true;
        _draggedInstance = Instantiate(_itemPrefab).GetComponent<cDraggableItem>();
        _draggedInstance.Setup(_item, Input.mousePosition, DragSuccess, DragCancel, null);
        _draggedInstance.OnBeginDrag(eventData);
        // The slot and the owning inventory each lose one unit at drag start. DragCancel gives
        // that unit back or drops it, while DragSuccess only destroys the dragged object.
        RemoveItem();
        _draggedItem = _item;
        _item.owner.RemoveItem(_item, 1);
    }


    public virtual void OnDrag(PointerEventData eventData)
    {
        if (_hasDragged)
        {
            _draggedInstance.OnDrag(eventData);
        }        
    }


    public virtual void OnEndDrag(PointerEventData eventData)
    {
        if (_hasDragged)
        {
            _draggedInstance.OnEndDrag(eventData);
        }
    }


    public void DragCancel(cDraggableItem draggableItem)
    {
        // While the game is in the dragging state the unit is dropped through the item manager;
        // otherwise it returns to the inventory it came from.
        if (cGameManager.main.GameState == GameState.DRAGGING)
        {
            cItemManager.main.DropItem(draggableItem.Item, 1);
        } else
        {
            _draggedItem.owner.ReceiveItem(_draggedItem, 1);
        }
        Destroy(_draggedInstance.gameObject);
        _draggedInstance = null;
    }


    public void DragSuccess(cDraggableItem draggableItem)
    {
        Destroy(_draggedInstance.gameObject);
        _draggedInstance = null;
    }


    /* CLICK INTERFACE
     ********************************************************************************/

    public virtual void OnPointerDown(PointerEventData eventData)
    {
        _hasDragged = false;
    }


    public virtual void OnPointerClick(PointerEventData eventData)
    {
        // Clicks that follow a drag are ignored. A click moves one unit to _limitTarget, falls
        // back to the active or any character, and finally returns it to the original owner if
        // neither takes it.
        if (!_hasDragged && _limitTarget && _itemCount > 0)
        {
            RemoveItem();
            _draggedItem = _item;
            _item.owner.RemoveItem(_item, 1);
            if (_limitTarget.ReceiveItem(_draggedItem, 1)) return;
            if (cCharacterManager.main.GiveToActiveOrAnyCharacter(_draggedItem,1)) return;
            _draggedItem.owner.ReceiveItem(_draggedItem, 1);
        }
    }
}
