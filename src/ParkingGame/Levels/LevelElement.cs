/*
 * Base component for level pieces that can be saved to and restored from a
 * LevelElementSerializable. Awake caches the child colliders and animation states and registers
 * with LevelElementManager, and OnDestroy unregisters. Reading ElementSerializable stores the
 * performance class and then lets subclasses add entries. Assigning it applies the transform and
 * calls the load hook, and keeps the snapshot for ResetTransformToDefault.
 */
using Performance;
using System.Collections.Generic;
using UnityEngine;

namespace ParkingGame.Levels
{
	public class LevelElement : SerializableTransform
	{
		#region FIELDS

		/// <summary>
		/// Holds the snapshot last assigned through ElementSerializable; only its transform is read
		/// back.
		/// </summary>
		private LevelElementSerializable elementSerializable;

		[HideInInspector]
		public string elementPath;

		[HideInInspector]
		private Collider[] colliders;
		
		/// <summary>
		/// Null until the getter creates it or an assigned snapshot supplies one.
		/// </summary>
		protected Dictionary<object, object> elementParameters;

		private List<AnimationState> animStates = new List<AnimationState>();
	
		public DevicePerformanceClass disabledPerformanceClass = DevicePerformanceClass.None;

		#endregion


		#region PROPERTIES
		
		public LevelElementSerializable ElementSerializable
		{
			get
			{
				LevelElementSerializable data = new LevelElementSerializable();
				data.TransformValue = this.TransformValue;

				if (elementParameters == null)
				{
					elementParameters = new Dictionary<object, object>();
				}

				// Stored under a fixed key before the subclass saving hook runs.
				elementParameters[LevelElementParameters.MinimumPerformanceClass] = disabledPerformanceClass;

				ElementParametersSaving();
				data.ElementParameters = elementParameters;
				return data;
			}
			set
			{
				elementSerializable = value;
				this.TransformValue = value.TransformValue;
				elementParameters = value.ElementParameters;

				// A snapshot without parameters keeps the current performance class and skips the
				// load hook.
				if (elementParameters != null)
				{
					if (elementParameters.ContainsKey(LevelElementParameters.MinimumPerformanceClass))
					{
						disabledPerformanceClass = (DevicePerformanceClass) elementParameters[LevelElementParameters.MinimumPerformanceClass];
					}

					ElementParametersLoaded();
				}
			}
		}

		public Collider[] Colliders
		{
			get
			{
				return colliders;
			}
		}

		#endregion


		#region UNITY API

		protected virtual void Awake()
		{
			GetColliders();
			GetAnimationStates();

			// Because registration happens here, the manager holds each element from Awake until
			// OnDestroy.
			LevelElementManager.Instance.RegisterClient(this);
		}

		protected virtual void OnDestroy()
		{
			LevelElementManager.Instance.RemoveClient(this);
		}

		#endregion

		
		#region PROTECTED MEMBERS

		protected virtual void ElementParametersSaving()
		{
			
		}
		
		protected virtual void ElementParametersLoaded()
		{
		}

		#endregion


		#region PUBLIC  MEMBERS

		private void GetColliders()
		{
			this.colliders = GetComponentsInChildren<Collider>();
		}

		private void GetAnimationStates()
		{
			if (GetComponent<Animation>() != null)
			{
				// Enumerating the Animation component yields its states; they are collected once
				// here so ResetObjectState can reapply each clip.
				foreach (AnimationState state in GetComponent<Animation>())
				{
					animStates.Add(state);
				}
			}
		}

		public void SetCollidersState(bool state)
		{
			// The colliders array is filled in Awake and is null before it runs.
			for (var i = 0; i < colliders.Length; i++)
			{
				colliders[i].enabled = state;
			}
		}
		
		public void ResetTransformToDefault()
		{
			// Without an assigned snapshot there is no default transform, so the call does
			// nothing.
			if (elementSerializable != null)
			{
				this.TransformValue = elementSerializable.TransformValue;
			}
		}
		
		public virtual void ResetObjectState()
		{
			if (GetComponent<Animation>() != null)
			{
				if (GetComponent<Animation>().isPlaying)
				{
					GetComponent<Animation>().Stop();
					GetComponent<Animation>().Sample();
				}
				
				// For each stored clip, Play followed by Sample applies its pose immediately, and
				// Stop followed by Sample ends it, all without waiting for a frame.
				foreach (var state in animStates)
				{
					GetComponent<Animation>().Play(state.name);
					GetComponent<Animation>().Sample();
					GetComponent<Animation>().Stop(state.name);
					GetComponent<Animation>().Sample();
				}
			}
		}
		
		#endregion
	}
}
