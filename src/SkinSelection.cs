using UnityEngine;

/// <summary>
/// The buttons of a new-skin popup: Select makes the skin the player's, Close frees the popup slot.
/// </summary>
public class SkinSelection : MonoBehaviour
{
    private SkinSetting _setting;

    public void SetSetting(SkinSetting p_setting)
    {
        _setting = p_setting;
    }

    public void Select()
    {
        Obdevel.Game.User.m_skinSelected = _setting.m_id;
        NotificationSystem.Publish(new SkinSelectionEvent());
        Close();
    }

    public void Close()
    {
        BlurSystem.BlurStop();
        DestroyImmediate(gameObject);
        NotificationSystem.Publish(new PopupHideEvent());
    }
}
