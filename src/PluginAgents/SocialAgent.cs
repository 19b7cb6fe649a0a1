using System;

namespace PluginAgents
{
	/// <summary>
	/// The social rewards for liking or following the game. No social network is reachable from
	/// this build, so neither reward is offered.
	/// </summary>
	public static class SocialAgent
	{
		public static event Action OpeningSharePanel;

		public static event Action OpeningRateThisApp;

		public static bool IsFacebookBribeEnabled()
		{
			return false;
		}

		public static bool IsFacebookLiked()
		{
			return false;
		}

		public static bool IsTwitterBribeEnabled()
		{
			return false;
		}

		public static bool IsTwitterFollowed()
		{
			return false;
		}
	}
}
