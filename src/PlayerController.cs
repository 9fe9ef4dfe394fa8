/// <summary>
/// The player's state in a run; the input that would set it is not part of this code.
/// </summary>
public static class PlayerController
{
    public static bool Invincibility
    {
        get;

        set;
    }
}
