/*
 * Sets its GameObject active once at Start: to showWithInternetReady when IsUE and
 * IsPluginManagerReady are both true, otherwise to its opposite.
 */
using PluginAgents;
using UnityEngine;

public class ShowWithInternetReady : MonoBehaviour
{
	public bool showWithInternetReady;

	private void Start()
	{
		SetObjectActive();
	}

	private void SetObjectActive()
	{
		if (ConsentManager.Instance.IsUE())
		{
			if (PluginManager.IsPluginManagerReady)
			{
				base.gameObject.SetActive(showWithInternetReady);
			}
			else
			{
				base.gameObject.SetActive(!showWithInternetReady);
			}
		}
		else
		{
			base.gameObject.SetActive(!showWithInternetReady);
		}
	}
}
