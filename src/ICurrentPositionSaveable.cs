/*
 * Declares one method for implementers to save a destination position.
 */
using UnityEngine;

public interface ICurrentPositionSaveable : IMonoBehaviour
{
  void SaveDestinationPosition();
}
