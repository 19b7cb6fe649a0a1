/*
 * A component that carries a float Value under a name, falls back to its GameObject's name when
 * that is empty, and registers with PlayerInput on Awake and on each enable.
 */
using InputManagement;
using UnityEngine;

public class InputControll : MonoBehaviour
{
    public string name;

	public float Value { get; set; }

	protected virtual void Awake()
	{
		if (string.IsNullOrEmpty(this.name))
		{
			this.name = gameObject.name;
		}

		PlayerInput.Instance.RegisterControll(this);
	}

	protected virtual void OnEnable()
	{
		PlayerInput.Instance.RegisterControll(this);
	}
}
