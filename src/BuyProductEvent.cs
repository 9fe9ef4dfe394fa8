/// <summary>
/// Notification carrying a text tag naming where a purchase started.
/// </summary>
public class BuyProductEvent
{
    public string m_source;

    public BuyProductEvent(string p_source)
    {
        m_source = p_source;
    }
}
