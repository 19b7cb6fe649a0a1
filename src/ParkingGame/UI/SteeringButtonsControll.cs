using System;
using UnityEngine;

namespace ParkingGame.UI
{
	/// <summary>
	/// The two buttons that choose the steering type, 1 for the buttons and 2 for tilting; the
	/// choice is stored in SteeringOptionsManager and announced by SteeringTypeChanged.
	/// </summary>
	public class SteeringButtonsControll : MonoBehaviour
	{
		private static SteeringButtonsControll instance;

		public static SteeringButtonsControll Instance
		{
			get
			{
				if (instance == null)
				{
					instance = FindObjectOfType(typeof(SteeringButtonsControll)) as SteeringButtonsControll;
				}
				return instance;
			}
		}

		public Button buttonsSteeringButton;
		public Button tiltSteeringButton;

		public event Action<int> SteeringTypeChanged;

		void Start()
		{
			buttonsSteeringButton.ButtonUp += HandleButtonsSteeringButtonUp;
			tiltSteeringButton.ButtonUp += HandleTiltSteeringButtonUp;
		}

		void OnDestroy()
		{
			buttonsSteeringButton.ButtonUp -= HandleButtonsSteeringButtonUp;
			tiltSteeringButton.ButtonUp -= HandleTiltSteeringButtonUp;
		}

		void HandleButtonsSteeringButtonUp(Button button)
		{
			SetSteeringType(1);
		}

		void HandleTiltSteeringButtonUp(Button button)
		{
			SetSteeringType(2);
		}

		void SetSteeringType(int steeringType)
		{
			SteeringOptionsManager.Instance.CurrentType = steeringType;
			if (SteeringTypeChanged != null)
			{
				SteeringTypeChanged(steeringType);
			}
		}
	}
}
