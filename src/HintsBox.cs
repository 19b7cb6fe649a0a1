/*
 * Shows a hint in a bordered bubble when the "Loading" menu opens outside the loading scene, and
 * hides itself inside that scene. It handles MenuManager's MenuOpened event from Awake until
 * OnDestroy, takes hint text for the current game mode from a HintsDataManager, and keeps the
 * chosen hint index in the shared game settings. Every text change ends in UpdateVisuals, which
 * resizes the border to fit the text.
 */
using UnityEngine;
using DataManagement;


public class HintsBox : MonoBehaviour
{

    public TextDisplayMode displayMode;

    public exSpriteBorder border;
    public exSpriteFont hintFont;
    public Vector2 bubblePaddingSize = new Vector2(300.0f, 150.0f);

    /// <summary>
    /// Counts Loading openings outside the loading scene, so that only the first one can reuse the
    /// stored hint.
    /// </summary>
    private int loadingScreenCounter;

    private HintsDataManager hintDataManager;


    private CorneredElement CorneredElement
    {
        get
        {
            if (corneredElement == null)
            {
                corneredElement = GetComponent<CorneredElement>();
            }
            return corneredElement;
        }
    }
    private CorneredElement corneredElement;

    private void Awake()
    {
        hintDataManager = new HintsDataManager();
        MenuManager.Instance.MenuOpened += HandleMenuManagerInstanceMenuOpen;
    }

    private void OnGUI()
    {
        // Draws a top-left button that shows a new random hint on each click.
        if (GUI.Button(new Rect(0, 0, 200, 200), "NEXT"))
        {
            ChangeHintToRandom();
        }
    }

    private void OnDestroy()
    {
        // Unsubscribing keeps MenuManager from calling this handler after the object is destroyed.
        MenuManager.Instance.MenuOpened -= HandleMenuManagerInstanceMenuOpen;

    }




    private void HandleMenuManagerInstanceMenuOpen(MenuWindow menu)
    {
        if (menu.name == "Loading")
        {
            if (UnitySceneManager.CurrentSceneName == UnitySceneManager.LoadingSceneName)
            {
                if (gameObject.activeInHierarchy)
                {
                    gameObject.SetActive(false);
                }
            }
            else
            {
                if (!gameObject.activeInHierarchy)
                {
                    gameObject.SetActive(true);
                }

                // Only the first display outside the menu scene reuses the hint index stored in
                // settings; later displays, and any in the menu scene, draw a random hint.
                if (loadingScreenCounter > 0 || UnitySceneManager.CurrentSceneName == UnitySceneManager.MenuSceneName)
                {
                    ChangeHintToRandom();
                }
                else
                {
                    hintFont.text = TextUtils.ApplyDisplayMode(hintDataManager.GetHint(Settings.GameSettings.Instance.levelSettings.GameMode, Settings.GameSettings.Instance.CurrentHint).text, displayMode);
                    UpdateVisuals();
                }
                loadingScreenCounter++;
            }
        }
    }


    private void ChangeHintToRandom()
    {
        Hint hint = hintDataManager.GetRandomHint(Settings.GameSettings.Instance.levelSettings.GameMode);
        // Storing the index lets a first display show this same hint again.
        Settings.GameSettings.Instance.CurrentHint = hint.index;
        hintFont.text = TextUtils.ApplyDisplayMode(hint.text, displayMode);
        UpdateVisuals();
    }

    private void UpdateVisuals()
    {
        // Committing first refreshes boundingRect, so the border fits the new text: a text 20 by 4
        // gives a border of 20*10+300 by 4*10+150, which is 500 by 190.
        hintFont.Commit();
        border.width = hintFont.boundingRect.width * 10 + bubblePaddingSize.x;
        border.height = hintFont.boundingRect.height * 10 + bubblePaddingSize.y;
        border.Commit();
    }
}
