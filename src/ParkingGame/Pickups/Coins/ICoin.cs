using System;

namespace ParkingGame.Pickups.Coins
{
	/// <summary>
	/// A collectable coin worth Value; CollectedEvent is raised when it is picked up.
	/// </summary>
	public interface ICoin
	{
		int Value { get; }

		event Action<ICoin> CollectedEvent;
	}
}
