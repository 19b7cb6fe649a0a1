/*
 * Scene-wide siren that Play and Stop switch on and off together: a light object, an audio source,
 * and a material whose colour alternates between red and blue at raised _Intensity. The colour
 * cycle runs as a coroutine started by name, so Stop can halt it by name and start one that
 * returns the material to its idle look.
 */
using UnityEngine;
using System.Collections;

public class Siren : MonoBehaviour {

	#region singleton
	/// <summary>
	/// Lazily finds the first Siren in the scene and caches it; it returns null while none exists.
	/// </summary>
	public static Siren Instance {
		get {
			if (instance == null) {
				
				instance = FindObjectOfType(typeof(Siren)) as Siren;
			}
			
			return instance;
		}
	}
	private static Siren instance;
	#endregion
	
	public GameObject light;
	public AudioSource audio;
	public Material signalLightMat;
	
	
	private bool isPlayingLight = true;
	private float progress;
	
	
	private float durationTotal			= 0.5f;
	private float durationColorChange	= .15f;
	private Color[] colors				= new Color[]{
		Color.red, new Color(0.1f, 0.2f, 1.0f)
	};
	
	
	/// <summary>
	/// Starts from the idle look: first colour, zero intensity.
	/// </summary>
	void Awake () {
		if (signalLightMat) {
			signalLightMat.color = colors[0];
			signalLightMat.SetFloat("_Intensity", 0);	
		}
	}
	
	
	
	public void Play () {
		if (signalLightMat) {
			StopCoroutine("StopLightMat");
			StartCoroutine("PlayLightMat");
		}
		if (light) {
			light.SetActive(true);
		}
		if (audio) {
			audio.Play();
		}
	}
	
	
	IEnumerator PlayLightMat() {
		signalLightMat.SetFloat("_Intensity", 0.4f);
		
		int indexColTo		= 1;			// changeToColor
		// Progress starts at half the blend time, so the first frame shows an even mix of red and
		// blue.
		progress			= durationColorChange / 2;
		int indexColFrom	= 0;			// changeFromColor
		
		while (isPlayingLight) {
			signalLightMat.color = Color.Lerp(colors[indexColFrom], colors[indexColTo], progress / durationColorChange);
			progress	+= Time.deltaTime;
			
			// After a 0.15 s blend the colour holds until 0.5 s have passed. Then both indices
			// step by one modulo two, swapping source and target, and the overshoot carries into
			// the next cycle.
			if (progress / durationColorChange >= 1) {
				while (progress < durationTotal) {
					progress	+= Time.deltaTime;
					yield return 0;
				}
				indexColTo		= (indexColTo + 1) % colors.Length;
				indexColFrom	= (indexColFrom + 1) % colors.Length;
				progress		-= durationTotal;
			}
			yield return null;
		}
	}
	
	IEnumerator StopLightMat() {
		while (progress / durationTotal <= 0) {
			signalLightMat.color = Color.Lerp(signalLightMat.color, colors[colors.Length - 1], progress / durationColorChange);
			progress += Time.deltaTime;
			yield return null;
		}
		signalLightMat.SetFloat("_Intensity", 0);
		signalLightMat.color = colors[0];
	}
	
	
	public void Stop () {
		if (signalLightMat) {
			StopCoroutine("PlayLightMat");
			StartCoroutine("StopLightMat");
		}
		if (light) {
			light.SetActive(false);
		}
		if (audio) {
			audio.Stop();
		}
	}
}
