using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Shows the application version from the player settings.
/// </summary>
[RequireComponent(typeof(Text))]
public class cVersionNumber : MonoBehaviour
{
    // Start is called before the first frame update
    void Start()
    {
        GetComponent<Text>().text = Application.version;
    }
}
