/*
 * Holds the hint system's shared state on one scene component: the level's hints and a queue of
 * them, flags for the hint border and a running show, a mapping from hint type to icon object, and
 * the fields behind a letter-by-letter typing animation of sprite-font text. Other code reaches it
 * through the static Instance property, which finds the component in the scene on first use and
 * caches it.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

namespace Hints
{
	public class HintsManager : MonoBehaviour 
	{		
		public GameObjectAnimation 					hintBorder;
		
		public exSpriteFont 						hintBorderText;
	
		[HideInInspector]
		public bool areHintsLoaded = false;
	
		[HideInInspector]
		public bool showHintIsRunning = false;
		
		[HideInInspector]
		public bool hintBorderOpened = false;
		
		[HideInInspector]
		public List<LevelHint.Hints> levelHints = new List<LevelHint.Hints>();
		
		private LevelHintAsset hintAsset;
		
		private Queue<LevelHint.Hints> hintsQueue = new Queue<LevelHint.Hints>();
		
		private int levelLoadedHintID = -2;
		
		private int gameStartedHintID = -1;
		
		private bool isGameStartedHint = false;
			
		
		// Maximum number of letters in one line.
		private int maxNumOfLettersInLine = 24;
		
		/// <summary>
		/// Serializable so that hint type and icon pairs edited in the Inspector are saved with the
		/// component.
		/// </summary>
		[System.Serializable]
		public class HintIcon
		{
			public LevelHint.HintType hintType;
			
			public GameObject icon;
		}
		
		public List<HintIcon> icons = new List<HintIcon>();
		
		public bool skipTextBox = false;
		
		private bool 						_typingAnimIsRunning = false;
		private string 						_typingAnimText;
		private string 						_typingAnim_tx;
		private int 						_typingAnim_numOfLettersInLine = 0;
		private exSpriteFont 				_spriteToTypingAnim = null;
		private float 						typingSpeed;
		
		public AudioClip[]		sounds;
		
		private AudioSource		audioSource;

		private static HintsManager		instance;
		
		//=============================================================================
		//	Properties
		//=============================================================================		
		
	    public static HintsManager Instance
	    {
	        get
	        {
	            // Search for instance if it has not been search for.
	            if (instance == null)
	            {
	                // FindObjectOfType returns null when no such component exists, so instance
	                // stays null and the scene is searched again on each later access until one is
	                // found.
	                instance = FindObjectOfType( typeof( HintsManager ) ) as HintsManager;
	            }
	            // Instance has been set, return the value.
	            return instance;
	        }
	    }
	 }
}
