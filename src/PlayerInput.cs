using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The player's input values, read by name from the registered InputControlls. A control may
/// register before its name is set, so names are read only when a value is asked for.
/// </summary>
public class PlayerInput : MonoBehaviour
{
	public enum InputActions
	{
		GearUp,
		GearDown
	}

	private static PlayerInput instance;

	private List<InputControll> controlls = new List<InputControll>();

	public static PlayerInput Instance
	{
		get
		{
			if (instance == null)
			{
				instance = FindObjectOfType(typeof(PlayerInput)) as PlayerInput;
			}
			return instance;
		}
	}

	public event Action<InputActions, object[]> ActionInputRegistered;

	/// <summary>
	/// Set when left and right are swapped for the player.
	/// </summary>
	public bool ReverseSteering { get; set; }

	public float Throttle { get { return GetValue("Throttle"); } }
	public float Brakes { get { return GetValue("Brakes"); } }
	public float Steer { get { return GetValue("Steer"); } }
	public float HandBrake { get { return GetValue("HandBrake"); } }
	public float CyclicUpDown { get { return GetValue("CyclicUpDown"); } }
	public float CyclicLeftRight { get { return GetValue("CyclicLeftRight"); } }
	public float TailRotor { get { return GetValue("TailRotor"); } }
	public bool Engine { get { return GetValue("Engine") > 0f; } }

	/// <summary>
	/// A control registered again is kept once.
	/// </summary>
	public void RegisterControll(InputControll controll)
	{
		if (!controlls.Contains(controll))
		{
			controlls.Add(controll);
		}
	}

	/// <summary>
	/// A discrete action (a gear change) for whoever listens to ActionInputRegistered.
	/// </summary>
	public void RegisterActionInput(InputActions action, params object[] param)
	{
		if (ActionInputRegistered != null)
		{
			ActionInputRegistered(action, param);
		}
	}

	/// <summary>
	/// The value of the first live, active and enabled control of that name; 0 without one.
	/// </summary>
	private float GetValue(string controllName)
	{
		for (int i = 0; i < controlls.Count; i++)
		{
			if (controlls[i] != null && controlls[i].isActiveAndEnabled && controlls[i].name == controllName)
			{
				return controlls[i].Value;
			}
		}
		return 0f;
	}
}
