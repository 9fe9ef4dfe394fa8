/*
 * Declares two empty event classes and the shared enums for ads, availability, rarity, blur,
 * bonuses, skin unlocks, pausing, info messages, muting, missions and double rewards.
 */
using UnityEngine;

/// <summary>
/// Has no fields, so an instance carries nothing beyond its type.
/// </summary>
public class CurrencyUpdateEvent {
}

public class BestScoreUpdateEvent {
}

public enum AdType { Currency, DoubleReward, HookRetry, NewMission, ReplaceMission }

public enum Availability { Default, Pay, PayCurrency, Paginate, Special, Facebook, PromotedGame, RateGame, MiniGame }

public enum Rarity { Common, Rare }

public enum BlurMode { NoBlur, Normal, Desaturate, Dark }

public enum BlurType { Standard, Sgx }

public enum BonusType { None, Gold }

public enum SkinUnlockType { Pay, Promotion, Special, Minigame }

public enum PauseState { Pause, Resuming, Game }

public enum InfoIcon { None, Success, Fail }

public enum InfoType { Message, Mission }

public enum MuteType { Music, SFX }

/// <summary>
/// Session missions restart each run; Cumulative missions carry their progress over.
/// </summary>
public enum MissionType { Session, SessionWithTimer, Cumulative }

public enum MissionGoal { Action, Collect, Play, Score }

public enum DoubleRewardType { Stage, Mission }
