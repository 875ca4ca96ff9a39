/*
 * Extension helpers that reach the Transform and GameObject behind an IMonoBehaviour, and format
 * an IConditional as its object name plus its completed flag.
 */
using UnityEngine;

public static class IMonobehaviourX {
	public static MonoBehaviour AsMonoBehaviour(this IMonoBehaviour mb) {
		// Returns null when the object is not a MonoBehaviour, so Transform and GameObject then
		// throw.
		return mb as MonoBehaviour;		
	}

	public static Transform Transform(this IMonoBehaviour imb) {
		return imb.AsMonoBehaviour().transform;
	}
	
	public static GameObject GameObject(this IMonoBehaviour imb) {
		return imb.AsMonoBehaviour().gameObject;
	}
}

public static class IConditionalX {
	public static string ToStringExt(this IConditional conditional) {
		// Example output: "Door completed: True".
		return conditional.GameObject().name + " completed: " + conditional.Completed;
	}
}
