using System;

/// <summary>
/// A condition that can be fulfilled later: TryFulfilling starts the attempt, whose outcome is
/// reported by ConditionFullfilledEvent or ConditionFailedEvent.
/// </summary>
public abstract class ButtonConditionAsync : ButtonCondition {

	public event Action<ButtonConditionAsync> ConditionFullfilledEvent;
	public event Action<ButtonConditionAsync> ConditionFailedEvent;

	public abstract void TryFulfilling();

	protected void OnConditionFullfilled() {
		if(ConditionFullfilledEvent != null) {
			ConditionFullfilledEvent(this);
		}
	}

	protected void OnConditionFailedEvent() {
		if(ConditionFailedEvent != null) {
			ConditionFailedEvent(this);
		}
	}
}
