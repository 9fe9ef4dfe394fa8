/*
 * Share saves a screenshot file, then publishes ShareScoreEvent for others to handle.
 */
using UnityEngine;

public class ScreenshotController : MonoBehaviour
{
    public void Share()
    {
        ScreenCapture.CaptureScreenshot("screenshot.png");
        NotificationSystem.Publish(new ShareScoreEvent());
    }
}
