/*
 * A level element that carries two dialog scripts, one for the start and one for the main story,
 * and saves and restores them through the element's parameter dictionary.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using ParkingGame.Levels;

namespace ParkingGame.Story
{
    public class StoryLevelElement : LevelElement
    {
        public StoryData storyStartData;

        public StoryData storyData;

        protected override void ElementParametersLoaded()
        {
            base.ElementParametersLoaded();
            // The casts expect each key to hold a StoryData or null; storyData maps to
            // "dialogData" and storyStartData maps to "dialogStartData".
            this.storyData = (StoryData)this.elementParameters["dialogData"];
            this.storyStartData = (StoryData)this.elementParameters["dialogStartData"];
        }

        protected override void ElementParametersSaving()
        {
            base.ElementParametersSaving();

            // Runs after the base save and creates the dictionary if it is still null before the
            // two entries are written.
            if (this.elementParameters == null)
            {
                this.elementParameters = new Dictionary<object, object>();
            }
            this.elementParameters["dialogData"] = storyData;
            this.elementParameters["dialogStartData"] = storyStartData;
        }

        [Serializable]
        public class StoryData
        {
            public LineData[] dialogText;
            public AvatarTextures[] avatars;
            public string backgroundTexturePath;
        }

        [Serializable]
        public class LineData
        {
            public string characterName;
            public string[] lines;
        }

        [Serializable]
        public class AvatarTextures
        {
            public string characterName;
            public string avatarTexturePath;
        }
    }


}
