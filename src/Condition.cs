using System.Linq;
using UnityEngine;

/// <summary>
/// Completed when All or Any (operation) of its conditionals (IConditional components, e.g.
/// ScriptableEvents) are completed.
/// </summary>
public class Condition : MonoBehaviour {
	public LogicalOperation operation;
	public MonoBehaviour[] conditionals = new MonoBehaviour[0];

	public bool Completed {
		get {
			var all = conditionals.OfType<IConditional>();
			return operation == LogicalOperation.All ? all.All(c => c.Completed) : all.Any(c => c.Completed);
		}
	}
}
