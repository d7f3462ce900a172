using UnityEngine;

using Obnelio.Generics;

/// <summary>
/// Signature for handlers that receive a Obnelio.Generics.Event.
/// </summary>
public delegate void EventHandler(Obnelio.Generics.Event e);
