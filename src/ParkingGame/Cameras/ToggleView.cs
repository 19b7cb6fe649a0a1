using UnityEngine;

namespace ParkingGame.Cameras
{
	/// <summary>
	/// The group of camera view buttons: when one is switched on the others go off, so only the
	/// chosen view is shown pressed. ChangeCamera picks a view from code.
	/// </summary>
	public class ToggleView : MonoBehaviour
	{
		private CameraPositionCommand[] commands;

		void Start()
		{
			commands = GetComponentsInChildren<CameraPositionCommand>(true);
			foreach (CameraPositionCommand command in commands)
			{
				command.button.StateChange += HandleButtonStateChange;
			}
		}

		void OnDestroy()
		{
			if (commands != null)
			{
				foreach (CameraPositionCommand command in commands)
				{
					command.button.StateChange -= HandleButtonStateChange;
				}
			}
		}

		void HandleButtonStateChange(bool state, SwitchButton button)
		{
			if (!state)
			{
				return;
			}
			foreach (CameraPositionCommand command in commands)
			{
				if (command.button != button && command.button.State)
				{
					command.button.SetStateWithoutEvent(false);
				}
			}
		}

		public void ChangeCamera(CameraType cameraType, RelativeCameraPosition position)
		{
			CameraSettingsManager.Instance.SetCameraType(cameraType);
			if (cameraType == CameraType.Outside)
			{
				CameraSettingsManager.Instance.SetOutsideCameraPosition(position);
			}
		}
	}
}
