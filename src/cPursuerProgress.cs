using UnityEngine;

/// <summary>
/// Draws the player-to-pursuer gap on a bar that covers _viewDistance units. Larger gaps are
/// clamped to the full bar.
/// </summary>
public class cPursuerProgress : MonoBehaviour {
    public enum PursuerProgressType { POSITION, GROW, SHRINK }
    private RectTransform _parentTransform;
    private RectTransform _transform;
    private float _origWidth;

    public PursuerProgressType _type;
    private float _viewDistance = 20.0f;

    void Awake () {
        _parentTransform = transform.parent.GetComponent<RectTransform>();
        _transform = GetComponent<RectTransform>();
        _origWidth = _transform.rect.width;
    }
	
    // Update is called once per frame
	void Update () {
        // The gap is capped at _viewDistance, so the marker never passes the bar's left edge. It
        // has no lower clamp.
        float dist = Mathf.Min(_viewDistance, cGameManager.main._travelProgress - cGameManager.main.PursuerProgress );

        switch (_type) {
            case PursuerProgressType.POSITION:
                //set position
                Vector3 center = Vector3.zero;

                float parentLeft = _parentTransform.rect.width * 0.5f;
                //1. In welchem Verhältnis steht der Abstand zwischen Spieler und Pursuer zur Zeitleiste?
                float centerX = center.x;
                float leftX = center.x - parentLeft;
                // The parent's half width divided by _viewDistance: pixels per unit. A 400-wide
                // parent gives 200 / 20 = 10.
                float rateX = (centerX - leftX) / _viewDistance;
                //2. Angewandt auf die echte Distanz
                float distX = rateX * dist;
                //3. Distanz korrekt versetzen
                float newPosX = centerX - distX;

                // The marker moves left from the parent's center. With a 400-wide parent and a gap
                // of 5, x = -50. A gap of 20 puts it at -200, the left edge.
                transform.localPosition = new Vector3(newPosX, center.y, center.z);
                break;
            case PursuerProgressType.GROW:
                Vector2 size = _transform.sizeDelta;
                // The bar fills as the pursuer closes in. A gap of 5 gives 0.75 of the original
                // width, and a gap of 0 gives the full width.
                size.x = _origWidth * (1.0f - dist / _viewDistance);
                _transform.sizeDelta = size;
                break;
            case PursuerProgressType.SHRINK:
                size = _transform.sizeDelta;
                // This is the inverse of GROW: a gap of 5 gives 0.25 of the original width.
                size.x = _origWidth * (dist / _viewDistance);
                _transform.sizeDelta = size;
                break;
        }
	}
}
