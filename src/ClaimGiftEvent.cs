/// <summary>
/// Empty notification; InfoStack refreshes its panels whenever it receives one.
/// </summary>
public class ClaimGiftEvent
{
    public ClaimGiftEvent()
    {
    }
}
