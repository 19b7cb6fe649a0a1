/*
 * Draws the build info string as a label across the bottom of the screen using Unity's
 * immediate-mode GUI.
 */
using UnityEngine;

namespace BuildVersionInfo
{
    public class BuildVersionGUI : MonoBehaviour
    {
        private BuildInfoDefinition buildData;
        private string buildInfoString;
        private Rect labelPlacement;
        private int fontSize = 20;

        private void Awake()
        {
            // Loads its own copy from disk rather than reading BuildVersion's; when the result is
            // null, nothing is drawn.
            buildData = BuildInfoDataManager.LoadBuildInfo();

            if (buildData != null)
            {
                buildInfoString = buildData.ToString();
                // A strip fontSize (20) pixels high along the bottom edge, sized from the screen
                // dimensions at Awake time.
                labelPlacement = new Rect(0, Screen.height - fontSize, Screen.width, fontSize);
            }
        }

        private void OnGUI()
        {
            if (!string.IsNullOrEmpty(buildInfoString))
            {
                GUI.Label(labelPlacement, buildInfoString);
            }
        }
    }
}
