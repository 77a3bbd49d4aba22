/*
 * Saves a screenshot into the persistent data folder when the configured key is released, naming
 * it by local time so that the captures sort in time order.
 */
using UnityEngine;

public class ScreenshotKey : MonoBehaviour
{
    public KeyCode _triggerKey;
    public int _resolutionMultiplier = 1;
    
    void Update ()
    {
        if (Input.GetKeyUp(_triggerKey))
            TakeScreenshot();
    }

    public void TakeScreenshot(string name = "Capture")
    {
        System.DateTime now = System.DateTime.Now;

        // Pads each single-digit month, day, hour, minute and second with a leading zero, so 9
        // becomes "09".
        string filename = Application.persistentDataPath + "/"
                         + now.Year + "-" + (now.Month < 10 ? "0" : string.Empty) + now.Month + "-" + ((now.Day < 10 ? "0" : string.Empty) + now.Day)
                         + " " + (now.Hour < 10 ? "0" : string.Empty) + now.Hour + "-" + (now.Minute < 10 ? "0" : string.Empty) + now.Minute + "-" + (now.Second < 10 ? "0" : string.Empty) + now.Second;

        if (System.IO.File.Exists(filename + " " + name + ".png"))
        {
            // Captures taken within the same second get a numbered suffix: if the plain name and
            // "-2" both exist, the counter stops at 3.
            int counter = 2;
            while (System.IO.File.Exists(filename + "-" + counter + " " + name + ".png"))
                counter++;

            filename += "-" + counter;
        }

        // The multiplier scales the saved image, so 2 doubles its width and height.
        Application.CaptureScreenshot(filename + " " + name + ".png", _resolutionMultiplier);
    }
}
