/*
 * Drives one dialog window in a story cutscene: it opens and closes the window through
 * showAnimation, shows the lines of one dialog entry in turn, and raises events when each stage
 * ends. StoryManager calls ShowWindow and expects WindowOpened, then calls PlayMessage for each
 * entry and waits for DialogFinished, and finally calls HideWindow and waits for WindowClosed.
 * PlayMessage starts the DisplayAllLines coroutine, which steps through the lines using waitTime.
 * SkipStep zeroes waitTime so the current wait ends on the next frame. Each line is shown for a
 * time derived from its word count by CalculateLineTimes.
 */
using System;
using System.Collections;
using UnityEngine;

namespace ParkingGame.Story
{
    public class StoryLineWindow : MonoBehaviour
    {
        /// <summary>
        /// Set to true when ShowWindow or HideWindow starts showAnimation, and cleared only by the
        /// matching finish handler.
        /// </summary>
        public bool IsAnimating { get; private set; }
        
        public Material avatarMaterial;
        public GameObject avatarObject;
        public exSpriteFontLayout linesFont;
        public TextDisplayMode textDisplayMode;
        
        public GameObjectAnimation showAnimation;
        public GameObjectAnimation linesBoxAnimation;
        
        /// <summary>
        /// Seconds the DisplayAllLines coroutine is waiting out in its current step; SkipStep sets
        /// it to zero so that wait ends on the next frame.
        /// </summary>
        private float waitTime;
        
        public event Action DialogFinished;
        public event Action WindowOpened;
        public event Action WindowClosed;

        void Start()
        {
            // Both animations start from their first frame, so the window starts out in its closed
            // pose.
            showAnimation.Rewind();
            linesBoxAnimation.Rewind();
        }

        public void DisplayText(string dialogLine)
        {
            linesFont.SetText(dialogLine, true);
        }

        public void ShowWindow()
        {
            // If showAnimation is not defined, nothing plays and WindowOpened is never raised.
            if(showAnimation.IsDefined)
            {
                // Both handlers are removed before one is added, so repeated calls never stack
                // subscriptions and a close handler still pending from HideWindow cannot fire when
                // the opening finishes.
                showAnimation.AnimationFinished -= HandleAnimationFinishedOpening;
                showAnimation.AnimationFinished -= HandleAnimationFinishedClosing;

                IsAnimating = true;
                showAnimation.AnimationFinished += HandleAnimationFinishedOpening;
                showAnimation.Play();
            }
        }

        public void HideWindow()
        {
            if(showAnimation.IsDefined)
            {
                // Stops a running DisplayAllLines, so DialogFinished is not raised after the
                // window has started to close.
                StopAllCoroutines();
                showAnimation.AnimationFinished -= HandleAnimationFinishedOpening;
                showAnimation.AnimationFinished -= HandleAnimationFinishedClosing;

                IsAnimating = true;
                linesBoxAnimation.Stop();
                linesBoxAnimation.Rewind();
                showAnimation.AnimationFinished += HandleAnimationFinishedClosing;
                showAnimation.PlayReverse();
            }
        }

        /// <summary>
        /// Restarts the lines box animation, shows the first line at once and starts the coroutine
        /// that steps through all lines. Returns the expected total in seconds: the box animation
        /// time plus the sum of the per-line times. line.lines must hold at least one element,
        /// because index 0 is read here.
        /// </summary>
        public float PlayMessage(StoryLevelElement.LineData line)
        {
            linesBoxAnimation.Stop();
            linesBoxAnimation.Rewind();
            linesBoxAnimation.Play();
            linesFont.SetText(TextUtils.ApplyDisplayMode(line.lines[0], textDisplayMode), true);

            float totalAnimationTime = 0f;
            float[] lineTimes = CalculateLineTimes(line);
            
            for(int i = 0; i < lineTimes.Length; i++)
            {
                totalAnimationTime += lineTimes[i];
            }

            StartCoroutine(DisplayAllLines(linesBoxAnimation.animationTime, line, lineTimes));
            
            return totalAnimationTime + linesBoxAnimation.animationTime;
        }

        public void SkipStep()
        {
            waitTime = 0f;
        }

        IEnumerator DisplayAllLines(float animationDelay, StoryLevelElement.LineData line, float[] lineTimes)
        {
            // The first wait covers the lines box opening animation.
            waitTime = animationDelay;
            float startTime = Time.realtimeSinceStartup;

            while(Time.realtimeSinceStartup - startTime < waitTime)
            {
                yield return null;
            }

            // waitTime reaches zero only when SkipStep was called during the opening, so the box
            // jumps straight to its final frame.
            if(waitTime == 0)
            {
                linesBoxAnimation.Stop();
                linesBoxAnimation.SetLastFrame();
            }

            for(int i = 0; i < line.lines.Length; i++)
            {
                linesFont.SetText(TextUtils.ApplyDisplayMode(line.lines[i], textDisplayMode), true);
                // Each line uses its own precomputed time, and SkipStep shortens only the line
                // currently shown.
                waitTime = lineTimes[i];
                startTime = Time.realtimeSinceStartup;

                while(Time.realtimeSinceStartup - startTime < waitTime)
                {
                    yield return null;
                }
            }

            linesBoxAnimation.PlayReverse();
            
            // DialogFinished is raised as soon as the box starts to reverse, without waiting for
            // it to finish.
            OnMessageFinished();
        }

        /// <summary>
        /// Estimates words per line as the number of whitespace runs plus one. The result is
        /// divided by StoryManager's worldsPerSecond and is never below minimumLineTime. With the
        /// defaults 3.5 and 0.5, "Park  the car" has two runs, which gives 3 words, 3/3.5 ≈ 0.86 s.
        /// An empty line counts as 1 word, 0.29 s, so it is raised to 0.5 s.
        /// </summary>
        float[] CalculateLineTimes(StoryLevelElement.LineData line)
        {
            float[] times = new float[line.lines.Length];

            for(int i = 0; i < line.lines.Length; i++)
            {
                int count = 0;
                
                for(int j = 0; j < line.lines[i].Length; j++)
                {
                    if(char.IsWhiteSpace(line.lines[i][j]))
                    {
                        count++;
                        // Advances j past the rest of a whitespace run, so several spaces in a row
                        // count only once. A leading space still counts as a run.
                        for(; j < line.lines[i].Length-1 && char.IsWhiteSpace(line.lines[i][j+1]); j++) {}
                    }
                }
                count++;

                times[i] = Mathf.Max(
                    StoryManager.Instance.minimumLineTime,
                    count / StoryManager.Instance.worldsPerSecond);
            }

            return times;
        }

        public void HideMessage()
        {
            linesBoxAnimation.PlayReverse();
        }

        void HandleAnimationFinishedClosing(GameObjectAnimation obj)
        {
            IsAnimating = false;
            showAnimation.AnimationFinished -= HandleAnimationFinishedClosing;
            OnWindowClosed();
        }

        void HandleAnimationFinishedOpening(GameObjectAnimation obj)
        {
            IsAnimating = false;
            showAnimation.AnimationFinished -= HandleAnimationFinishedOpening;
            OnWindowOpened();
        }

        void OnMessageFinished()
        {
            if(DialogFinished != null)
            {
                DialogFinished();
            }
        }

        void OnWindowOpened()
        {
            if(WindowOpened != null)
            {
                WindowOpened();
            }
        }

        void OnWindowClosed()
        {
            if(WindowClosed != null)
            {
                WindowClosed();
            }
        }
    }
}
