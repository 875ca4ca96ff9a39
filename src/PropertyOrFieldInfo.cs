/*
 * Exposes a named property or field of an object as a Ref through reflection: the constructor
 * resolves the member once, and ToRef wraps it in getter and setter closures.
 */
using System.Reflection;
using UnityEngine;

/// <summary>
/// A property (looked up first) or field of target, by name, through reflection.
/// </summary>
public class PropertyOrFieldInfo<T> {
	/// <summary>
	/// Static members are not found.
	/// </summary>
	private const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
	private readonly object target;
	private readonly PropertyInfo property;
	private readonly FieldInfo field;

	public PropertyOrFieldInfo(object target, string name) {
		this.target = target;
		var type = target.GetType();
		property = type.GetProperty(name, flags);
		// Fields are searched only when no property matches, so at most one of the two is set.
		if (property == null) field = type.GetField(name, flags);
		if (property == null && field == null) Debug.LogError("no property or field " + name + " in " + type.Name);
	}

	/// <summary>Null when neither exists.</summary>
	public Ref<T> ToRef() {
		if (property != null) return new Ref<T>(() => (T) property.GetValue(target, null), v => property.SetValue(target, v, null));
		if (field != null) return new Ref<T>(() => (T) field.GetValue(target), v => field.SetValue(target, v));
		return null;
	}
}
