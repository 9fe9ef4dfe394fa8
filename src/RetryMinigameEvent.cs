/*
 * Two field-less event types; handlers tell them apart by type.
 */
using UnityEngine;

public class RetryMinigamePayEvent
{
}

public class RetryMinigameFreeEvent
{
}
