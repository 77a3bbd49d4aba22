/*
 * Marker on the travel strip for an upcoming event, placed each frame by how much travel remains
 * before the event's position. Awake caches the parent rect and starts a two-second scale-in from
 * zero with the icon hidden. SetCategory then shows the unknown icon, and RevealCategory swaps in
 * the icon for the category. Once travel progress passes the event position, the marker shrinks
 * away and is destroyed.
 */
using UnityEngine;
using UnityEngine.UI;

public class cEventMarker : MonoBehaviour
{
    [SerializeField]
    private Text _displayDistance;

    [SerializeField]
    private Image _eventIconContainer;
    [SerializeField]
    private Sprite _eventIconFood;
    [SerializeField]
    private Sprite _eventIconWater;
    [SerializeField]
    private Sprite _eventIconMerchant;
    [SerializeField]
    private Sprite _eventIconDanger;
    [SerializeField]
    private Sprite _eventIconNeutral;
    [SerializeField]
    private Sprite _eventIconPath;
    [SerializeField]
    private Sprite _eventIconUnknown;

    /// <summary>
    /// Measured on the same scale as cGameManager's _travelProgress, which Update subtracts from
    /// it.
    /// </summary>
    [HideInInspector]
    public float _eventPosition;

    private RectTransform _parentTransform;
    private Canvas _parentCanvas;

    private EventCategory _category = EventCategory.UNKNOWN;
    /// <summary>
    /// Remaining distance at which the marker reaches the right edge of the strip; these 20 units
    /// span half the parent's width.
    /// </summary>
    private float _viewDistance = 20.0f;

    /// <summary>
    /// Set by Remove so that Update starts the exit only once, not on every frame after the event
    /// has been passed.
    /// </summary>
    private bool destroy;

    private void Awake()
    {
        _parentTransform = transform.parent.GetComponent<RectTransform>();
        _parentCanvas = GetComponentInParent<Canvas>();
        Vector3 orgScale = transform.localScale;
        // Starts at zero so the tween below grows the marker back to its authored scale over two
        // seconds.
        transform.localScale = Vector3.zero;
        LeanTween.scale(this.gameObject, orgScale, 2.0f).setEaseInOutSine();
        _eventIconContainer.enabled = false;
    }

    private void Update()
    {
        Vector3 oldPosition = Vector3.zero;

        float centerX = oldPosition.x;
        // Markers are placed right of the centre by their remaining distance, as the goal marker
        // is; leftX, the left edge, only sets the scale.
        float leftX = oldPosition.x - _parentTransform.rect.width * 0.5f;

        float distToTravel = _eventPosition - cGameManager.main._travelProgress;

        // Example: parent width 800 gives 400/20 = 20 units per unit of distance; 5 left puts it
        // at x = 100.
        float rateX = (centerX - leftX) / _viewDistance;
        float distX = rateX * distToTravel;

        float newPosX = centerX + distX;


        // Only x follows the distance; y and z are set to zero every frame.
        transform.localPosition = new Vector3(newPosX, oldPosition.y, oldPosition.z);

        // Shows the remaining distance in kilometres, rounded up to tenths: 7.3 left gives
        // ceil(36.5) = 37, shown as "3.7"; 20 and more show whole numbers only.
        int distTenths = Mathf.CeilToInt(distToTravel * 10.0f * cGlobalVariables.PercentToKilometers);
        if (_displayDistance) _displayDistance.text = (distTenths / 10) + (distTenths >= 100 ? string.Empty : "." + (distTenths % 10));

        if (distToTravel < 0 && !destroy)
        {
            Remove();
        }
    }

    public void SetCategory(EventCategory category)
    {
        _category = category;
        // The real category is kept hidden behind the unknown icon until RevealCategory is called.
        _eventIconContainer.sprite = _eventIconUnknown;
        _eventIconContainer.enabled = true;
    }

    public void RevealCategory()
    {
        // UNKNOWN has no case, so it keeps the current sprite. If SetCategory was never called,
        // the icon stays disabled.
        switch (_category)
        {
            case EventCategory.DANGER:
                _eventIconContainer.sprite = _eventIconDanger;
                _eventIconContainer.enabled = true;
                break;
            case EventCategory.NEUTRAL:
                _eventIconContainer.sprite = _eventIconNeutral;
                _eventIconContainer.enabled = true;
                break;
            case EventCategory.MERCHANT:
                _eventIconContainer.sprite = _eventIconMerchant;
                _eventIconContainer.enabled = true;
                break;
            case EventCategory.PATH:
                _eventIconContainer.sprite = _eventIconPath;
                _eventIconContainer.enabled = true;
                break;
            case EventCategory.FOOD:
                _eventIconContainer.sprite = _eventIconFood;
                _eventIconContainer.enabled = true;
                break;
            case EventCategory.WATER:
                _eventIconContainer.sprite = _eventIconWater;
                _eventIconContainer.enabled = true;
                break;
        }
    }

    public void Remove()
    {
        destroy = true;
        // The destroy delay matches the length of the shrink tween, so the object is removed as
        // the tween ends.
        Destroy(gameObject, 2.0f);
        LeanTween.scale(this.gameObject, Vector3.zero, 2.0f).setEaseInOutSine();
    }
}
