using UnityEngine;

/// <summary>
/// A condition a ConditionalButton checks before it raises ButtonUp; lower conditionPriority is
/// checked first.
/// </summary>
public abstract class ButtonCondition : MonoBehaviour {

	public int conditionPriority;

	public abstract bool IsFullfiled();
}
