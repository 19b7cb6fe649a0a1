using System;

namespace PluginAgents
{
	/// <summary>
	/// The social rewards for liking or following the game, as the platform plugin offers them and
	/// reports the player's likes and follows; and the plugin's rating dialog opening.
	/// </summary>
	public static class SocialAgent
	{
		public static event Action OpeningSharePanel;

		public static event Action OpeningRateThisApp
		{
			add { PluginManager.RateThisAppWasOpenEvent += value; }
			remove { PluginManager.RateThisAppWasOpenEvent -= value; }
		}

		public static bool IsFacebookBribeEnabled()
		{
			return PluginManager.IsFunctionalityEnable(PMFunctionality.FacebookBribe);
		}

		public static bool IsFacebookLiked()
		{
			return PluginManager.IsFacebookLiked();
		}

		public static bool IsTwitterBribeEnabled()
		{
			return PluginManager.IsFunctionalityEnable(PMFunctionality.TwitterBribe);
		}

		public static bool IsTwitterFollowed()
		{
			return PluginManager.IsTwitterFollowed();
		}
	}
}
