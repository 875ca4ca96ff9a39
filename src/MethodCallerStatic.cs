using System;
using System.Reflection;
using UnityEngine;

/// <summary>
/// Executing calls the parameterless static method of T named methodName (e.g. Level.Finished).
/// </summary>
public class MethodCallerStatic<T> : ScriptableEvent {
	public string methodName;

	protected override bool InstantExecution(object parameter) {
		var method = typeof(T).GetMethod(methodName ?? "", BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null);
		if (method != null) method.Invoke(null, null);
		else Debug.LogError("no static method " + methodName + " in " + typeof(T).Name, this);
		return true;
	}
}
