/// <summary>
/// Condition polled by AlertManager for a conditional event; the event fires once it returns true.
/// </summary>
public delegate bool AlertEventCondition();
