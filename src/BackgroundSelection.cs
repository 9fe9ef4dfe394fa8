using UnityEngine;

/// <summary>
/// The buttons of a new-background popup: Select makes the background the player's, Close frees
/// the popup slot.
/// </summary>
public class BackgroundSelection : MonoBehaviour
{
    private BackgroundSetting _setting;

    public void SetSetting(BackgroundSetting p_setting)
    {
        _setting = p_setting;
    }

    public void Select()
    {
        Obdevel.Game.User.m_backgroundSelected = _setting.m_id;
        NotificationSystem.Publish(new BackgroundSelectionEvent());
        Close();
    }

    public void Close()
    {
        BlurSystem.BlurStop();
        DestroyImmediate(gameObject);
        NotificationSystem.Publish(new PopupHideEvent());
    }
}
