/*
 * Contract for a component that takes a Vector3 delta to add to its input.
 */
using UnityEngine;

public interface IFriend : IMonoBehaviour
{
  void AddInputDelta(Vector3 delta);
}
