/*
 * Marker for the journey's goal at travel progress 100. It sits at the right edge of its parent
 * until the goal comes within view distance, then moves toward the centre as the remaining
 * distance shrinks. It also shows that distance as text.
 */
using UnityEngine;
using UnityEngine.UI;

public class cGoalMarker : MonoBehaviour
{
    [SerializeField]
    private Text _displayDistance;

    private float _viewDistance = 20.0f;

    private RectTransform _parentTransform;
    private Canvas _parentCanvas;
    private Vector3 _orgScale;

    private void Awake()
    {
        _parentTransform = transform.parent.GetComponent<RectTransform>();
        _parentCanvas = GetComponentInParent<Canvas>();
        _orgScale = transform.localScale;
    }

    private void Update()
    {
        Vector3 oldPosition = Vector3.zero;

        float centerX = oldPosition.x;
        float goalX = oldPosition.x + _parentTransform.rect.width * 0.5f;

        // Example: a parent width of 800 gives goalX 400 and 20 units per unit of distance. With 5
        // left the marker sits at x = 100; with 30 left it stays at 400.
        float distToTravel = 100.0f - cGameManager.main._travelProgress;

        if (distToTravel < _viewDistance)
        {
            float rateX = (goalX - centerX) / _viewDistance;
            float distX = rateX * distToTravel;

            float newPosX = centerX + distX;

            transform.localPosition = new Vector3(newPosX, oldPosition.y, oldPosition.z);
        }
        else
        {
            transform.localPosition = new Vector3(goalX, oldPosition.y, oldPosition.z);
        }

        // Same display as event markers: the distance in kilometres, rounded up to tenths.
        int distTenths = Mathf.CeilToInt(distToTravel * 10.0f * cGlobalVariables.PercentToKilometers);
        if (_displayDistance) _displayDistance.text = (distTenths / 10) + (distTenths >= 100 ? string.Empty : "." + (distTenths % 10));
    }
}
