using UnityEngine;
using Xunit;

public class LibraryTests
{
    public class Listener : MonoBehaviour
    {
        public int m_count;

        public void HandleEvent(ClaimGiftEvent p_event)
        {
            m_count++;
        }
    }

    [Fact]
    public void SubscribedComponentHearsEventsUntilDestroyed()
    {
        Host.Reset();
        Listener listener = new GameObject("Listener", typeof(Listener)).GetComponent<Listener>();
        NotificationSystem.Subscribe(listener);
        NotificationSystem.Publish(new ClaimGiftEvent());
        Assert.Equal(1, listener.m_count);

        Object.Destroy(listener.gameObject);
        Host.Step();
        NotificationSystem.Publish(new ClaimGiftEvent());
        Assert.Equal(1, listener.m_count);
    }
}
