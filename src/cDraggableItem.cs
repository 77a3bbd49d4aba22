/*
 * A world-space item that the player can tap or drag onto characters and inventories; the spawning
 * code passes success and cancel callbacks to Setup and learns the outcome through them. A drag
 * disables the item's collider and follows the pointer. On release it tries to use the item on the
 * active character, then to give it to an inventory, and otherwise cancels. A tap without a drag
 * gives the item to the active or any character. The static dragged item and dragging flag let
 * other components, such as resource warnings, react while any item is being dragged.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;

public class cDraggableItem : MonoBehaviour, IBeginDragHandler, IDragHandler, IEndDragHandler, IPointerClickHandler, IPointerDownHandler
{
    [SerializeField]
    ItemData _item;
    [SerializeField]
    cOverlayItem _HUDPrefab;
    cOverlayItem _currentHUDObject;
    [SerializeField]
    SpriteRenderer _image;

    const float SIZE = 1.5f;
    const float Z_POS = -20f;

    Camera _camera;
    Collider2D _collider;
    UnityAction<cDraggableItem> _onCancel;
    UnityAction<cDraggableItem> _onSuccess;
    cInventory _limitTarget;
    bool _hasDragged;
    /// <summary>
    /// Awake converts this to pixels as 0.25 times Screen.dpi, so at 160 dpi the item floats 40
    /// pixels above the pointer.
    /// </summary>
    float _dragOffset = 0.25f;

    /// <summary>
    /// This is not cleared when a drag ends, so readers check IsDragging first.
    /// </summary>
    static ItemData _draggedItem;
    static bool _isDragging;

    public static ItemData DraggedItem
    {
        get { return _draggedItem; }
    }

    public static bool IsDragging
    {
        get { return _isDragging; }
    }

    public ItemData Item
    {
        get { return _item; }
    }

    void Awake()
    {
        _camera = Camera.main;
        _dragOffset *= Screen.dpi;
        _collider = GetComponent<Collider2D>();
    }

    /// <summary>
    /// Must be called after Awake, because positioning uses the camera cached there; limitTarget
    /// restricts which inventory may receive the item and also blocks using it.
    /// </summary>
    public void Setup(ItemData item, Vector2 screenPos, UnityAction<cDraggableItem> onSuccess, UnityAction<cDraggableItem> onCancel, cInventory limitTarget = null)
    {
        _item = item;
        _limitTarget = limitTarget;
        _onCancel = onCancel;
        _onSuccess = onSuccess;
        SetScreenPosition(screenPos, false);
        Setup();
    }

    public void Setup()
    {
        cImageManager.main.GetFile(_item.image, _image, SIZE);
    }

    /// <summary>
    /// The z passed to ScreenToWorldPoint is a distance from the camera, so subtracting the
    /// camera's z places the result at world z Z_POS for a camera looking along the z axis.
    /// </summary>
    public void SetScreenPosition(Vector2 screenPos, bool tween = true)
    {
        Vector3 worldPos = _camera.ScreenToWorldPoint(new Vector3(screenPos.x, screenPos.y + _dragOffset, Z_POS - _camera.transform.position.z));

        // Any running tween is cancelled first; otherwise it would keep moving the object after a
        // direct placement or compete with the new tween.
        LeanTween.cancel(gameObject);
        if (tween)
        {
            LeanTween.move(gameObject, worldPos, 0.5f).setEaseOutExpo();
        }
        else
        {
            transform.position = worldPos;
        }
    }

    public void OnBeginDrag(PointerEventData eventData)
    {
        cSoundManager.main.PlayOneShot("interaction_pick");
        cSoundManager.main.PlayOneShot(_item.sound);

        // Set here so that OnPointerClick ignores the click that can follow the release.
        _hasDragged = true;
        SetScreenPosition(Input.mousePosition, true);
        // With the item's own collider off, the pointer raycast read in OnDrag and OnEndDrag can
        // hit what lies beneath the item.
        _collider.enabled = false;

        _currentHUDObject = Instantiate(_HUDPrefab);
        _currentHUDObject.Setup(GetComponentInChildren<SpriteRenderer>().sprite, _item.name, transform);

        _isDragging = true;
        _draggedItem = _item;
    }

    public void OnDrag(PointerEventData eventData)
    {
        // Frames with more than one touch are ignored, and the item stays where it was.
        if (Input.touchCount > 1)
        {
            return;
        }

        SetScreenPosition(Input.mousePosition, false);

        GameObject pointerObject = eventData.pointerCurrentRaycast.gameObject;
        if (pointerObject)
        {
            // Hovering a character makes it the active one, and that is the target UseItem
            // receives on release.
            cCharacter character = pointerObject.GetComponentInParent<cCharacter>();
            if (character)
            {
                cCharacterInfo.main.SetCharacter(character);
            }
        }
    }

    public void OnEndDrag(PointerEventData eventData)
    {
        bool success = false;

        _collider.enabled = true;
        Destroy(_currentHUDObject.gameObject);

        GameObject pointerObject = eventData.pointerCurrentRaycast.gameObject;
        if (pointerObject)
        {
            // Use is tried first, and giving is tried only if the drop point does not qualify as a
            // use area. A drop on a use area that UseItem refuses therefore ends as a cancel.
            if (CheckUseArea(pointerObject))
            {
                if (cItemManager.main.UseItem(_item, cCharacterInfo.main.ActiveCharacter))
                {
                    cSoundManager.main.PlayOneShot("interaction_use01");
                    cSoundManager.main.PlayOneShot(_item.sound);
                    success = true;
                }
            }
            else
            {
                cInventory inventory = CheckGiveArea(pointerObject);
                if (inventory != null)
                {
                    if (inventory.ReceiveItem(_item, 1))
                    {
                        success = true;
                        cSoundManager.main.PlayOneShot("interaction_give");
                        cSoundManager.main.PlayOneShot(_item.sound);
                    }
                    else if (cCharacterManager.main.GiveToActiveOrAnyCharacter(_item, 1))
                    {
                        success = true;
                        cSoundManager.main.PlayOneShot("interaction_give");
                        cSoundManager.main.PlayOneShot(_item.sound);
                    }
                }
            }
        }

        if (success)
        {
            if (_onSuccess != null)
            {
                _onSuccess.Invoke(this);
            }
        }
        else
        {
            if (_onCancel != null)
            {
                _onCancel.Invoke(this);
            }
            cSoundManager.main.PlayOneShot("interaction_drop");
            cSoundManager.main.PlayOneShot(_item.sound);
        }

        _isDragging = false;
    }

    bool CheckUseArea(GameObject pointerObject)
    {
        cItemUseArea useArea = pointerObject.GetComponentInParent<cItemUseArea>();
        // Only single-use items with no limit target can be used.
        return useArea != null && _limitTarget == null && _item.category == ItemCategory.SINGLEUSE;
    }

    cInventory CheckGiveArea(GameObject pointerObject)
    {
        cInventory inventory = pointerObject.GetComponentInParent<cInventory>();
        if (inventory)
        {
            // && binds tighter than ||, so the inventory is accepted if it is the limit target, or
            // if it does not limit sources and the item has no limit target.
            if (_limitTarget == inventory || !inventory._limitSources && _limitTarget == null)
            {
                return inventory;
            }
        }

        // An inventory that was found but rejected still falls through to this check; dropping on
        // the character info panel targets the active character's inventory.
        cCharacterInfo characterInfo = pointerObject.GetComponentInParent<cCharacterInfo>();
        if (characterInfo)
        {
            if (_limitTarget == null || _limitTarget == cCharacterInfo.main.ActiveCharacter.Inventory)
            {
                return cCharacterInfo.main.ActiveCharacter.Inventory;
            }
        }

        return null;
    }

    public virtual void OnPointerDown(PointerEventData eventData)
    {
        // Every press clears the flag, so a click counts as a tap only when no drag began after
        // the press.
        _hasDragged = false;
    }

    public void OnPointerClick(PointerEventData eventData)
    {
        if (!_hasDragged)
        {
            bool given = cCharacterManager.main.GiveToActiveOrAnyCharacter(_item, 1);
            if (given)
            {
                if (_onSuccess != null)
                {
                    _onSuccess.Invoke(this);
                }
                cSoundManager.main.PlayOneShot("interaction_give");
                cSoundManager.main.PlayOneShot(_item.sound);
            }
            else
            {
                if (_onCancel != null)
                {
                    _onCancel.Invoke(this);
                }
                cSoundManager.main.PlayOneShot("interaction_drop");
                cSoundManager.main.PlayOneShot(_item.sound);
            }
        }
    }
}
