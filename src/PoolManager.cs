/// <summary>
/// Nothing in this code pools objects, so there is nothing to clear.
/// </summary>
public static class PoolManager
{
    public static void ClearAll()
    {
    }
}
