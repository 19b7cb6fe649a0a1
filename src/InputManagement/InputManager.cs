/*
 * A lazily created static singleton that holds the connected devices, the active device, the input
 * mode and the current profile state. The first read of any of its static properties builds the
 * instance, loads settings, schedules custom profiles for end of frame, raises ActiveDeviceChanged
 * and wires game and menu events through InputManagerBinding. SetProfileState passes a new profile
 * state on to every connected device, and only when it differs from the stored state.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System;

namespace InputManagement
{
	public class InputManager 
	{
		#region Variables

		private static InputManager instance;
		private List<IInputDevice> connectedDevices;
		private IInputDevice activeDevice;
		private InputManagerSettings settings;
		
		private InputMode inputMode;

		private ProfileState profileState;
		#endregion

		#region Intiialize/Constructor


		private InputManager()
		{
			connectedDevices = new List<IInputDevice>();
			inputMode = InputManagement.InputMode.Everything;
		}

		/// <summary>
		/// The field is assigned before Initialize runs, so a property read during initialization
		/// gets this same instance instead of building another.
		/// </summary>
		private static InputManager Instance
		{
			get { 
				if (instance == null)
				{
					instance = new InputManager();
					instance.Initialize();
				}
				return instance;
			}
		}

		public static IInputDevice ActiveDevice
		{
			get { return Instance.activeDevice; }
		}

		public static List<IInputDevice> ConnectedDevices
		{
			get { return Instance.connectedDevices; }
		}

		public static InputMode InputMode
		{
			get { return Instance.inputMode; }
		}

		private void Initialize()
		{

			settings = InputManagerSettings.LoadSettings();
			
			AddCustomProfiles();
			SetActiveDevice();

			InputManagerBinding.Bind();

		}

		private void SetActiveDevice()
		{
			// Passes the activeDevice field as it stands, which the constructor leaves null, so
			// only handlers subscribed before the first access receive this call.
			OnActiveDeviceChanged(activeDevice);
		}


		// Custom profiles are set up after a frame delay.
		private void AddCustomProfiles()
		{
			// This class is not a MonoBehaviour and cannot call StartCoroutine itself, so the
			// coroutine is handed to CoroutineHost.
			CoroutineHost.HostCoroutine(AddCustomProfilesCoroutine());
		}


		private IEnumerator AddCustomProfilesCoroutine()
		{
			// Defers reading the settings until the end of the frame in which the manager was
			// first accessed.
			yield return new WaitForEndOfFrame();
			
			CustomInControlProfile[] customInControlProfiles = settings.inControlSettings.customInControlProfiles;
			for (int i = 0; i < customInControlProfiles.Length; i++)
			{
				CustomInControlProfile customInControlProfile = customInControlProfiles[i];
				// A profile is added only when it is enabled, and editor-only profiles are skipped
				// in player builds.
				if (customInControlProfile.enabled && (Application.isEditor || !customInControlProfile.editorOnly))
				{
					AddCustomProfile(customInControlProfile.profileClassName);
				}
			}
		}

		private void AddCustomProfile(string profileClassName)
		{
		}

		#endregion


		#region Public

		public static void SetProfileState(ProfileState profileState)
		{

			// An equal state returns early, so devices are not told again about a state they
			// already have.
			if (instance.profileState != profileState)
			{
				if (ConnectedDevices != null)
				{
					for (int i = 0; i < ConnectedDevices.Count; i++)
					{
						ConnectedDevices[i].SetProfileState(profileState);
					}
				}

				instance.profileState = profileState;
			}
		}
		#endregion

		#region Events
		public static event Action<IInputDevice> DeviceConnected;
		private void OnDeviceConnected(IInputDevice inputDevice)
		{
			if (DeviceConnected != null)
			{
				DeviceConnected(inputDevice);
			}
		}

		public static event Action<IInputDevice> DeviceDisconnected;
		private void OnDeviceDisconnected(IInputDevice inputDevice)
		{
			if (DeviceDisconnected != null)
			{
				DeviceDisconnected(inputDevice);
			}
		}
		public static event Action<IInputDevice> ActiveDeviceChanged;
		private void OnActiveDeviceChanged(IInputDevice inputDevice)
		{
			if (ActiveDeviceChanged != null)
			{
				ActiveDeviceChanged(inputDevice);
			}
		}
		#endregion

	}
}
