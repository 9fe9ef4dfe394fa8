/// <summary>
/// Carries no data; the event's type alone is the message.
/// </summary>
public class DisplayCollectionEvent
{
}
