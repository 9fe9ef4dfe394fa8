/// <summary>
/// Raised when a background is unlocked.
/// </summary>
public class NewBackgroundEvent
{
    public string m_id;

    public NewBackgroundEvent(string p_id)
    {
        m_id = p_id;
    }
}
