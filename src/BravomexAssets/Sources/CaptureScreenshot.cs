/*
 * Keeps the most recently awakened instance in a static field so other code can start its
 * coroutine, which waits until the frame has finished rendering, copies the screen into a new
 * texture, stamps the logo over a corner and keeps the result.
 */
using System.Collections;
using UnityEngine;

namespace BravomexAssets.Sources
{
    public class CaptureScreenshot : MonoBehaviour
    {
        public static CaptureScreenshot instance;

        public Texture2D logo;
        public Texture2D ScreenshotWithLogoTexture;

        private void Awake()
        {
            instance = this;
        }

        // Reads the finished frame and stamps the logo into its bottom right corner.
        public IEnumerator TakeScreenshotWithLogoCoroutine()
        {
            // ReadPixels has to run after rendering ends, so the wait comes first.
            yield return new WaitForEndOfFrame();

            Texture2D screenshot = new Texture2D(Screen.width, Screen.height, TextureFormat.RGB24, false);
            screenshot.ReadPixels(new Rect(0, 0, Screen.width, Screen.height), 0, 0);
            screenshot.SetPixels(screenshot.width - logo.width, 0, logo.width, logo.height, logo.GetPixels());
            screenshot.Apply();

            ScreenshotWithLogoTexture = screenshot;
        }
    }
}
