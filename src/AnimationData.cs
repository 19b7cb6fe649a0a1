using UnityEngine;

/// <summary>
/// Serializable so the inspector can edit one entry per animation type in
/// GameObjectAnimation.animationData.
/// </summary>
[System.Serializable]
public class AnimationData {
	//| Types of animations stored in animation data |
	public enum AnimationType {
		Move,
		Scale,
		Rotate,
		exSpriteColor,
		exSpriteAlpha,
		exSpriteFontColor,
		exSpriteFontAlpha
	}
	
	//| Types of color animation |
	public enum ColorType {
		Color,
		CurrentColor
	}

	//| Types of alpha animation |
	public enum AlphaType {
		Alpha,
		CurrentAlpha
	}

	//| Types of position animation |
	public enum PositionType {
		LocalPosition,				// use defined local position
		CurrentPosition,			// use current local position
		ScreenEdgeInside,			// right inside screen edge
		ScreenEdgeOutside,			// right outside screen edge
		RelativeVector				// relative Vector3 to other animated value (only for from values!)
	}

	//| Types of scale animation |
	public enum ScaleType {
		LocalScale,					// use defined scale
		CurrentScale,					// use start scale
		RelativeScale				// relative Vector3 to other animated value (only for from values!)
	}
	
	//| Types of rotation animation |
	public enum RotationType {
		LocalRotation,				// use defined rotation
		CurrentRotation				// use start rotation
	}
	
	/// <summary>
	/// Lookup uses the array index, not this field, so an entry whose type differs from its slot is
	/// still read for the slot's type.
	/// </summary>
	public AnimationType animationType;
	/// <summary>
	/// An entry with this off is treated as absent even when its slot exists.
	/// </summary>
	public bool isUsed;
	//| Ease type for fading blend depending on time |
	public Ease ease = Ease.EaseOutExpo;
	
	//| Movement animation data |
	
	//| initial position (type, local/screen position, screen position side [if position type is ScreenEdgeInside or ScreenEdgeOutside]
	//| and screen edge offset (in '%' if position type is ScreenEdge___) |
	public PositionType positionFromType;
	public Vector3 positionFrom;
	public ScreenEdgePosition positionFromEdge;
	public Vector2 edgeMarginFrom;

	//| Position to fade to (type, local/screen position, screen position side [if position type is ScreenEdgeInside or ScreenEdgeOutside]
	//| and screen edge offset (in '%' if position type is ScreenEdge___) |
	public PositionType positionToType;
	public Vector3 positionTo;
	public ScreenEdgePosition positionToEdge;
	public Vector2 edgeMarginTo;
		
	/// <summary>
	/// When set, positions are resolved in world space and converted into the parent's local space;
	/// with no parent the conversion is skipped.
	/// </summary>
	public bool compensateLocalPosition;
	//| Scale animation data |
	
	//| leave initial scale (type) |
	//| scale to fade to (local or relative to original scale) |
	public ScaleType scaleFromType;
	public Vector3 scaleFrom = Vector3.one;
	public ScaleType scaleToType;
	public Vector3 scaleTo = Vector3.one;
	
	//| Rotation animation data |
	
	//| leave initial rotation (type) |
	//| rotation to fade to (local or current rotation/rotation) |
	public RotationType rotationFromType;
	public Vector3 rotationFrom;
	public RotationType rotationToType;
	public Vector3 rotationTo;
	
	//| Color animation data |
	public ColorType	colorFromType;
	//| color or actual color to fade from |
	public Color		colorFrom = Color.white;

	//| color or actual color to fad to |
	public ColorType	colorToType;
	public Color		colorTo = Color.white;

	/// <summary>
	/// The font colour animation reads colorFromType and colorToType, not these two type fields.
	/// </summary>
	public ColorType	fontColorFromType;
	public Color		fontColorFromTop = Color.white;
	public Color		fontColorFromBot = Color.white;
	public ColorType	fontColorToType;
	public Color		fontColorToTop = Color.white;
	public Color		fontColorToBot = Color.white;
	
	public AlphaType	alphaFromType;
	/// <summary>
	/// Defaults to zero, so a new alpha entry fades in from transparent unless changed.
	/// </summary>
	public float		alphaFrom;
	public AlphaType	alphaToType;
	public float		alphaTo = 1.0f;
	
	/// <summary>
	/// Likewise the font alpha animation reads alphaFromType and alphaToType, not these.
	/// </summary>
	public AlphaType	fontAlphaFromType;
	public float		fontAlphaFromTop = 0;		//fade in with zero alpha
	public float		fontAlphaFromBot = 0;		//fade in with zero alpha
	public AlphaType	fontAlphaToType;
	public float		fontAlphaToTop = 1;
	public float		fontAlphaToBot = 1;

	public Material material;
}
