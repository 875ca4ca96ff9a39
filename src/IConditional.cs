/*
 * Contract for a component that exposes a completion flag and a StateChanged event.
 */
using System;

public interface IConditional : IMonoBehaviour
{
  bool   Completed      { get; }
  event  Action StateChanged;
}
