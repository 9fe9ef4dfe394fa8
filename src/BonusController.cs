/// <summary>
/// The bonus active in a run; the bonuses themselves are not part of this code.
/// </summary>
public static class BonusController
{
    public static BonusType CurrentBonus
    {
        get;

        set;
    }
}
