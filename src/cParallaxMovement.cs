/*
 * Scrolls a piece of scenery to the left at a rate tied to the chosen travel speed, but only while
 * the game is RUNNING. Scenery stays endless because the piece clones itself once when its right
 * edge comes within 50 pixels of the screen's right side, and destroys itself when that edge
 * passes 50 pixels beyond the left side. Each clone carries this component, so it repeats the same
 * cycle.
 */
using UnityEngine;

public class cParallaxMovement : MonoBehaviour
{
    public float _speedMultiplier;
    public bool _distanceFromOriginal;
    public float _minDistanceToCopy;
    public float _maxDistanceToCopy;

    private bool _copied;
    private Camera _camera;
    private Bounds _bounds;

    void Start()
    {
        _camera = Camera.main;

        // The bounds are built once from all child renderers. After that, Update shifts the center
        // by hand instead of asking the renderers again.
        _bounds = new Bounds(transform.position, Vector3.zero);
        foreach(var renderer in GetComponentsInChildren<Renderer>()) {
            _bounds.Encapsulate(renderer.bounds);
        }
        UpdateVisibleInstances();
    }

    void Update()
    {
        float currentSpeed = 0;
        if(cGameManager.main.GameState == GameState.RUNNING) {
            switch (cGameManager.main.CurrentTravelSpeedType) {
                case TravelSpeed.SLOW:
                    currentSpeed = 1;
                    break;
                case TravelSpeed.NORMAL:
                    currentSpeed = 3;
                    break;
                case TravelSpeed.FAST:
                    currentSpeed = 8;
                    break;
                default:
                    currentSpeed = 0;
                    break;
            }
        }
        // The speed is in units per second, scaled by the frame time. For example, NORMAL (3) with
        // a multiplier of 0.5 at 60 fps moves 3 × 0.5 / 60 = 0.025 units per frame.
        float movementSpeed = Time.deltaTime * currentSpeed * _speedMultiplier;
        transform.position += Vector3.left * movementSpeed;
        _bounds.center += (Vector3.left * movementSpeed);
        UpdateVisibleInstances();
    }

    void UpdateVisibleInstances() {
        // _copied keeps each piece from spawning more than one successor.
        if (_camera.WorldToScreenPoint(_bounds.max).x < (Screen.width + 50) && !_copied) { //copy self
            CopySelf();
        } else if (_camera.WorldToScreenPoint(_bounds.max).x < -50) { // destroy self
            Destroy(gameObject);
        }
    }

    void CopySelf() {
        GameObject instance = Instantiate(gameObject, transform.parent);
        if (_distanceFromOriginal) {
            instance.transform.position = transform.position;
        } else {
            // The clone starts exactly one bounds-width to the right, so it joins the original
            // edge to edge. The random offset below then adds the gap.
            instance.transform.position = transform.position + Vector3.right * _bounds.size.x;
        }
        instance.transform.localPosition += Vector3.right * Random.Range(_minDistanceToCopy, _maxDistanceToCopy);

        _copied = true;
    }
}
