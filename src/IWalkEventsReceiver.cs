/*
 * Walk-event receivers form a tree through Parent and Childs, take events with a
 * UnityEngine.Object parameter, and report whether they contain a walker type.
 */
using UnityEngine;
using System.Collections.Generic;

public interface IWalkEventsReceiver : IMonoBehaviour
{
  IWalkEventsReceiver Parent     { get; set; }
  List<IWalkEventsReceiver> Childs     { get; set; }
  void ReceiveWalkEvent(Walker walker, WalkEventType eventType, Object parameter);
  bool ContainsWalker(WalkerType walkerType);
}
