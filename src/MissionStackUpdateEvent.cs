/*
 * Empty message telling displays that the current mission or the stack changed.
 */
using UnityEngine;

public class MissionStackUpdateEvent
{
}
