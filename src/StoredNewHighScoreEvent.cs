using Telrotra.Utils.Events;

/// <summary>
/// Event that should be triggered when new highscore is stored.
/// </summary>
public class StoredNewHighScoreEvent : IEvent
{ }
