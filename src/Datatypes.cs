using UnityEngine;

/// <summary>
/// The type alone is the signal; instances carry no data.
/// </summary>
public class CurrencyUpdateEvent {
}

/// <summary>
/// The type alone is the signal; instances carry no data.
/// </summary>
public class BestScoreUpdateEvent {
}
