namespace PluginAgents.ValvitixAsyncMultiplayer
{
	/// <summary>
	/// Asynchronous multiplayer over the game server. No menu of this build starts an async
	/// multiplayer game, so start-up has nothing to set up for it.
	/// </summary>
	public static class ValvitixAsyncMultiplayerManager
	{
		public static void Init()
		{
		}
	}
}
