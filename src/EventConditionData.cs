/*
 * Serializable condition data: a ScriptableEvent with a hidden name, plus a platform variant that
 * adds AfterChapter and SpecificDoors.
 */
using System;
using UnityEngine;

[Serializable]
public class EventConditionData {
	[HideInInspector]
	public string name;
	public ScriptableEvent Event;
}

[Serializable]
public class PlatformConditionData : EventConditionData {
	public int AfterChapter;
	public int[] SpecificDoors;
}
