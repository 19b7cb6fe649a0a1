/*
 * Builds one StarDisplay copy for each game difficulty that has earned stars for the chosen mode
 * and vehicle, then cycles the copies in place with cross-fades. InitStarLables clones the
 * starDisplay template for each entry, fills in its title, count and maximum, then hides the
 * template. Start sorts the copies by star count and, when there are several, makes all but the
 * first transparent and starts AnimateStars. AnimateStars loops for the object's lifetime, fading
 * the current label out while the next one fades in.
 */
using UnityEngine;
using System.Collections;
using System.Linq;
using System.Collections.Generic;

public class AnimatedStarDisplay : MonoBehaviour
{
    public StarDisplay starDisplay;
    public GameMode gameMode;
    public VehicleType vehicleType;

    float animationTime = 1f;
    float displayTime = 3f;
    int starsPerLevel = 3;

    StarDisplay[] starLabels = null;
    Dictionary<GameDifficulty, string> difficultyDisplayName = new Dictionary<GameDifficulty, string>()
    {
        {GameDifficulty.Normal, "Normal"},
        {GameDifficulty.Fun, "Fun"},
        {GameDifficulty.Kids, "Easy"},
        {GameDifficulty.Baby, "Invincible"}
    };

    void Start()
    {
        InitStarLables();
        if(starLabels != null)
        {
            // Sorting on the negated count puts the difficulty with the most stars first, so it is
            // the label shown before any fade.
            starLabels = starLabels.OrderBy(x => -x.StarCount).ToArray();
            if(starLabels.Length > 1)
            {
                for (int i = 1; i < starLabels.Length; i++)
                {
                    // A single label is never faded or animated; it stays at full opacity.
                    starLabels[i].Opacity = 0;
                }
                StartCoroutine(AnimateStars());
            }
        }
    }

    void InitStarLables()
    {
        Dictionary<GameDifficulty, int> difficultyStars = new Dictionary<GameDifficulty, int>();
        foreach (GameDifficulty difficulty in System.Enum.GetValues(typeof(GameDifficulty)))
        {
            int stars = IAP.StoreManager.Instance.GetCurrentStarCount(gameMode, difficulty, vehicleType);
            // Difficulties with no stars get no label.
            if (stars > 0)
            {
                difficultyStars[difficulty] = stars;
            }
        }

        // If no difficulty has stars, one Normal label reading zero keeps the display from being
        // empty, so the check below always passes.
        if (difficultyStars.Count == 0)
        {
            difficultyStars[GameDifficulty.Normal] = 0;
        }

        if (difficultyStars.Count > 0)
        {
            starLabels = new StarDisplay[difficultyStars.Count];
            int i = 0;
            foreach (KeyValuePair<GameDifficulty, int> keyvalue in difficultyStars)
            {
                starLabels[i] = Instantiate(starDisplay) as StarDisplay;
                // The clone is placed under this object at the template's local position and
                // scale, so every label overlaps the others.
                starLabels[i].transform.parent = transform;
                starLabels[i].transform.localPosition = starDisplay.transform.localPosition;
                starLabels[i].transform.localScale = starDisplay.transform.localScale;
                string difficultyName;
                // Difficulties missing from the name table fall back to their enum name.
                if (!difficultyDisplayName.TryGetValue(keyvalue.Key, out difficultyName))
                {
                    difficultyName = keyvalue.Key.ToString();
                }
                starLabels[i].Title = difficultyName.ToUpper();
                starLabels[i].StarCount = keyvalue.Value;
                // For example, 20 levels at 3 stars each gives a maximum of 60, so the label reads
                // "12/60". StarMax is set after StarCount, and its setter rebuilds the text with
                // the stored count.
                starLabels[i].StarMax = ParkingGame.Levels.LevelDataManager.Instance.GetLevelList(gameMode).Length * starsPerLevel;
                i++;
            }
        }

        starDisplay.gameObject.SetActive(false);
    }

    IEnumerator AnimateStars()
    {
        // The first wait is half displayTime and each loop waits a full displayTime, so with the
        // defaults the first fade begins after 4.5 seconds of real time.
        yield return StartCoroutine(ParkingGame.Util.WaitForSecondsRealTime(displayTime / 2f));

        int index = 0;
        while (true)
        {
            yield return StartCoroutine(ParkingGame.Util.WaitForSecondsRealTime(displayTime));

            // The fade-out is not awaited; the loop waits only on the fade-in. Both use the same
            // duration, so they end together.
            StartCoroutine(ChangeOpacity(starLabels[index], 0, animationTime));
            yield return StartCoroutine(ChangeOpacity(starLabels[GetNextIndex(index)], 1, animationTime));

            index = GetNextIndex(index);
        }
    }

    int GetNextIndex(int index)
    {
        // Wraps around: with three labels, index 2 is followed by 0.
        return (index + 1) % starLabels.Length;
    }

    IEnumerator ChangeOpacity(StarDisplay display, float to, float time)
    {
        float elapsedTime = 0;
        float lastTime = Time.realtimeSinceStartup;
        while (elapsedTime < time)
        {
            // Each frame lerps from the current opacity rather than the start value, so the fade
            // eases toward the target; the assignment after the loop makes sure it ends exactly
            // there.
            display.Opacity = Mathf.Lerp(display.Opacity, to, elapsedTime / time);
            elapsedTime = Time.realtimeSinceStartup - lastTime;
            yield return 0;
        }

        display.Opacity = to;
    }
}
