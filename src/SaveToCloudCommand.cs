/*
 * On press, runs the base button handling, then saves the remote preferences.
 */
using IAP;
using PluginAgents;
using UnityEngine;

public class SaveToCloudCommand : ButtonCommand
{
	protected override void HandlePressed(Button button)
	{
		base.HandlePressed(button);
		RemotePrefsAgent.Save();
	}
}
