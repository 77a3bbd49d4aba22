/*
 * Decoration that scrolls left only while the game is running, at a speed scaled by the current
 * travel speed. It destroys itself once it passes a left limit.
 */
using UnityEngine;

public class cFlower : MonoBehaviour
{
    private float moveSpeed = 5.0f;

    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {
        if (cGameManager.main.GameState == GameState.RUNNING)
        {
            {
                float distX = -moveSpeed * cGlobalVariables.main.CurrentTravelSpeed * Time.deltaTime;
                transform.position += new Vector3(distX, 0, 0);
                // The limit is the object's world x scale times the screen width in pixels, taken
                // as negative.
                if (transform.position.x < -transform.lossyScale.x * Screen.width)
                {
                    Destroy(this.gameObject);
                }
            }
        }
    }
}
