/*
 * Empty message that MissionSystem publishes when a delayed game start resets missions.
 */
using UnityEngine;

public class MissionResetEvent
{
}
