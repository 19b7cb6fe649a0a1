/*
 * Drives a composed transform and exSprite animation for one object. Captured start values and the
 * per-type AnimationData entries are turned into a list of AnimationContainers, and a coroutine
 * moves those containers to a time value each frame. Play, PlayReverse, Rewind and SetLastFrame
 * set the isReversed flag, rebuild the containers through InitAnimations, and then either start
 * the coroutine or jump straight to time zero or to animationTime. InitStartValues must run,
 * normally in Awake, before any containers are built, because the Determine helpers read the
 * captured start transform and colors. When a pass ends, wrapMode decides whether the coroutine
 * restarts, reverses direction or stops and raises AnimationFinished.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class GameObjectAnimation : MonoBehaviour {

	/// <summary>
	/// Start offset in seconds that the parameterless Play passes to the coroutine; the
	/// parameterless PlayReverse uses 0 instead.
	/// </summary>
	public float animationStartTime;

	/// <summary>
	/// Waited once per coroutine start, after the first frame has been set; Loop and PingPong wraps
	/// continue inside the same coroutine and do not wait again.
	/// </summary>
	public float startDelay;

	//| Wrap behaviour for non-looping animations							|
	public enum AnimationWrapMode {
		None,
		Loop,
		PingPong
	}

	//| Action performed when the object starts							|
	public enum ActionOnAwake {
		None,
		Play,
		Rewind
	}

	/// <summary>
	/// Read only after a pass ends; any value other than Loop or PingPong lets the coroutine exit
	/// and raise AnimationFinished.
	/// </summary>
	public AnimationWrapMode wrapMode;

	//| Action the object will do on start (only works if the object is active when start is called)
	public ActionOnAwake actionOnAwake;

	/// <summary>
	/// Duration handed to every container; also the time SetEndPosition jumps to and the value a
	/// countdown pass starts from.
	/// </summary>
	public float animationTime = 0.5f;

	//| Oblect to get bounds of to calculate position inside/outside screen	edge etc	|
	public BoundsObject boundsObject;
	
	//| Sprites to adapt to the animation (color animation) |
	public exSprite[] sprites;
	/// <summary>
	/// Unlike sprites, this array is not compacted in InitStartValues, so the font helpers use its
	/// indices as they stand.
	/// </summary>
	public exSpriteFont[] spriteFonts;
	
	public AnimationContainers.TimeMode timeMode;
	//| All data for this animation object. Part data belongs to different							|
	//| animation types to get started with AnimationType as index.						|
	public AnimationData[] animationData;

	//| All aktive animation containers for this animation composition						|
	private List<AnimationContainers.AnimationContainer> animations = new List<AnimationContainers.AnimationContainer>();

	//| Start values for this game object before animation to be ale to rewind affect			|
	private Vector3 startLocalPosition, startPosition, startLocalScale, startLocalRotation;
	/// <summary>
	/// Index-aligned with sprites and spriteFonts; filled by InitStartValues and read by the
	/// Current and Alpha cases of the Determine helpers.
	/// </summary>
	private Color[]	startColor, startFontColorTop, startFontColorBot;

	private float	startTime;


	/// <summary>
	/// Set by each public entry point before InitAnimations; when true, every Init method hands its
	/// from and to values to the container swapped.
	/// </summary>
	private bool	isReversed;
	//| Play speed of the running pass; PingPong negates it on the way back			|
	private float	runSpeed;

	//| Current animation time offset (equals play position)
	public float	CurrentTime { get; private set; }
	public bool		IsPlaying	{ get; private set; }
	public bool		IsPaused	{ get; private set; }
	
	/// <summary>
	/// True for any non-empty animationData, even when no entry has isUsed set.
	/// </summary>
	public bool		IsDefined { get { return (animationData.Length > 0); } }
	//| Play speed paramter																	|
	public float	Speed{ get; set; }

	public bool StartValuesInitialized{ get; private set; }

	private float GameTime {
		get {
			// GameTime mode follows Time.time, which is scaled by Time.timeScale; every other mode
			// uses Time.realtimeSinceStartup, which ignores the time scale.
			switch (timeMode){
			case AnimationContainers.TimeMode.GameTime:		return Time.time;
			default:										return Time.realtimeSinceStartup;
			}
		}
	}
	
	private void Awake () {
		// Reset on every Awake, so a Speed value assigned before Awake is overwritten.
		Speed = 1.0f;
		// A snapshot already taken by an earlier InitStartValues call is kept rather than retaken.
		if (!StartValuesInitialized) {
			InitStartValues();
		}
	}

	private void Start(){
		switch (actionOnAwake){
		case ActionOnAwake.Play:
			this.Play();
			break;
		case ActionOnAwake.Rewind:
			this.Rewind();
			break;
		}
	}

	public void InitStartValues(){
		IsPlaying = false;
		
		// Both world and local positions are kept because compensateLocalPosition chooses which
		// one serves as the reference for screen edge placement.
		startLocalPosition = transform.localPosition;
		startPosition = transform.position;
		startLocalScale = transform.localScale;

		// Stored as Euler angles, the same form DetermineRotation hands to the rotation container.
		startLocalRotation = transform.localRotation.eulerAngles;
		// Removing null sprites first keeps startColor index-aligned with sprites; the sprite Init
		// methods build one container per remaining sprite.
		CleanUpNullElements(ref sprites);
		startColor = new Color[sprites.Length];
		for (int i = 0; i < sprites.Length; i ++) {
			startColor[i] = sprites[i].color;
		}
		startFontColorTop = new Color[spriteFonts.Length];
		startFontColorBot = new Color[spriteFonts.Length];
		for (int i = 0; i < spriteFonts.Length; i ++) {
			startFontColorTop[i] = spriteFonts[i].topColor;
			startFontColorBot[i] = spriteFonts[i].botColor;
		}
		StartValuesInitialized = true;
	}

	public void Play(){
		Play(animationStartTime);
	}
	
	public void Play(float startTime){
		// isReversed must be set before StartAnimationCoroutine, because InitAnimations reads it
		// while building the containers.
		isReversed = false;
		runSpeed = Speed;
		StartAnimationCoroutine(startTime);
	}

	public void PlayReverse(){
		PlayReverse(0.0f);
	}

	/// <summary>
	/// Time still counts with the sign of Speed, but the containers have from and to swapped, so
	/// time 0 shows each type's to values.
	/// </summary>
	public void PlayReverse(float startTime){
		isReversed = true;
		runSpeed = Speed;
		StartAnimationCoroutine(startTime);
	}

	/// <summary>
	/// Jumps to time zero without starting the coroutine and without stopping one that is already
	/// running.
	/// </summary>
	public void Rewind(){
		isReversed = false;
		SetStartPosition();
	}

	public void RewindReversed(){
		isReversed = true;
		SetStartPosition();
	}

	/// <summary>
	/// Raises AnimationStopped even when nothing was playing; AnimationFinished is not raised on
	/// this path.
	/// </summary>
	public void Stop() {
		StopAllCoroutines();
		IsPlaying = false;
		IsPaused = false;
		OnAnimationStopped();
	}

	/// <summary>
	/// At animationTime, forward containers show the to values; the reversed variant below ends on
	/// the from values.
	/// </summary>
	public void SetLastFrame(){
		isReversed = false;
		SetEndPosition();
	}

	public void SetLastFrameReversed(){
		isReversed = true;
		SetEndPosition();
	}

	/// <summary>
	/// The coroutine is halted but IsPlaying stays true, and CurrentTime keeps the last frame's
	/// value for UnPause to resume from.
	/// </summary>
	public void Pause() {
		if (!IsPaused) {
			StopAllCoroutines();
			IsPaused = true;
		}
	}
	
	public void UnPause() {
		if (IsPaused) {
			// For example, with animationTime 0.5, runSpeed -1 and CurrentTime 0.3, the offset is
			// (0.3 - 0.5) / -1 = 0.2, and the countdown formula gives 0.5 + 0.2 * -1 = 0.3 again
			// on the first frame.
			IsPaused = false;
			// Resuming restarts the coroutine at CurrentTime, in the direction of the paused pass,
			// so startDelay is waited again. A countdown pass takes the elapsed time that gives
			// CurrentTime as its start offset.
			StartAnimationCoroutine(runSpeed < 0 ? (CurrentTime - animationTime) / runSpeed : CurrentTime);
		}
	}
	
	/// <summary>
	/// The container list is rebuilt from the current data and isReversed on every start; a
	/// coroutine that is already running reads this same rebuilt list.
	/// </summary>
	private void StartAnimationCoroutine(float startTime){
		IsPlaying = true;
		InitAnimations();
		StartCoroutine(AnimationPlayer(startTime));
	}

	
	/// <summary>
	/// Used by Rewind and by the Loop wrap; CurrentTime is reset after the containers are moved so
	/// that it matches what is shown.
	/// </summary>
	private void SetStartPosition(){
		InitAnimations();
		SetAnimationTime(0.0f);
		CurrentTime = 0.0f;
	}
	
	private void SetEndPosition(){
		InitAnimations();
		SetAnimationTime(animationTime);
		CurrentTime = animationTime;
	}

	/// <summary>
	/// Nulls are counted first so the compacted array can be sized exactly. Three slots with one
	/// null give a two-slot array that keeps the original order. With no nulls, the reference is
	/// left unchanged.
	/// </summary>
	private void CleanUpNullElements<T>(ref T[] array) where T : class{
		int numNulls = 0;
		for (int i = 0; i < array.Length; i ++){
			if (array[i] == null){
				numNulls ++;
			}
		}
		if (numNulls > 0){
			T[] temp = new T[array.Length - numNulls];
			int j = 0;
			for (int i = 0; i < array.Length; i ++){
				if (array[i] != null) {
					temp[j] = array[i];
					j ++;
				}
			}
			array = temp;
		}
	}
	
	/// <summary>
	/// Coroutine that drives one play run; it takes the speed Play snapshotted from Speed, so
	/// changing Speed mid-run has no effect until the next Play.
	/// </summary>
	private IEnumerator<object> AnimationPlayer(float startTime){
		// PingPong flips both this local copy and runSpeed, so a later UnPause resumes in the same
		// direction.
		float speed = runSpeed;
		
		// save current game time
		float currentGameTime = GameTime;
		
		// initial positions
		SetAnimationTime(startTime);
		// wait delay time
		if (startDelay > 0.0f){
			// Always yields at least one frame, then compares the elapsed clock time against
			// startDelay.
			do {
				yield return null;
			} while (GameTime - currentGameTime < startDelay);
			// Adding exactly startDelay, rather than reading the clock at loop exit, keeps the
			// overshoot in the elapsed time: a 0.3 s delay left at 0.32 s gives 0.02 s on the
			// first animated frame.
			currentGameTime += startDelay;
		}
		
		bool animationFinished = false;

		// until animation is finished
		while (!animationFinished){
			// deterime current animation time depending on play direction speed
			if (speed > 0) {
				// Forward passes use only the sign of speed, so elapsed time maps one to one:
				// startTime 0.1 plus 0.2 s elapsed gives 0.3. A speed of exactly 0 leaves
				// CurrentTime unchanged.
				CurrentTime = startTime + GameTime - currentGameTime;
			}else if (speed < 0){
				// Countdown from animationTime, scaled by speed: with animationTime 0.5, speed -1,
				// startTime 0 and 0.2 s elapsed, CurrentTime is 0.3.
				CurrentTime = animationTime + (startTime + GameTime - currentGameTime) * speed;
			}

			// set values for animation time
			animationFinished = SetAnimationTime(CurrentTime);
			// The finished check follows this yield, so the last computed frame stays on screen
			// for one frame before any wrap.
			yield return null;
			
			if (animationFinished){
				// Only the first pass honours the requested start offset; wrapped passes count
				// from zero elapsed time.
				startTime = 0.0f;
				
				// wrap animation depending on wrap mode
				switch (wrapMode){
				case AnimationWrapMode.Loop:
					currentGameTime = GameTime;
					// SetStartPosition rebuilds the containers and sets them to time zero; it keeps
					// the current isReversed flag, so a reversed run that loops stays reversed.
					SetStartPosition();
					animationFinished = false;
					break;
				case AnimationWrapMode.PingPong:
					currentGameTime = GameTime;
					// A forward pass that ended at animationTime restarts the countdown formula at
					// animationTime, and a finished countdown restarts forward at 0, so the
					// back-and-forth has no jump.
					speed = runSpeed = -speed;
					animationFinished = false;
					break;
				}
			}
		}
		CurrentTime = GameTime - currentGameTime;
		// Reached only when wrapMode is neither Loop nor PingPong.
		IsPlaying = false;
		OnAnimationFinished();
	}
	
	//| Set animation to specific time by calling all active animation containers	|
	public bool SetAnimationTime(float targetTime){
		// Stays true only while every container's MoveTo returns false; with no containers the
		// result is true at once, which ends AnimationPlayer's loop after one frame.
		bool animationFinished = true;
		for (int i = 0; i < animations.Count; i++){
			// MoveTo is evaluated before the &&, so every container is moved each frame even once
			// the result is decided.
			bool currentAnimationFinished = animations[i].MoveTo(targetTime);
			animationFinished = animationFinished && !currentAnimationFinished;
		}
		return animationFinished;
	}
	
	//| Initialize all active animation conatiners depending on data composition	|
	private void InitAnimations(){
		// Clearing drops containers built for an earlier direction or earlier data. Types are then
		// added in a fixed order (rotation, scale, move, then the sprite and font types), and
		// SetAnimationTime applies them in that order.
		if (animations.Count != 0) {
			animations.Clear();
		}
			
		AnimationContainers.AnimationContainer rotationAnimation = InitRotation();
		if (rotationAnimation != null){
			animations.Add(rotationAnimation);
		}
		AnimationContainers.AnimationContainer scalingAnimation = InitScaling();
		if (scalingAnimation != null){
			animations.Add(scalingAnimation);
		}
		AnimationContainers.AnimationContainer moveAnimation = InitMovement();
		if (moveAnimation != null) {
			animations.Add(InitMovement());
		}
		
		AnimationContainers.AnimationContainer[] colorAnimations = InitColor();
		if (colorAnimations != null){
			animations.AddRange(colorAnimations);
		}

		AnimationContainers.AnimationContainer[] alphaAnimations = InitAlpha();
		if (alphaAnimations != null){
			animations.AddRange(alphaAnimations);
		}

		AnimationContainers.AnimationContainer[] fontColorAnimations = InitFontColor();
		if (fontColorAnimations != null){
			Debug.Log(name+":ADDING FONT COLORS "+fontColorAnimations.Length);
			animations.AddRange(fontColorAnimations);
		}

		AnimationContainers.AnimationContainer[] fontAlphaAnimations = InitFontAlpha();
		if (fontAlphaAnimations != null){
			animations.AddRange(fontAlphaAnimations);
		}
	}

	//| initialize movement animation container	|
	private AnimationContainers.AnimationContainer InitMovement(){
		// Each Init method returns null when its type is absent or not marked isUsed, so that type
		// is left out of the list.
		AnimationData movementData = GetDataOfType(AnimationData.AnimationType.Move);
		if (movementData != null) {
			Vector3	to;
			Vector3 from;
			// if movement is relative, determine remote position before local position.
			if (movementData.positionFromType == AnimationData.PositionType.RelativeVector){
	       		to = InitPositionTo(movementData, Vector3.zero);
				from = InitPositionFrom(movementData, to);
			}else{
				from = InitPositionFrom(movementData, Vector3.zero);
				to = InitPositionTo(movementData, from);
			}
			
			if (isReversed) {
				return new AnimationContainers.MoveAnimation(transform, to, from, animationTime, movementData.ease);
			} else {
				return new AnimationContainers.MoveAnimation(transform, from, to, animationTime, movementData.ease);
			}
		}
		return null;
	}

	private Vector3 InitPositionFrom(AnimationData movementData, Vector3 positionTo){
		// Passes the captured world position as the reference when compensating and the captured
		// local position otherwise.
		return DeterminePosition(movementData.positionFromType, movementData.positionFromEdge, boundsObject, movementData.compensateLocalPosition ? startPosition : startLocalPosition, movementData.positionFrom, positionTo, movementData.edgeMarginFrom, transform, movementData.compensateLocalPosition);
	}
	
	private Vector3 InitPositionTo(AnimationData movementData, Vector3 positionFrom){
		Vector3 referencePosition = movementData.compensateLocalPosition ? startPosition : startLocalPosition;
		// When both ends are screen edge types, the target edge is measured from the computed
		// start instead of the captured position. With compensation, that start, already in
		// parent-local space, is turned back into world space first.
		if (movementData.positionFromType == AnimationData.PositionType.ScreenEdgeInside ||
				movementData.positionFromType == AnimationData.PositionType.ScreenEdgeOutside){
			if (movementData.positionToType == AnimationData.PositionType.ScreenEdgeInside ||
					movementData.positionToType == AnimationData.PositionType.ScreenEdgeOutside){
				if (movementData.compensateLocalPosition) {
					referencePosition = transform.parent.TransformPoint(positionFrom);
				} else {
					referencePosition = positionFrom;
				}
			}
		}
		return DeterminePosition(movementData.positionToType, movementData.positionToEdge, boundsObject, referencePosition, movementData.positionTo, positionFrom, movementData.edgeMarginTo, transform, movementData.compensateLocalPosition);
	}
	
	//| initialize scaling animation container	|
	private AnimationContainers.AnimationContainer InitScaling(){
		AnimationData scalingData = GetDataOfType(AnimationData.AnimationType.Scale);
		if (scalingData != null) {
			Vector3 from;
			Vector3 to;
			// A relative start scale needs the target first: to LocalScale (2,2,2) and from
			// RelativeScale (0.5,0.5,0.5) give from (1,1,1). Otherwise a relative target is
			// multiplied onto the start.
			if (scalingData.scaleFromType == AnimationData.ScaleType.RelativeScale){
				to = DetermineScale(scalingData.scaleToType, scalingData.scaleTo, Vector3.one);
				from = DetermineScale(scalingData.scaleFromType, scalingData.scaleFrom, to);
			}else{
				from = DetermineScale(scalingData.scaleFromType, scalingData.scaleFrom, Vector3.one);
				to = DetermineScale(scalingData.scaleToType, scalingData.scaleTo, from);
			}
			
			if (isReversed) {
				return new AnimationContainers.ScaleAnimation(transform, to, from, animationTime, scalingData.ease);
			} else {
				return new AnimationContainers.ScaleAnimation(transform, from, to, animationTime, scalingData.ease);
			}
		}
		return null;
	}

	//| initialize rotation animation container	|
	private AnimationContainers.AnimationContainer InitRotation(){
		AnimationData rotationData = GetDataOfType(AnimationData.AnimationType.Rotate);
		if (rotationData != null) {
			// Rotation has no relative mode, so both ends are resolved independently as Euler
			// angles.
			Vector3 from = DetermineRotation(rotationData.rotationFromType, rotationData.rotationFrom);
			Vector3 to = DetermineRotation(rotationData.rotationToType, rotationData.rotationTo);
			
			if (isReversed) {
				return new AnimationContainers.RotationAnimation(transform, to, from, animationTime, rotationData.ease);
			} else {
				return new AnimationContainers.RotationAnimation(transform, from, to, animationTime, rotationData.ease);
			}
		}
		return null;
	}
	
	//| initialize exSprite color fading animation container	|
	private AnimationContainers.AnimationContainer[] InitColor(){
		AnimationData colorData = GetDataOfType(AnimationData.AnimationType.exSpriteColor);
		if (colorData != null) {
			Color[] from	= DetermineColors(colorData.colorFromType, colorData.colorFrom);
			Color[] to 		= DetermineColors(colorData.colorToType, colorData.colorTo);
			// One container per sprite, indexing from and to arrays that DetermineColors sizes to
			// sprites.Length.
			AnimationContainers.AnimationContainer[] store = new AnimationContainers.AnimationContainer[sprites.Length];
			for (int i = 0; i < store.Length; i ++) {
				if (isReversed) {
					store[i] = new AnimationContainers.exSpriteColorAnimation(sprites[i], to[i], from[i], animationTime, colorData.ease);
				} else {
					store[i] = new AnimationContainers.exSpriteColorAnimation(sprites[i], from[i], to[i], animationTime, colorData.ease);
				}
			}
			return store;
		}
		return null;
	}
	
	//| initialize exSprite alpha fading animation container	|
	private AnimationContainers.AnimationContainer[] InitAlpha(){
		AnimationData alphaData = GetDataOfType(AnimationData.AnimationType.exSpriteAlpha);
		if (alphaData != null) {
			// Alpha fading reuses the sprite color container, with full colors whose RGB stays at
			// the captured start color.
			Color[] from	= DetermineAlpha(alphaData.alphaFromType, alphaData.alphaFrom);
			Color[] to 		= DetermineAlpha(alphaData.alphaToType, alphaData.alphaTo);
			AnimationContainers.AnimationContainer[] store = new AnimationContainers.AnimationContainer[sprites.Length];
			for (int i = 0; i < store.Length; i ++) {
				if (isReversed) {
					store[i] = new AnimationContainers.exSpriteColorAnimation(sprites[i], to[i], from[i], animationTime, alphaData.ease);
				} else {
					store[i] = new AnimationContainers.exSpriteColorAnimation(sprites[i], from[i], to[i], animationTime, alphaData.ease);
				}
			}
			return store;
		}
		return null;
	}
	
	private AnimationContainers.AnimationContainer[] InitFontColor(){
		AnimationData fontColorData = GetDataOfType(AnimationData.AnimationType.exSpriteFontColor);
		if (fontColorData != null){
			Color[]	fromTop = null;
			Color[]	fromBot = null;
			Color[] toTop = null;
			Color[] toBot = null;
			DetermineFontColors(fontColorData.colorFromType, fontColorData.fontColorFromTop, fontColorData.fontColorFromBot, out fromTop, out fromBot);
			DetermineFontColors(fontColorData.colorToType, fontColorData.fontColorToTop, fontColorData.fontColorToBot, out toTop, out toBot);
			// One container per font, each fading its top and bottom colors as a pair; reversal
			// swaps the from and to pairs, not top and bottom.
			AnimationContainers.AnimationContainer[] store = new AnimationContainers.AnimationContainer[spriteFonts.Length];
			for (int i = 0; i < store.Length; i ++) {
				Debug.Log(i+":"+fontColorData+":"+spriteFonts+":"+fromTop+":"+fromBot+":"+toTop+":"+toBot);
				if (isReversed) {
					store[i] = new AnimationContainers.exFontColorAnimation(spriteFonts[i], toTop[i], toBot[i], fromTop[i], fromBot[i], animationTime, fontColorData.ease);
				} else {
					store[i] = new AnimationContainers.exFontColorAnimation(spriteFonts[i], fromTop[i], fromBot[i], toTop[i], toBot[i], animationTime, fontColorData.ease);
				}
			}
			return store;
		}
		return null;
	}
	
	//| ALPHA ANIAMTION |
	private AnimationContainers.AnimationContainer[] InitFontAlpha(){
		AnimationData fontAlphaData = GetDataOfType(AnimationData.AnimationType.exSpriteFontAlpha);
		if (fontAlphaData != null) {
			Color[]	fromTop = null;
			Color[]	fromBot = null;
			Color[] toTop = null;
			Color[] toBot = null;
			DetermineFontAlpha(fontAlphaData.alphaFromType, fontAlphaData.fontAlphaFromTop, fontAlphaData.fontAlphaFromBot, out fromTop, out fromBot);
			DetermineFontAlpha(fontAlphaData.alphaToType, fontAlphaData.fontAlphaToTop, fontAlphaData.fontAlphaToBot, out toTop, out toBot);
			AnimationContainers.AnimationContainer[] store = new AnimationContainers.AnimationContainer[spriteFonts.Length];
			for (int i = 0; i < store.Length; i ++) {
				if (isReversed) {
					store[i] = new AnimationContainers.exFontColorAnimation(spriteFonts[i], toTop[i], toBot[i], fromTop[i], fromBot[i], animationTime, fontAlphaData.ease);
				} else {
					store[i] = new AnimationContainers.exFontColorAnimation(spriteFonts[i], fromTop[i], fromBot[i], toTop[i], toBot[i], animationTime, fontAlphaData.ease);
				}
			}
			return store;
		}
		return null;
	}
	
	//| scale value determination |
	private Vector3 DetermineScale(AnimationData.ScaleType scaleType, Vector3 scaleValue, Vector3 relativeBase){
		// An enum value not matched below leaves Vector3.one.
		Vector3 scale = Vector3.one;
		switch (scaleType){
		case AnimationData.ScaleType.CurrentScale:		scale = startLocalScale;break;
		case AnimationData.ScaleType.LocalScale:		scale = scaleValue; break;
		// Component-wise product: base (2,2,2) times value (0.5,1,1) gives (1,2,2).
		case AnimationData.ScaleType.RelativeScale:		scale = Vector3.Scale (relativeBase, scaleValue); break;
		}
		return scale;
	}
	
	//| rotation value determination |
	private Vector3 DetermineRotation(AnimationData.RotationType rotationType, Vector3 rotationValue){
		Vector3 rotation = Vector3.zero;
		switch (rotationType){
		case AnimationData.RotationType.CurrentRotation:		rotation = startLocalRotation;break;
		case AnimationData.RotationType.LocalRotation:		rotation = rotationValue; break;
		}
		return rotation;
	}
	
	//| color value determination |
	private Color[] DetermineColors(AnimationData.ColorType colorType, Color colorValue){
		Color[] result = new Color[sprites.Length];
		switch (colorType){
		// CurrentColor gives each sprite its own captured color; Color gives every sprite the same
		// value.
		case AnimationData.ColorType.CurrentColor:		for (int i = 0; i < result.Length; i ++) result[i] = startColor[i];break;
		case AnimationData.ColorType.Color:				for (int i = 0; i < result.Length; i ++) result[i] = colorValue;break;
		}
		return result;
	}
	
	//| alpha value determination |
	private Color[] DetermineAlpha(AnimationData.AlphaType alphaType, float alphaValue){
		Color[] result = new Color[sprites.Length];
		switch (alphaType){
		case AnimationData.AlphaType.CurrentAlpha:		for (int i = 0; i < result.Length; i ++) result[i] = startColor[i];break;
		// Keeps the captured RGB and replaces only alpha: start (1,0.5,0,1) with alpha 0.25
		// becomes (1,0.5,0,0.25), however the sprite has changed since the snapshot.
		case AnimationData.AlphaType.Alpha:				for (int i = 0; i < result.Length; i ++) {result[i] = startColor[i]; result[i].a = alphaValue;}break;
		}
		return result;
	}
	
	//| FONT COLOR |
	private void DetermineFontColors(AnimationData.ColorType colorType, Color colorValueTop, Color colorValueBot, out Color[] colorsTop, out Color[] colorsBot){
		colorsTop = new Color[spriteFonts.Length];
		colorsBot = new Color[spriteFonts.Length];
		switch (colorType){
		// Top and bottom colors per font come from the snapshot taken in InitStartValues.
		case AnimationData.ColorType.CurrentColor:		for (int i = 0; i < colorsTop.Length; i ++) {colorsTop[i] = startFontColorTop[i]; colorsBot[i] = startFontColorBot[i];}		break;
		case AnimationData.ColorType.Color:				for (int i = 0; i < colorsTop.Length; i ++) {colorsTop[i] = colorValueTop; colorsBot[i] = colorValueBot;}												break;
		}
	}
	
	//| FONT ALPHA |
	private void DetermineFontAlpha(AnimationData.AlphaType alphaType, float alphaValueTop, float alphaValueBot, out Color[] colorsTop, out Color[] colorsBot){
		colorsTop = new Color[spriteFonts.Length];
		colorsBot = new Color[spriteFonts.Length];
		switch (alphaType){
		case AnimationData.AlphaType.CurrentAlpha:		for (int i = 0; i < colorsTop.Length; i ++) {colorsTop[i] = startFontColorTop[i]; colorsBot[i] = startFontColorBot[i];}break;
		case AnimationData.AlphaType.Alpha:				
			for (int i = 0; i < colorsTop.Length; i ++) {
				colorsTop[i] = startFontColorTop[i]; 
				colorsBot[i] = startFontColorBot[i];
				// As in DetermineAlpha, top and bottom each keep their captured RGB and get their
				// own alpha value.
				colorsTop[i].a = alphaValueTop;
				colorsBot[i].a = alphaValueBot;
			}
			break;
		}
	}
	
	//| position determination |
	private Vector3 DeterminePosition(AnimationData.PositionType positionType, ScreenEdgePosition screenEdge, BoundsObject boundsObject, Vector3 startPosition, 
			Vector3 positionValue, Vector3 relativeBase, Vector2 screenEdgeMargin, Transform transform, bool compensateLocalPosition){
		// The startPosition, boundsObject and transform parameters hide the fields of the same
		// names; the callers pass the component's own transform and bounds object.
		Vector3 position = Vector3.zero;
		switch (positionType){
		// Reads the startLocalPosition field directly, so this case ignores the reference argument
		// and compensateLocalPosition.
		case AnimationData.PositionType.CurrentPosition:	position = startLocalPosition;break;
		case AnimationData.PositionType.LocalPosition:		
			// Without a parent, the compensated branch is skipped and the value is used as given.
			if (compensateLocalPosition && transform.parent != null) {	
				position = PlacementManager.Instance.TransformPoint(positionValue);		//simulate transform.TransformPoint(positionValue) for gui guiding camera
				position = transform.parent.InverseTransformPoint(position);
			} else {
				position = positionValue;
			}
			break;
		case AnimationData.PositionType.ScreenEdgeInside:	
			// The last argument selects the inside edge here and the outside edge in the next
			// case; the result is converted to parent-local space only when compensating.
			position = PlacementManager.Instance.GetScreenEdgePosition(screenEdge, transform, startPosition, boundsObject.Bounds, screenEdgeMargin, !compensateLocalPosition, true);
			if (compensateLocalPosition && transform.parent != null) {
				position = transform.parent.InverseTransformPoint(position);
			}
			break;
		case AnimationData.PositionType.ScreenEdgeOutside:	
			position = PlacementManager.Instance.GetScreenEdgePosition(screenEdge, transform, startPosition, boundsObject.Bounds, screenEdgeMargin, !compensateLocalPosition, false);
			if (compensateLocalPosition && transform.parent != null) {
				position = transform.parent.InverseTransformPoint(position);
			}
			break;
		// A plain offset from the other end: base (10,0,0) plus value (0,-5,0) gives (10,-5,0).
		case AnimationData.PositionType.RelativeVector:		position = relativeBase + positionValue; break;
		}
		return position;
	}

	public AnimationData GetDataOfType(AnimationData.AnimationType animationType){
		if (IsTypeDefined(animationType)) {
			// animationData is indexed by the enum value, so entries must sit in AnimationType
			// order, from Move at 0 to exSpriteFontAlpha at 6.
			return animationData[(int)animationType];
		} else {
			return null;
		}
	}

	public bool IsTypeDefined(AnimationData.AnimationType animationType){
		// An array shorter than the type's index, or an entry with isUsed false, counts as
		// undefined; Rotate, for instance, needs at least three entries.
		return (animationData.Length > (int)animationType && animationData[(int)animationType].isUsed);
	}

	//| EVENTS |
	
	//| Animation finished event handler	|
	public event Action<GameObjectAnimation> AnimationFinished;
	private void OnAnimationFinished(){
		// Handlers receive this component; nothing happens when none are attached.
		if (AnimationFinished != null){
			AnimationFinished(this);
		}
	}

	//| Animation repeat finished event handler	|
	public event Action<GameObjectAnimation> AnimationCycleFinished;
	private void OnAnimationCycleFinished(){
		if (AnimationCycleFinished != null){
			AnimationCycleFinished(this);
		}
	}
	
	//| Animation stopped event handler	|
	public event Action<GameObjectAnimation> AnimationStopped;
	/// <summary>
	/// In this class, only Stop raises this event.
	/// </summary>
	private void OnAnimationStopped(){
		if (AnimationStopped != null){
			AnimationStopped(this);
		}
	}
}
