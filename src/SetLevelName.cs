using ParkingGame.Gameplay;
using UnityEngine;

//This class is used to set the label of
//the theme name in the how to play UI
public class SetLevelName : MonoBehaviour {
    public Label label;

    /// <summary>
    /// Falls back to the Label on this same object when none is assigned in the inspector, and
    /// caches it.
    /// </summary>
    Label Label {
        get {
            if (label == null) {
                label = GetComponent<Label>();

            }

            return label;
        }
    }

    void Start() {
        GameManager.Instance.VehicleLoaded += HandleLevelLoaded;
    }

    void OnDestroy() {
        if (GameManager.Instance) {
            GameManager.Instance.VehicleLoaded -= HandleLevelLoaded;
        }
    }

    void HandleLevelLoaded() {
        int themeInt;
        // A name like "level12" becomes "12"; a name that is not a number once "level" is removed
        // is shown unchanged.
        if (int.TryParse(Settings.GameSettings.Instance.levelSettings.LevelName.Replace("level", string.Empty), out themeInt)) {
            Label.Text = themeInt.ToString();


        } else {
            Label.Text = Settings.GameSettings.Instance.levelSettings.LevelName;

        }

    }
}
