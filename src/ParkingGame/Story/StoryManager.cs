/*
 * Runs the story cutscenes of a level: it loads the level's StoryLevelElement when a vehicle loads
 * and plays the start dialog. It can also play the end dialog, or show a fail background.
 * PlayDialog maps each speaking character to one StoryLineWindow and opens the mapped windows.
 * Once every mapped window has reported WindowOpened, it plays the entries one at a time. Each
 * window's DialogFinished advances currentDialogIndex, and after the last entry all windows are
 * hidden. When every window has reported WindowClosed, StoryMenu closes and DialogFinished is
 * raised. windowsOpened and characterWindowMap are the shared state that keeps these steps in
 * order.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using ParkingGame.Gameplay;

namespace ParkingGame.Story
{
    public class StoryManager : MonoBehaviour
    {
        public enum DialogType
        {
            Start,
            End
        }
        
        /// <summary>
        /// Unlike HasStartStory, this does not check dialogText for null.
        /// </summary>
        public bool HasEndStory
        {
            get
            {
                return storyLevelElement != null &&
                    storyLevelElement.storyData != null &&
                    storyLevelElement.storyData.dialogText.Length > 0;
            }
        }
        
        public bool HasStartStory
        {
            get
            {
                return storyLevelElement != null &&
                    storyLevelElement.storyStartData != null &&
                    storyLevelElement.storyStartData.dialogText != null &&
                    storyLevelElement.storyStartData.dialogText.Length > 0;
            }
        }

        public DialogType CurrentDialogType { get; private set; }
        /// <summary>
        /// The dialog that PlayDialog last set up; HandleDialogFinished and PlayLinesAt index into
        /// its dialogText.
        /// </summary>
        StoryLevelElement.StoryData CurrentDialog { get; set; }

        public Material backgroundMaterial;
        
        public StoryLineWindow[] lineWindows;
        
        /// <summary>
        /// Words per second for the line timing in StoryLineWindow.CalculateLineTimes.
        /// </summary>
        public float worldsPerSecond = 3.5f;
        /// <summary>
        /// Lower bound in seconds for how long any single line stays on screen.
        /// </summary>
        public float minimumLineTime = 0.5f;
        
        public Button skipLineButton;
        
        public float endScreenWaitTime;
        
        /// <summary>
        /// The texture backgroundMaterial had in Awake; OnDestroy puts it back.
        /// </summary>
        Texture originalBackground;

        /// <summary>
        /// Counts up on WindowOpened and down on WindowClosed; compared with
        /// characterWindowMap.Count to know when all mapped windows are open or closed.
        /// </summary>
        int windowsOpened;
        StoryLevelElement storyLevelElement;
        /// <summary>
        /// Lower-cased character name to index into lineWindows, rebuilt by SetupDialogWindows for
        /// each dialog.
        /// </summary>
        private Dictionary<string,int> characterWindowMap = new Dictionary<string, int>();
        
        float waitTime;
        int currentDialogIndex;
        StoryLineWindow currentWindow;
        
        public event Action DialogStarted;
        public event Action DialogFinished;
        
        static StoryManager instance;
        
        private Texture winTex; // loaded from the story data
        private Texture failTex; // hardcoded here
        
        /// <summary>
        /// Looks up the scene's StoryManager on first use and caches it. It is null when the scene
        /// has none.
        /// </summary>
        public static StoryManager Instance
        {
            get
            {
                if(instance == null)
                {
                    instance = FindObjectOfType(typeof(StoryManager)) as StoryManager;
                }
                return instance;
            }
        }

        void Awake()
        {
            if(skipLineButton == null)
            {
                skipLineButton = GetComponent<Button>();
            }
            if(skipLineButton != null)
            {
                skipLineButton.ButtonUp += HandleButtonUp;
            }
            
            if(backgroundMaterial != null)
            {
                originalBackground = backgroundMaterial.mainTexture;
            }
            
            // Each window reports into the same three handlers, which rely on windowsOpened and
            // the shared dialog index rather than on which window raised the event.
            for(int i = 0; i < lineWindows.Length; i++)
            {
                lineWindows[i].WindowOpened += HandleWindowOpened;
                lineWindows[i].DialogFinished += HandleDialogFinished;
                lineWindows[i].WindowClosed += HandleWindowClosed;
            }
            
            if(ParkingGame.Gameplay.GameManager.Instance != null)
            {
                ParkingGame.Gameplay.GameManager.Instance.VehicleLoaded += HandleLevelLoaded;
                ParkingGame.Gameplay.GameManager.Instance.GameFinished += HandleGameFinished;
            }
        }

        /// <summary>
        /// Swaps the background to the fail texture and raises DialogFinished after
        /// endScreenWaitTime. The coroutine is stopped and started by name, which Unity needs in
        /// order to stop it by name, so a second call restarts the wait instead of running two.
        /// </summary>
        public void PlayLvlFailedAnimation() 
        {
            if (backgroundMaterial != null)
            {
                backgroundMaterial.mainTexture = failTex;
            }
            
            MenuManager.Instance.OpenMenu("BackgroundMenu", false);
            
            StopCoroutine("WaitBeforeShowingEndGameScreen");
            StartCoroutine("WaitBeforeShowingEndGameScreen");
        }
        
        IEnumerator WaitBeforeShowingEndGameScreen()
        {
            // wait a set amount to allow time for the background material to load the new image first
            float startTime = Time.realtimeSinceStartup + this.endScreenWaitTime;
            // Uses real time, so the wait is not affected by Time.timeScale.
            while (Time.realtimeSinceStartup < startTime)
            {
                yield return 0;
            }
            
            this.OnDialogFinished();
        }
        
        void HandleGameFinished()
        {
        }

        void OnDestroy()
        {
            for(int i = 0; i < lineWindows.Length; i++)
            {
                lineWindows[i].WindowOpened -= HandleWindowOpened;
                lineWindows[i].DialogFinished -= HandleDialogFinished;
                lineWindows[i].WindowClosed -= HandleWindowClosed;
            }
            
            if(ParkingGame.Gameplay.GameManager.Instance != null)
            {
                ParkingGame.Gameplay.GameManager.Instance.VehicleLoaded -= HandleLevelLoaded;
                ParkingGame.Gameplay.GameManager.Instance.GameFinished -= HandleGameFinished;
            }
            if(skipLineButton != null)
            {
                skipLineButton.ButtonUp -= HandleButtonUp;
            }
            // Puts the material back as it was in Awake, so the story texture set on it does not
            // remain.
            if(backgroundMaterial != null)
            {
                backgroundMaterial.mainTexture = originalBackground;
            }
            

            // We need to cleanup all the avatar textures.
            for (int i = 0; i < lineWindows.Length; i++)
            {
                if (lineWindows[i] != null)
                {
                    if (lineWindows[i].avatarMaterial != null)
                    {
                        lineWindows[i].avatarMaterial.mainTexture = null;
                    }
                }
            }
        }
        
        public void EndOfCutScene()
        {
            OnDialogFinished();
        }      
        
        void HandleButtonUp(Button obj)
        {
            SkipStep();   
        }
        
        /// <summary>
        /// Runs on GameManager.VehicleLoaded: it reloads the story data for the level and plays the
        /// start dialog when there is one.
        /// </summary>
        void HandleLevelLoaded()
        {
            LoadStoryData();
            if (HasStartStory)
            {
                PlayDialog(DialogType.Start);
            }
        }
        
        void LoadStoryData()
        {
            storyLevelElement = FindObjectOfType(typeof(StoryLevelElement)) as StoryLevelElement;
            
            if (storyLevelElement != null) 
            {
                // The following code looks for HighQuality textures if the device screen resolution is big enough.
                if (Mathf.Min(Screen.width, Screen.height) > 768 || Mathf.Max(Screen.width, Screen.height) > 1024)
                {
                    // winTex is replaced only when the story data names a background, so otherwise
                    // the texture loaded earlier stays.
                    if (storyLevelElement.storyData != null && !string.IsNullOrEmpty(storyLevelElement.storyData.backgroundTexturePath)) 
                    {
                        winTex = Resources.Load(storyLevelElement.storyData.backgroundTexturePath) as Texture;
                    }
                    
                    failTex = Resources.Load("Story/fail_universal") as Texture;
                }
                else
                {
                    if (storyLevelElement.storyData != null && !string.IsNullOrEmpty(storyLevelElement.storyData.backgroundTexturePath))
                    {
                        winTex = Resources.Load(storyLevelElement.storyData.backgroundTexturePath + "_LQ") as Texture;
                    }
                    failTex = Resources.Load("Story/fail_universal_LQ") as Texture;
                }
             
                
                if (backgroundMaterial != null)
                {
                    backgroundMaterial.mainTexture = winTex;
                }
            }
        }
        
        /// <summary>
        /// DialogStarted is raised before the dialog type is checked, even when that type has no
        /// story. Start opens the windows at once. End first goes through a fade to black, and the
        /// windows open only after the fade back finishes.
        /// </summary>
        public void PlayDialog(DialogType dialogType)
        {
            CurrentDialogType = dialogType;
            
            OnDialogStarted();
            
            switch(dialogType)
            {
            case DialogType.Start:
                if(HasStartStory)
                {
                    CurrentDialog = storyLevelElement.storyStartData;
                    MenuManager.Instance.OpenMenu("StoryMenu", false);
                    GameManager.Instance.PauseLevel(false);
                    SetupDialogWindows(CurrentDialog);
                    OpenDialogWindows();
                }
                break;
            case DialogType.End:
                if(HasEndStory)
                {
                    CurrentDialog = storyLevelElement.storyData;
                    SetupDialogWindows(CurrentDialog);
                    // HandleDimmerEnabled continues the End sequence once the screen is fully
                    // black.
                    DimmManager.Instance.DimmerEnabled += HandleDimmerEnabled;
                    DimmManager.Instance.EnableDimm(true, DimmLayer.TotalBlack);
                }
                break;
            }
        }

        void HandleDimmerEnabled ()
        {
            // Each dimmer handler unsubscribes itself, so the sequence runs once for each
            // PlayDialog call.
            DimmManager.Instance.DimmerEnabled -= HandleDimmerEnabled;
        
            MenuManager.Instance.OpenMenu("BackgroundMenu", false);
            MenuManager.Instance.OpenMenu("StoryMenu", false);
            
            DimmManager.Instance.DisableDimm(true, DimmLayer.TotalBlack);
            DimmManager.Instance.DimmerDisabled += HandleDimmerDisabled;
            
        }

        void HandleDimmerDisabled ()
        {
            DimmManager.Instance.DimmerDisabled -= HandleDimmerDisabled;
            OpenDialogWindows();
        }

        /// <summary>
        /// Stops this component's coroutines and hides the windows. Each window stops its own line
        /// coroutine in HideWindow, and the normal close path then raises DialogFinished.
        /// </summary>
        public void SkipDialog()
        {
            StopAllCoroutines();
            FinishDialog();
        }
        
        void OpenDialogWindows()
        {
            // Reset before showing, because HandleWindowOpened compares this count with the number
            // of mapped windows.
            windowsOpened = 0;
            
            for(int i = 0; i < lineWindows.Length; i++)
            {
                if(characterWindowMap.ContainsValue(i))
                {
                    lineWindows[i].ShowWindow();
                }
            }
        }

        void HandleWindowOpened()
        {
            windowsOpened++;

            // Example: with two speakers mapped, the second WindowOpened brings the count to 2 and
            // the lines start.
            if(windowsOpened >= characterWindowMap.Count)
            {
                PlayDialogLines();
            }
        }
        
        /// <summary>
        /// Assigns windows to characters in order of first appearance, matching names without
        /// regard to case. Entries with no lines are skipped. Once all windows are used, mapping
        /// stops, so the lines of later new speakers are never shown. Example with two windows:
        /// "Bob", "Ann", "bob", "Eve" gives bob→0 and ann→1, "bob" reuses 0, and Eve stays
        /// unmapped.
        /// </summary>
        void SetupDialogWindows(StoryLevelElement.StoryData dialogData)
        {
            characterWindowMap.Clear();
            int mappedWindowIndex = 0;
            
            for(int i = 0; i < dialogData.dialogText.Length; i++)
            {
                if(dialogData.dialogText[i].lines.Length > 0 &&
                    !characterWindowMap.ContainsKey(dialogData.dialogText[i].characterName.ToLower()))
                {
                    if(mappedWindowIndex < lineWindows.Length)
                    {
                        characterWindowMap[dialogData.dialogText[i].characterName.ToLower()] = mappedWindowIndex;
                        if (dialogData.avatars != null && dialogData.avatars.Length > 0)
                        {
                            // The avatar lookup compares names with case, unlike the map key. With
                            // no match, the window's avatar object keeps its previous state.
                            StoryLevelElement.AvatarTextures avatarTex = 
                                Array.Find(dialogData.avatars, x => x.characterName == dialogData.dialogText[i].characterName);
                            if (avatarTex != null)
                            {
                                if (lineWindows[mappedWindowIndex].avatarObject) 
                                {
                                    lineWindows[mappedWindowIndex].avatarObject.SetActive(true);
                                }
                                lineWindows[mappedWindowIndex].avatarMaterial.mainTexture = Resources.Load(avatarTex.avatarTexturePath) as Texture;
                            }
                        }
                        else if (lineWindows[mappedWindowIndex].avatarObject)
                        {
                            lineWindows[mappedWindowIndex].avatarObject.SetActive(false);
                        }
                        mappedWindowIndex++;
                    }
                    else
                    {
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// Forwards the skip to the window that is speaking, which ends its current timed wait.
        /// </summary>
        void SkipStep()
        {
            if(CurrentDialog != null && currentWindow != null)
            {
                currentWindow.SkipStep();
            }
        }
        
        /// <summary>
        /// Plays each mapped entry and waits in real time for the duration PlayMessage returns,
        /// then hides the windows.
        /// </summary>
        IEnumerator ShowDialog(StoryLevelElement.StoryData dialogData)
        {
            currentDialogIndex = 0;
            
            while(currentDialogIndex < dialogData.dialogText.Length)
            {
                int windowIndex;
                if(characterWindowMap.TryGetValue(dialogData.dialogText[currentDialogIndex].characterName.ToLower(), out windowIndex))
                {
                    waitTime = lineWindows[windowIndex].PlayMessage(dialogData.dialogText[currentDialogIndex]);
                    
                    float startTime = Time.realtimeSinceStartup;
                    while(Time.realtimeSinceStartup - startTime < waitTime)
                    {
                        yield return null;
                    }
                }
                
                currentDialogIndex++;
            }
            
            FinishDialog();
        }
        
        void FinishDialog()
        {
            for(int i = 0; i < lineWindows.Length; i++)
            {
                if(characterWindowMap.ContainsValue(i))
                {
                    lineWindows[i].HideWindow();
                }
            }
        }
        
        /// <summary>
        /// currentWindow is cleared so a skip pressed before the first line is ignored.
        /// </summary>
        void PlayDialogLines()
        {
            currentDialogIndex = 0;
            currentWindow = null;
            
            if(!PlayLinesAt(currentDialogIndex))
            {
                HandleDialogFinished();
            }
        }
        
        void HandleWindowClosed()
        {
            windowsOpened--;
            
            // Reaching zero means every opened window has finished its closing animation.
            if(windowsOpened <= 0)
            {
                if(CurrentDialogType == DialogType.Start)
                {
                    GameManager.Instance.PauseLevel(false);
                }
                
                MenuManager.Instance.CloseMenu("StoryMenu", false);
                OnDialogFinished();
            }
        }
        
        /// <summary>
        /// Called when a window finishes an entry. It advances to the next entry and recurses past
        /// entries whose speaker has no window, and it hides all windows after the last entry.
        /// </summary>
        void HandleDialogFinished()
        {
            currentDialogIndex++;
            
            if(currentDialogIndex < CurrentDialog.dialogText.Length)
            {
                if(!PlayLinesAt(currentDialogIndex))
                {
                    HandleDialogFinished();
                }
            }
            else
            {
                FinishDialog();
            }
        }
        
        /// <summary>
        /// Returns false when the speaker has no mapped window, so the caller moves on to the next
        /// entry.
        /// </summary>
        bool PlayLinesAt(int linexIndex)
        {
            int windowIndex;
            
            if(characterWindowMap.TryGetValue(CurrentDialog.dialogText[linexIndex].characterName.ToLower(), out windowIndex))
            {
                currentWindow = lineWindows[windowIndex];
                currentWindow.PlayMessage(CurrentDialog.dialogText[linexIndex]);
                
                return true;
            }
            
            return false;
        }
        
        void OnDialogStarted()
        {
            if(DialogStarted != null)
            {
                DialogStarted();
            }
        }

        void OnDialogFinished()
        {            
            if(DialogFinished != null)
            {
                DialogFinished();
            }
        }
    }
}
