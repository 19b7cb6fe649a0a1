/*
 * Level element whose sphere collider is made a trigger and which carries a hint number; both
 * values are read from and written back to the element's parameter dictionary under the keys
 * hintNumber and triggerRadius.
 */
using UnityEngine;
using System.Collections.Generic;
using ParkingGame.Levels;

namespace Hints
{
	[RequireComponent (typeof (SphereCollider))]
	public class HintsTrigger : LevelElement
	{
		public int hintNumber;
		
		private int vehicleLayer;		
		
		#region SWITCH STATE
		private bool lockHint = false;
		#endregion
		
		private void Start()
		{
			vehicleLayer = LayerMask.NameToLayer("Vehicle");			
		}
		
		protected override void ElementParametersLoaded()
		{
			base.ElementParametersLoaded();
			// These unboxing casts need the stored values to be a boxed int and a boxed float, or
			// they throw.
			hintNumber = (int) elementParameters["hintNumber"];
			
			var col = GetComponent<SphereCollider>();
			col.radius	=	(float) elementParameters["triggerRadius"];
			col.isTrigger = true;
			
			lockHint = false;
		}
		
		protected override void ElementParametersSaving()
		{
			base.ElementParametersSaving();
			// The dictionary is created on demand, so saving works even when no parameters were
			// loaded first.
			if(elementParameters == null)
			{
				elementParameters = new Dictionary<object, object>();
			}
			elementParameters["hintNumber"] = hintNumber;
			
			var col = GetComponent<SphereCollider>();
			elementParameters["triggerRadius"] = col.radius;
		}

		public override void ResetObjectState()
		{
			base.ResetObjectState();
			
			// Reset states
			lockHint = false;
		}
	}
}
