using UnityEngine;

/// <summary>
/// Scene singleton found lazily by search, so Instance is null when no MineManager exists in the
/// scene.
/// </summary>
public class MineManager : MonoBehaviour
{	
	#region Singleton
	private static MineManager _instance;
	public static MineManager Instance
	{
		get
		{
			if(_instance == null)
			{
				_instance = FindObjectOfType(typeof(MineManager)) as MineManager;	
			}
			return _instance;
		}

	}

	void Awake()
	{
	}
	#endregion //Singleton
	#region Core Methods
	/// <summary>
	/// Throws the target away from the mine: the multiplier scales the push by the target's mass.
	/// </summary>
	public void Explode(Vector3 explosionPosition, Rigidbody target, float explosionForceMultiplier, 
        float explosionRadius, float upwardsModifier)
    {
        target.AddExplosionForce(explosionForceMultiplier * target.mass, explosionPosition, explosionRadius, upwardsModifier, ForceMode.Impulse);
    }
	#endregion //Core Methods
}
