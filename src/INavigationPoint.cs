/*
 * Contract for a navigation point that exposes its position, two normals, a point type and a root
 * transform.
 */
using UnityEngine;

public interface INavigationPoint : IMonoBehaviour
{
  Vector3       Position       { get; }
  Vector3       Normal         { get; }
  Vector3       CharacterNormal{ get; }
  PointType     PointType      { get; }
  Transform     Root           { get; }
}
