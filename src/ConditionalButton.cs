/*
 * Holds back ButtonUp until a set of ButtonCondition components is satisfied, merged by AND or OR.
 * On release, all conditions are checked at once. If that fails, TryFullfill walks the list in
 * priority order and asks the first unmet asynchronous condition to fulfil itself. That condition
 * reports back through events. Success either raises ButtonUp at once (Immediate) or leaves the
 * condition met for the next tap (NextTap), and an OR failure moves on to the next entry.
 */
using UnityEngine;
using System;

[RequireComponent(typeof(ObserverCollider))]
public class ConditionalButton : Button {
	
	public ButtonCondition[] buttonConditions;
	
	public enum ConditionFullfiledAction {
		NextTap,
		Immediate
	}
	public ConditionFullfiledAction conditionFullfiledAction;
	
	public enum ConditionLogicMerger {
		AND,
		OR
	}
	public ConditionLogicMerger logicMerger;
	
	protected override void Awake() {
		base.Awake();
		
		if(buttonConditions == null || buttonConditions.Length == 0) {
			// When nothing is assigned in the inspector, every ButtonCondition component on this
			// object is used.
			buttonConditions = GetComponents<ButtonCondition>();
		}
		
		if(buttonConditions != null) {
			// Ascending conditionPriority, so lower values are checked and tried first; the
			// indexes used by TryFullfill and both handlers refer to this sorted order.
			Array.Sort(buttonConditions, (a, b) => a.conditionPriority.CompareTo(b.conditionPriority));
			for(int i = 0; i < buttonConditions.Length; i++) {
				// Only asynchronous conditions report later through events; the rest are only
				// polled through IsFullfiled.
				if(buttonConditions[i] != null && buttonConditions[i] is ButtonConditionAsync) {
					((ButtonConditionAsync)buttonConditions[i]).ConditionFullfilledEvent += HandleConditionFullfilledEvent;
					((ButtonConditionAsync)buttonConditions[i]).ConditionFailedEvent += HandleConditionFailedEvent;
				}
			}
		}
	}
	
	protected void OnDestroy() {
		if(buttonConditions != null) {
			for(int i = 0; i < buttonConditions.Length; i++) {
				if(buttonConditions[i] != null && buttonConditions[i] is ButtonConditionAsync) {
					((ButtonConditionAsync)buttonConditions[i]).ConditionFullfilledEvent -= HandleConditionFullfilledEvent;
					((ButtonConditionAsync)buttonConditions[i]).ConditionFailedEvent -= HandleConditionFailedEvent;
				}
			}
		}
	}

	protected override void OnButtonUp () {
		if(AreFullfilledNow()) {
			base.OnButtonUp();
		}
		else {
			TryFullfill(0);
		}
	}
	
	/// <summary>
	/// AND starts true and returns on the first unmet entry; OR starts false and polls every entry
	/// without stopping, so each check's side effects run. Null entries are skipped, so an empty
	/// list is fulfilled under AND and unfulfilled under OR. Example: OR over [false, true] gives
	/// true.
	/// </summary>
	private bool AreFullfilledNow() {
		bool isFullfilled = false;
		switch(logicMerger) {
			case ConditionLogicMerger.AND:
				isFullfilled = true;
				break;
			case ConditionLogicMerger.OR:
				isFullfilled = false;
				break;
		}
		
		for(int i = 0; i < buttonConditions.Length; i++) {
			if(buttonConditions[i] != null) {
				switch(logicMerger) {
					case ConditionLogicMerger.AND:
						isFullfilled &= buttonConditions[i].IsFullfiled();
						if(!isFullfilled) {
							return isFullfilled;
						}
						break;
					case ConditionLogicMerger.OR:
						isFullfilled |= buttonConditions[i].IsFullfiled();
						break;
				}
			}
		}
		return isFullfilled;
	}
	
	/// <summary>
	/// AND passes each met entry on to the next; at the first unmet one it starts an async entry
	/// and returns false. OR returns true at the first met entry, starts the first unmet async one
	/// and stops, and skips unmet synchronous ones. Example: AND over [met, unmet async, unmet
	/// sync] starts index 1 and returns false; its fulfilment resumes at index 2.
	/// </summary>
	protected bool TryFullfill(int index) {
		switch(logicMerger) {
			case ConditionLogicMerger.AND:
				if(buttonConditions[index].IsFullfiled()) {
					if(index < buttonConditions.Length - 1) {
						return TryFullfill(index + 1);
					}
					else {
						return true;
					}
				}
				else {
					if(buttonConditions[index] is ButtonConditionAsync) {
						((ButtonConditionAsync)buttonConditions[index]).TryFulfilling();
					}
					return false;
				}
			case ConditionLogicMerger.OR:
				if(buttonConditions[index].IsFullfiled()) {
					Debug.Log("IS FULLFILLED TRUE 1");
					return true;
				}
				else {
					Debug.Log("INDEX LESSER");
					if(buttonConditions[index] is ButtonConditionAsync) {
						((ButtonConditionAsync)buttonConditions[index]).TryFulfilling();
						Debug.Log("TRY FULLFILING " + (buttonConditions[index]).GetType() + ":" + index);
						return false;
					}
					if(index < buttonConditions.Length - 1) {
						return TryFullfill(index + 1);
					}
				}
				break;
		}
		return false;
	}
	
	private void HandleConditionFullfilledEvent(ButtonConditionAsync buttonCondition) {
		bool isActionAvailable = false;
		int id = Array.IndexOf(buttonConditions, buttonCondition);
		switch(logicMerger) {
			case ConditionLogicMerger.AND:
				// Moves on to the next conditions, if any remain after the reporting entry.
				if(id < buttonConditions.Length - 1) {
					isActionAvailable = TryFullfill(id + 1);
				}
				else {
					isActionAvailable = true;
				}
				break;
			case ConditionLogicMerger.OR:
				isActionAvailable = true;
				break;
		}
		
		// With NextTap nothing is raised here; the next tap relies on the condition's IsFullfiled
		// now returning true.
		if(isActionAvailable && conditionFullfiledAction == ConditionFullfiledAction.Immediate) {
			// Calls the base directly, skipping the condition check in this class's override.
			base.OnButtonUp();
		}
	}
	
	private void HandleConditionFailedEvent(ButtonConditionAsync buttonCondition) {
		int id = Array.IndexOf(buttonConditions, buttonCondition);
		switch(logicMerger) {
			case ConditionLogicMerger.AND:
				// Under AND, a failure ends this attempt, and nothing more is tried until the next
				// release.
				break;
			case ConditionLogicMerger.OR:
				if(id < buttonConditions.Length - 1) {
					TryFullfill(id + 1);
				}
				break;
		}
	}
}
