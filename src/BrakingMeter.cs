using UnityEngine;

/// <summary>
/// Scales the braking bar width from currentValue, the player's brake input, each frame while a
/// vehicle exists.
/// </summary>
public class BrakingMeter : MonoBehaviour {

	public exSprite brakingBar;

	public float		currentValue;
	private	float		_smoothValue;
	public bool smooth = true;
	public float smoothTime = 0.15f;

	// Update is called once per frame
	void Update () {
		if(ParkingGame.Gameplay.GameManager.Instance.Vehicle == null)
			return;

		currentValue = PlayerInput.Instance.Brakes;
		if (brakingBar != null)
			UpdateBar();
	}

	private void UpdateBar()
	{
		// currentValue is used as a 0..1 fraction of the full bar; e.g. 0.5 gives a width of 251.
		brakingBar.width = currentValue * 502.0f;
	}

	
}
