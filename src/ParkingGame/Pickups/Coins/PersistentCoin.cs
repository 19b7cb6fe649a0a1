/*
 * A persistent pickup that counts as a coin. It registers with PickupCoinManager after the base
 * Start and unregisters in OnDestroy.
 */
using ParkingGame.Gameplay;
using System;
using  UnityEngine;
using IAP;
using ParkingGame.Levels;

namespace ParkingGame.Pickups.Coins
{
	public class PersistentCoin : PersistentPickup, ICoin
	{
		[HideInInspector]
		public int value = 1;
		public int Value { get { return value;} }


		#region PERSISTENT PICKUP LOGIC
		protected override void Start()
		{
			base.Start();
            PickupCoinManager.Instance.RegisterClient(this);
		}

		protected override void OnDestroy()
		{
			base.OnDestroy();
            PickupCoinManager.Instance.RemoveClient(this);
		}
		#endregion	//PERSISTENT PICKUP LOGIC

		#region ICoin EVENTS 
		public event Action<ICoin> CollectedEvent;
		#endregion

		protected override void OnPickedUp()
		{
			// Raised before the base pickup handling, so the manager adds this coin's value first.
			if(CollectedEvent != null)
			{
				CollectedEvent(this);
			}
			base.OnPickedUp();
		}
	}

}
