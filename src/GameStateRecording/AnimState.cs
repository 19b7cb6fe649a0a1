/*
 * Records an animation flag with a time and gives it value equality, with matching hash codes,
 * over both fields.
 */
namespace GameStateRecording
{
	[System.Serializable]
	public struct AnimState
	{
		public bool animStat;
		public float time;

		public static bool operator ==( AnimState a,AnimState b)
		{
			// Time is compared exactly, so values differing by any float amount are unequal.
			return a.animStat == b.animStat && a.time == b.time;
		}

		public static bool operator !=(AnimState a , AnimState b)
		{
			return !(a==b);
		}

		public override bool Equals(object o)
		{
			return o is AnimState && this == (AnimState)o;
		}

		public override int GetHashCode()
		{
			int hash = 17;
			hash = hash * 23 + animStat.GetHashCode();
			hash = hash * 23 + time.GetHashCode();
			return hash;
		}
	}
}
