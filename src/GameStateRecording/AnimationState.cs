/*
 * Object state holding one tracker of AnimState values, created on construction.
 */
namespace GameStateRecording
{
	[System.Serializable]
	public class AnimationState : IObjectState
	{
		public ValueChangeTracker<AnimState> list;

		public AnimationState()
		{
			 list = new ValueChangeTracker<AnimState>();
		}
	}
}
