/// <summary>
/// Tests, sets and clears bits by unboxing T to int, so T must be int or an int-backed enum or the
/// casts throw; e.g. IsSet(5, 4) is true because 5 &amp; 4 is 4.
/// </summary>
public static class FlagsHelper
{
	public static bool IsSet<T>(T flags, T flag) where T : struct
	{
		int flagsValue = (int)(object)flags;
		int flagValue = (int)(object)flag;
		
		return (flagsValue & flagValue) != 0;
	}
	
	public static void Set<T>(ref T flags, T flag) where T : struct
	{
		int flagsValue = (int)(object)flags;
		int flagValue = (int)(object)flag;
		
		flags = (T)(object)(flagsValue | flagValue);
	}
	
	public static void Unset<T>(ref T flags, T flag) where T : struct
	{
		int flagsValue = (int)(object)flags;
		int flagValue = (int)(object)flag;
		
		flags = (T)(object)(flagsValue & (~flagValue));
	}
}
