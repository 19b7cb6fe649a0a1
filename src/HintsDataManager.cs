/*
 * Loads hint string arrays from XML resources, one default set and one set per game mode, and
 * serves random or indexed hints from them. The constructor sets the path pieces before calling
 * LoadAllHints. LoadAllHints builds the per-mode table, appending the default hints after each
 * mode's own hints. Lookups for a mode that has no table entry fall back to the default set. A
 * missing set or an index that does not fit yields Hint.ErrorHint.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using DataManagement;
using Settings;

public class HintsDataManager : XMLResourcesDataManager
{
    private readonly string resourcePath;
    private readonly string hintsFileAppendix;

    /// <summary>
    /// Each stored array holds the mode's own hints first and the default hints after them, so hint
    /// indices cover both parts.
    /// </summary>
    private Dictionary<GameMode, string[]> hintsModeData;
    private string[] defaultHintsData;
    public static readonly string defaultHintsFileName = "default";

    private string[] localHints = new string[]
    {
        "记得把你的相机换成更好的视图。",
        "经常碰撞?慢下来，好好控制!",
        "倒车时使用前置摄像头。这将使工作更容易!",
        "  解锁无敌模式，永远不会输!",
        "   解锁容易模式，驾驶更小，更容易的版本的车辆，获得更多的时间。",
        "准确的把车停在绿色区域，结束任务。",
        "  解锁乐趣模式，获得更多的时间，完成每个任务。" ,
        "  你可以获得铜牌，银牌或金牌。获得金牌获得更多现金。",
        "如果你错过了金牌，记得重试任务。",
        "如果你碰撞了，可以购买时间倒退。",
        "停游戏，选择您喜欢的控制方法。",
        "  安全驾驶!如果碰到任何障碍物，任务就会失败。",
        "用你的奖牌中的现金解锁新的车辆和关卡!"

    };

    public HintsDataManager() :
        base()
    {
        resourcePath = "Hints/";
        hintsFileAppendix = "Hints";

        LoadAllHints();
    }

    public Hint GetRandomDefaultHint()
    {
        return GetRandomHint(defaultHintsData);
    }

    public Hint GetRandomHint(GameMode gameMode)
    {
        string[] specificHints;
        if(hintsModeData.TryGetValue(gameMode, out specificHints))
        {
            return GetRandomHint(specificHints);
        }
        else
        {
            return GetRandomHint(defaultHintsData);
        }
    }

    private Hint GetRandomHint(string[] hints)
    {
        if (hints != null && hints.Length > 0)
        {
            // Unity's integer Range excludes its upper bound, so the index runs from 0 to Length
            // minus 1.
            int hintIndex = UnityEngine.Random.Range(0, hints.Length);
            return GetHint(hints, hintIndex);
        }
        else
        {
            return Hint.ErrorHint;
        }
    }

    public Hint GetHint(string[] hints, int hintIndex)
    {
        // Rejects a null or empty set and any index at or past the end, returning ErrorHint
        // instead.
        if (hints != null && hints.Length > 0 && hints.Length > hintIndex)
        {
            return new Hint(hintIndex, hints[hintIndex]);
        }
        else
        {
            return Hint.ErrorHint;
        }
    }

    public Hint GetHint(GameMode gameMode, int hintIndex)
    {
        string[] specificHints;
        if (hintsModeData.TryGetValue(gameMode, out specificHints))
        {
            return GetHint(specificHints, hintIndex);
        }
        else
        {
            return GetHint(defaultHintsData, hintIndex);
        }
    }

    private void LoadAllHints()
    {
        hintsModeData = new Dictionary<GameMode, string[]>();
        defaultHintsData = LoadHintSet(defaultHintsFileName);

        foreach (GameMode mode in Enum.GetValues(typeof(GameMode)))
        {
            string[] specificHints = LoadHintSet(mode.ToString());
            // When a default set exists, a mode with no file of its own gets no entry, so its
            // lookups fall back to the default set. When there is no default set, the mode's own
            // array is stored as it is.
            if (specificHints != null || defaultHintsData != null)
            {
                if (defaultHintsData == null)
                {
                    hintsModeData[mode] = specificHints;
                    continue;
                }
                else
                {
                    if (specificHints != null)
                    {
                        int oldlength = specificHints.Length;
                        // With 3 mode hints and 5 default hints, the array grows to 8 and the
                        // defaults fill indices 3 to 7.
                        Array.Resize<string>(ref specificHints, oldlength + defaultHintsData.Length);
                        // Copy up to defaultHintsData amount from defaultHintsData to specificHints, starting at position oldlength (same as oldlength index) of specificHints
                        Array.Copy(defaultHintsData, 0, specificHints, oldlength, defaultHintsData.Length);

                        hintsModeData[mode] = specificHints;
                        continue;
                    }
                    else
                    {
                        continue;
                    }
                }
            }
        }
   }

    public string[] LoadHintSet(string fileName)
    {
        return LoadData<string[]>(GetFilePath(fileName));
    }

    private string GetFilePath(string fileName)
    {
        // For the default set this builds "Hints/defaultHints".
        return resourcePath + fileName + hintsFileAppendix;
    }

    public string GetRandomLocalHint(){

		// Indexes the built-in list directly, independent of the loaded sets.
		int hintIndex = UnityEngine.Random.Range(0, localHints.Length);
		return localHints[hintIndex];
	}
}
