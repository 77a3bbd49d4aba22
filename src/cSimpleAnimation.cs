/*
 * Animates a transform with a sine or cosine offset on each axis around its starting local
 * position, plus a constant rotation. A component given target objects or names acts as a template
 * instead: in Start it adds a copy of its settings to each target and then destroys itself. Each
 * animating instance keeps a running phase per axis, set at start from a predefined fraction plus
 * optional randomness, and advances it only while there is no game manager or the game is running.
 */
using UnityEngine;

public class cSimpleAnimation : MonoBehaviour 
{
    public enum RandomInitState { RANDOM_SAME, RANDOM_DIFFERENT, NONE };
    public GameObject[] m_objects;
    public string[] m_objectNames;
    public Vector3 m_rotateDegreePerSecond;
    public Vector3 m_moveDistance;
    public Vector3 m_moveSpeed;
    public bool _useCosinusX;
    public bool _useCosinusY;
    public bool _useCosinusZ;
    public bool _affectedByTravelSpeed;

    private float _animationTime;

    public RandomInitState m_randomStart;
    public Transform m_shareRandomParent;
    /// <summary>
    /// The start phase is a fraction of a full cycle on each axis; 0.25 becomes π/2 radians, where
    /// sine is 1, so that axis starts at its full offset.
    /// </summary>
    public Vector3 m_predefinedStart01;
    private Vector3 m_startValues;
    private Vector3 m_vStartPos;

    void Start()
    {
        if ((m_objects != null && m_objects.Length > 0) ||
            (m_objectNames != null && m_objectNames.Length > 0)) 
        {
            // look up objects by name
            if (m_objectNames != null && m_objectNames.Length > 0) 
            {
                // Names take precedence over the assigned objects; one missing name disables this
                // template and logs an error, leaving the template in place.
                m_objects = new GameObject[m_objectNames.Length];
                for (int i = 0; i < m_objectNames.Length; i++) 
                {
                    m_objects[i] = GameObject.Find(m_objectNames[i]);
                    if (m_objects[i] == null) 
                    {
                        enabled = false;
                        Debug.LogError("Cannot find object \"" + m_objectNames[i] + "\".");
                        return;
                    }
                }
            }

            // copy all values to all objects
            foreach (GameObject obj in m_objects) 
            {
                // The copy has no targets, so its own Start takes the animating path below.
                cSimpleAnimation simpleAnimation = obj.AddComponent<cSimpleAnimation>();

                simpleAnimation.m_rotateDegreePerSecond = m_rotateDegreePerSecond;
                simpleAnimation.m_moveDistance = m_moveDistance;
                simpleAnimation.m_moveSpeed = m_moveSpeed;
                simpleAnimation._useCosinusX = _useCosinusX;
                simpleAnimation._useCosinusY = _useCosinusY;
                simpleAnimation._useCosinusZ = _useCosinusZ;
                simpleAnimation._affectedByTravelSpeed = _affectedByTravelSpeed;
                simpleAnimation.m_randomStart = m_randomStart;
                simpleAnimation.m_shareRandomParent = m_shareRandomParent;
                simpleAnimation.m_predefinedStart01 = m_predefinedStart01;
            }

            Destroy(this);
            return;
        }

        m_vStartPos = transform.localPosition;

        if (m_shareRandomParent != null) 
        {
            // Reseeds Unity's global random generator with the parent's instance id just before
            // drawing, so every animation that shares that parent gets the same random start.
            Random.InitState(m_shareRandomParent.GetInstanceID());
        }

        switch (m_randomStart) 
        {
            // RANDOM_SAME shifts all axes by one random time offset scaled by their speeds, which
            // keeps the axes in step; RANDOM_DIFFERENT picks an independent phase in [-π, π] for
            // each axis.
            case RandomInitState.RANDOM_SAME:       m_startValues = (m_predefinedStart01 * 2f * Mathf.PI) + m_moveSpeed * (Random.Range(-3600f, 3600f)); break;
			case RandomInitState.RANDOM_DIFFERENT:  m_startValues = (m_predefinedStart01 * 2f * Mathf.PI) + new Vector3(Random.Range(-Mathf.PI, Mathf.PI), Random.Range(-Mathf.PI, Mathf.PI), Random.Range(-Mathf.PI, Mathf.PI)); break;
            case RandomInitState.NONE:              
            default:                                m_startValues = (m_predefinedStart01 * 2f * Mathf.PI); break;
        }

        UpdateAnimation();
    }

    void Update()
    {
        if (cGameManager.main == null)
        {
            UpdateAnimation();
            return;
        }

        if (cGameManager.main.GameState == GameState.RUNNING)
        {
            if (_affectedByTravelSpeed)
            {
                switch (cGameManager.main.CurrentTravelSpeedType)
                {
                    // Any other travel speed leaves the animation paused for that frame.
                    case TravelSpeed.SLOW:  UpdateAnimation(0.6f); break;
                    case TravelSpeed.NORMAL:UpdateAnimation(0.8f); break;
                    case TravelSpeed.FAST:  UpdateAnimation(1f); break;
                }
            }
            else
            {
                UpdateAnimation();
            }
        }
    }

    private void UpdateAnimation(float speedMultiplier = 1f)
    {
        Vector3 curValues = m_startValues + m_moveSpeed * speedMultiplier * Time.deltaTime * Mathf.PI;
        Vector3 curSinOrCos;

        curSinOrCos.x = _useCosinusX ? Mathf.Cos(curValues.x) : Mathf.Sin(curValues.x);
        curSinOrCos.y = _useCosinusY ? Mathf.Cos(curValues.y) : Mathf.Sin(curValues.y);
        curSinOrCos.z = _useCosinusZ ? Mathf.Cos(curValues.z) : Mathf.Sin(curValues.z);

        transform.localPosition = m_vStartPos + Vector3.Scale(curSinOrCos, m_moveDistance);

        // Rotation uses only deltaTime, so it ignores the travel speed multiplier.
        transform.Rotate(m_rotateDegreePerSecond * Time.deltaTime);

        // The phase is accumulated rather than computed from total time, so a change in speed
        // alters the rate without a jump in position; a speed of 1 at multiplier 1 completes a 2π
        // cycle every 2 seconds.
        m_startValues += m_moveSpeed * speedMultiplier * Time.deltaTime * Mathf.PI;
    }
}
