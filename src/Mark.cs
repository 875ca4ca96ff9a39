using UnityEngine;

public class Mark : MonoBehaviour
{
	public float length = 0.5f;
	public Color lightRed;

	/// <summary>
	/// Every validate resets lightRed to red at alpha 0.2, so inspector edits to it do not persist.
	/// </summary>
	void OnValidate()
	{
		lightRed = Color.red;
		lightRed.a = 0.2f;
	}

	void OnDrawGizmos()
	{
		Gizmos.color = Color.red;
		var dirs = new[] {transform.forward, -transform.forward, transform.right, -transform.right };
		foreach (var dir in dirs)
			Gizmos.DrawRay(transform.position, dir*length);
		
		Gizmos.color = lightRed;

		Gizmos.DrawCube(transform.position, Vector3.one*0.15f);
	}
}
