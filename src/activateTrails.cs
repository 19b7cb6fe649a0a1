/*
 * Each frame, collects all child ParticleEmitters, including inactive ones, and enables them when
 * FlyScript.wingTrails is true or disables them otherwise.
 */
using UnityEngine;

public class activateTrails : MonoBehaviour 
{
	public Component[] emitters;

	void Update () 
	{ 
		
		emitters = GetComponentsInChildren<ParticleEmitter>(true);
		
		if(FlyScript.wingTrails)
		{
			foreach (ParticleEmitter emitter in emitters) 
			{
			emitter.enabled = true;
			}
		}
		else
		{
			foreach (ParticleEmitter emitter in emitters) 
			{
				emitter.enabled = false;
			}
		}
		


	}
}
