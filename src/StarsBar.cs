/*
 * Shows the level's elapsed or remaining time and a row of star indicators that follow the current
 * score, all driven by GameManager state. Awake subscribes LevelLoaded to the vehicle-loaded
 * event, and LevelLoaded resets the bar for each level: it hides the bar in Comfort scoring, picks
 * the time flow and puts every star in its reset state. Each frame while a level is loaded, Update
 * rewrites the time text and calls CheckStar. CheckStar turns the star count into an index, and
 * ManageCurrentStar switches star objects and pulses the current star. Menu open and close events
 * set the flag that OnGUI reads to draw a label beside the level indicator.
 */
using System.Collections;
using ParkingGame.GameConfiguration;
using ParkingGame.Gameplay;
using UnityEngine;

public class StarsBar : MonoBehaviour
{
    [System.Serializable]
    public class Star
    {
        public GameObjectAnimation starAnimation;

        public GameObject starOff, starOn;
    }

    public exSpriteFont elapsedTime;
    public Star[] stars;
    private TimeFlow timeFlow;

    /// <summary>
    /// Index of the star currently shown. LevelLoaded sets it to stars.Length, which is out of
    /// range, so the first CheckStar only adopts the new index without switching any star.
    /// </summary>
    private int currentStar = -1;
    public exSpriteFont medalTime;

    #region

    private GUIStyle guiStyle = new GUIStyle();

    private bool isShow;

    #endregion


    private string[] array = new string[]
    {
        "CameraToggleView", "StarsBarPanel", "CameraFreeMoveCollider", "AnimateCameraTouchBlocker", "FolowIndicator",
        "Mirrors", "ParkingIndicator", "TimerCheckpoint", "MessageDisplayManager"
    };


    public StarsBar()
    {
        guiStyle.normal.textColor = Color.white;
        guiStyle.fontStyle = FontStyle.Bold;
        guiStyle.alignment = TextAnchor.MiddleCenter;
    }

    private void Awake()
    {
        // Scales with screen width: 7 at 320 px, 28 at 1280 px. The screen may not be read in a
        // constructor.
        guiStyle.fontSize = (int) (7f*Screen.width/320f);
        GameManager.Instance.VehicleLoaded += LevelLoaded;

        transform.parent.Find("LevelIndicator/LevelText/CurrentModeValue").gameObject.SetActive(false);

        // These menu events only toggle isShow, which decides whether OnGUI draws its label.
        MenuManager.Instance.MenuClosed += HandelMenuClosed;
        MenuManager.Instance.MenuOpen += HandelMenuOpen;
    }

    private void OnDestroy()
    {
        // Guards against a missing manager during teardown.
        if (GameManager.Instance != null)
            GameManager.Instance.VehicleLoaded -= LevelLoaded;
    }

    private void Update()
    {
        if (GameManager.Instance.IsLevelLoaded)
        {
            switch (timeFlow)
            {
                case TimeFlow.Increase:
                    elapsedTime.text =
                        TextUtils.TimeFormater(GameManager.Instance.ElapsedTime + GameManager.Instance.PenaltyTime);
                    if (medalTime != null)
                    {
                        // The medal text follows the star index. For example, with BestTime 30,
                        // index 1 shows 60 seconds and index 2 or higher shows 30.
                        if (currentStar == 0)
                            medalTime.text = "-";
                        else if (currentStar == 1)
                            medalTime.text = TextUtils.TimeFormater(GameManager.Instance.BestTime*2);
                        else
                            medalTime.text = TextUtils.TimeFormater(GameManager.Instance.BestTime);
                    }
                    break;
                case TimeFlow.Decrease:
                    // Decrease mode shows only the time left, and the medal text is left
                    // unchanged.
                    elapsedTime.text = TextUtils.TimeFormater(GameManager.Instance.TimeLeft);
                    break;
            }


            CheckStar();
        }
    }

    private void CheckStar()
    {
        if (GameManager.Instance.IsGameStarted)
        {
            // CalculateStarsCount is 1-based, so 3 stars gives index 2. Indexes outside the array
            // are ignored.
            var starIndex = GameManager.Instance.Score.CalculateStarsCount() - 1;
            //巡航没有星星，也让星星显示一个
            if (0 > starIndex && GameManager.Instance.Score is SearchScore)
            {
                starIndex = 0;
            }
            if (starIndex < stars.Length && starIndex >= 0)
                ManageCurrentStar(starIndex);
        }
    }

    private void ManageCurrentStar(int starIndex)
    {
        // A star was lost. The old star is dimmed, its animation is eased to its midpoint, and the
        // star before it is lit.
        if (currentStar > starIndex)
        {
            if (currentStar >= 0 && currentStar < stars.Length)
            {
                if (stars[currentStar].starAnimation != null && stars[currentStar].starAnimation.IsPlaying)
                    StartCoroutine(StopAnimationInMid(stars[currentStar].starAnimation));

                if (stars[currentStar].starOff != null)
                    stars[currentStar].starOff.SetActive(true);

                if (stars[currentStar].starOn != null)
                    stars[currentStar].starOn.SetActive(false);

                if (currentStar > 0)
                    stars[currentStar - 1].starOn.SetActive(true);
            }

            currentStar = starIndex;
        }
        else if (currentStar < starIndex)
        {
            // The objects are switched only from a valid old index. Coming from -1 or
            // stars.Length, the new index is just recorded.
            if (currentStar >= 0 && currentStar < stars.Length)
            {
                if (stars[starIndex].starOff != null)
                    stars[starIndex].starOff.SetActive(false);

                if (stars[starIndex].starOn != null)
                    stars[starIndex].starOn.SetActive(true);

                if (currentStar >= 0)
                    stars[currentStar].starOn.SetActive(false);

                if (stars[starIndex].starAnimation != null && stars[starIndex].starAnimation.IsPlaying)
                {
                    stars[starIndex].starAnimation.Stop();
                    stars[starIndex].starAnimation.SetAnimationTime(stars[starIndex].starAnimation.animationTime*0.5f);
                }
            }

            currentStar = starIndex;
        }

        // Below 0.15 the current star pulses from half its animation time. Otherwise any running
        // pulse is stopped and parked at that midpoint.
        if (GameManager.Instance.Score.CalculateStarsLimit() < 0.15f)
        {
            if (currentStar >= 0 && currentStar < stars.Length && !stars[currentStar].starAnimation.IsPlaying)
                stars[currentStar].starAnimation.Play(stars[currentStar].starAnimation.animationTime*0.5f);
        }
        else if (currentStar >= 0 && currentStar < stars.Length && stars[currentStar].starAnimation.IsPlaying)
        {
            stars[currentStar].starAnimation.Stop();
            stars[currentStar].starAnimation.SetAnimationTime(stars[currentStar].starAnimation.animationTime*0.5f);
        }
    }

    /// <summary>
    /// Waits frame by frame until CurrentTime crosses the midpoint from whichever side it started
    /// on, then stops there. For example, with animationTime 2 the midpoint is 1, so a star at 1.4
    /// waits until its time falls to 1 or below. A time exactly at the midpoint stops at once.
    /// </summary>
    private IEnumerator StopAnimationInMid(GameObjectAnimation animation)
    {
        var animationSpeed = animation.animationTime*0.5f;

        if (animation.CurrentTime > animationSpeed)
            while (animation.CurrentTime > animationSpeed)
                yield return null;

        else
            while (animation.CurrentTime < animationSpeed)
                yield return null;

        animation.Stop();
        animation.SetAnimationTime(animationSpeed);
    }

    private void HandleAnimationCycleFinished(GameObjectAnimation obj)
    {
        // Unsubscribes itself, so each subscription stops the animation after only one cycle.
        obj.AnimationCycleFinished -= HandleAnimationCycleFinished;
        obj.Stop();
    }

    private void LevelLoaded()
    {
        currentStar = stars.Length;

        // Cancels any pending midpoint stops from the previous level before the stars are reset.
        StopAllCoroutines();
        if (GameConfigDataManager.Instance.Config.ScoringMode == ScoringMode.Comfort)
        {
            gameObject.SetActive(false);
            return;
        }
        gameObject.SetActive(true);

        elapsedTime.text = TextUtils.TimeFormater(0f);
        timeFlow = GameConfigDataManager.Instance.Config.TimeSettings.TimeFlow;

        if (GameManager.Instance.IsInfiniteTime)
        {
            // With infinite time in countdown mode the component is disabled, so Update cannot
            // overwrite "NO LIMIT". Counting up stays enabled and shows the growing time.
            if (timeFlow == TimeFlow.Decrease)
            {
                enabled = false;
                elapsedTime.text = "NO LIMIT";
            }
            else enabled = true;
        }
        else
        {
            enabled = true;
            // Finite time starts with blank texts, and Update fills them once the level is loaded.
            elapsedTime.text = string.Empty;
            if (medalTime != null)
                medalTime.text = string.Empty;
        }

        for (var i = 0; i < stars.Length; i++)
        {
            stars[i].starOn.SetActive(false);

            if (stars[i].starOff != null)
                stars[i].starOff.SetActive(false);

            stars[i].starAnimation.Stop();
            // Each star is parked at half its animation time, the same resting pose used when a
            // pulse stops.
            stars[i].starAnimation.SetAnimationTime(stars[i].starAnimation.animationTime*0.5f);
        }

        // After the reset only the last star is lit.
        stars[stars.Length - 1].starOn.SetActive(true);
    }

    private void OnGUI()
    {
        if (isShow)
        {
            var task = transform.parent.Find("LevelIndicator/LevelText/CurrentModeValue");
            var bounds = task.GetComponent<Renderer>().bounds;
            // GUI coordinates start at the top of the screen, so Screen.height - pos.y flips the
            // screen-space y. The label sits 100 px to the right and is sized from the renderer
            // bounds.
            Vector2 pos = Camera.main.WorldToScreenPoint(task.transform.position);
            GUI.Label(new Rect(pos.x + 100, Screen.height - pos.y, bounds.size.x, bounds.size.y), "任务", guiStyle);
        }
    }

    private void HandelMenuClosed(MenuWindow menu)
    {
        if (menu.name == "Loading")
        {
            // The label shows once the loading menu closes and is hidden again when loading or the
            // end-game menu opens.
            isShow = true;
        }
    }

    private void HandelMenuOpen(MenuWindow menu)
    {
        if (menu.name == "Loading" || menu.name == "EndGameMenu")
        {
            isShow = false;
        }
    }

    /// <summary>
    /// Linear search using string equality. It returns false for any name not in the list,
    /// including null.
    /// </summary>
    private bool InArray(string str)
    {
        foreach (var s in array)
        {
            if (s == str)
            {
                return true;
            }
        }
        return false;
    }
}
