/*
 * A serializable settings type with no fields, so it stores nothing.
 */
using System;

[Serializable]
public class GameSkinSetting
{
}
