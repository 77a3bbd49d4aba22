using UnityEngine;
using UnityEngine.UI;

public class cPursuerMarker : MonoBehaviour {
    [SerializeField]
    private Text _displayDistance;
    private Vector3 _orgScale;
    private void Awake() {
        _orgScale = transform.localScale;
    }
    // Update is called once per frame
    private void Update () {
        float dist = cGameManager.main._travelProgress - cGameManager.main.PursuerProgress;
        // The gap in kilometres, in tenths rounded up. A gap of 3.46 gives ceil(17.3) = 18, shown
        // as "1.8".
        int distTenths = Mathf.CeilToInt((dist * 10) * cGlobalVariables.PercentToKilometers);
        if (_displayDistance) {
            // From 100 upward (a gap of about 19.9 or more) only the whole part is shown, so 100
            // reads "10".
            _displayDistance.text = (distTenths / 10) + ((distTenths >= 100) ? "" : "." + (distTenths % 10));
        }
	}

    /// <summary>
    /// Grows to 1.2x the current scale, then returns to the scale stored in Awake, not to the scale
    /// at call time.
    /// </summary>
    public void Animate() {
        LeanTween.scale(gameObject, transform.localScale * 1.2f, 1.0f).setEaseInElastic().setOnComplete(()=> Rescale());
    }

    private void Rescale() {
        LeanTween.scale(gameObject, _orgScale, 1.0f).setEaseInElastic();
    }
}
