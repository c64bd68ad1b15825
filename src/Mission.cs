/*
 * Abstract base for a mission that holds a progress key and a target amount; subclasses decide
 * completion from a map of recorded progress values keyed by string.
 */
using System.Collections.Generic;
using UnityEngine;

public abstract class Mission {
	[SerializeField]
	protected string key;
	[SerializeField]
	protected int objectiveAmount;

	public Mission (string key, int objectiveAmount) {
		this.key = key;
		this.objectiveAmount = objectiveAmount;
	}

	public string Key {
		get { return key; }
	}

	public int Objective {
		get { return objectiveAmount; }
	}

	public abstract bool CheckMissionCompleted (Dictionary<string, float> registeredMissionProgresses);
}
