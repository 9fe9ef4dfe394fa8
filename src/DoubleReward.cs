/*
 * Offers to pay a just-earned reward again after a rewarded video. Watch passes this component to
 * AdSystem. A completed VideoAdCompleteEvent addressed to it adds the last gift or mission reward
 * once more and publishes a WatchAdEvent.
 */
using UnityEngine;
using UnityEngine.UI;

public class DoubleReward : MonoBehaviour
{
    public Text m_label;
    public DoubleRewardType m_type;

    private void Awake()
    {
        NotificationSystem.Subscribe(this);
        UpdateDisplay();
    }

    void Start()
    {
        UpdateDisplay();
    }

    public void HandleEvent(GameOverEvent p_event)
    {
        UpdateDisplay();
    }

    public void UpdateDisplay()
    {
        m_label.text = LanguageManager.GetStringForKey("info.doublereward");
    }

    public void Watch()
    {
        AdSystem.DisplayAdVideo(this);
    }

    public void HandleEvent(VideoAdCompleteEvent p_event)
    {
        if (p_event.m_sender == this && p_event.m_complete)
        {
            int reward = 0;
            int stage = 0;
            if (m_type == DoubleRewardType.Stage)
            {
                reward = GiftSystem.LastReward;
                stage = 1;
            }
            else if (m_type == DoubleRewardType.Mission)
            {
                reward = MissionSystem.LastReward;
            }
            Obdevel.Game.User.AddCurrency(reward);
            // m_currency carries the extra amount, and m_value is 1 for stage rewards and 0
            // otherwise. Other types add 0 but still publish.
            NotificationSystem.Publish(new WatchAdEvent(AdType.DoubleReward, reward, stage));
        }
    }
}
