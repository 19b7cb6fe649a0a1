/*
 * Shows the current game mode's display name in a label and updates it when the mode changes.
 */
using Settings;
using UnityEngine;

public class SetGameModeName : MonoBehaviour
{
    public Label label;

    [System.Serializable]
    public class GameModeDisplay
    {
        public GameMode gameMode;
        public string displayName;
    }

    public GameModeDisplay[] displayNames;

    /// <summary>
    /// The label is taken lazily from this object when it is not assigned.
    /// </summary>
    private Label Label
    {
        get
        {
            if (label == null)
                label = GetComponent<Label>();

            return label;
        }
    }

    /// <summary>
    /// Applies the current mode at once, because the event only reports later changes.
    /// </summary>
    private void Start()
    {
        GameSettings.Instance.levelSettings.GameModeChanged += HandleGameModeChanged;
        HandleGameModeChanged(GameSettings.Instance.levelSettings.GameMode);
    }

    private void OnDestroy()
    {
        GameSettings.Instance.levelSettings.GameModeChanged -= HandleGameModeChanged;
    }

    /// <summary>
    /// If two entries have the same mode, the first one wins. A mode with no entry shows its enum
    /// name.
    /// </summary>
    private void HandleGameModeChanged(GameMode gameMode)
    {
        GameModeDisplay display = System.Linq.Enumerable.FirstOrDefault<GameModeDisplay>(displayNames, x => x.gameMode == gameMode);

        if (display == null)
            Label.Text = gameMode.ToString();
        else
            Label.Text = display.displayName;
    }
}
