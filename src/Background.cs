using Obdevel;
using UnityEngine;

/// <summary>
/// The backdrop of the game scene: the player's selected background, the first one by default.
/// </summary>
public class Background : MonoBehaviour
{
    private static Background Instance;

    public SpriteRenderer m_renderer;

    private void Awake()
    {
        Instance = this;
    }

    private void Start()
    {
        Show(Game.User.m_backgroundSelected);
    }

    /// <summary>
    /// Shows one of the backgrounds the player owns, drawn at random.
    /// </summary>
    public static void RandomBackground()
    {
        if (Instance != null)
        {
            Instance.Show(Game.User.m_backgrounds[Random.Range(0, Game.User.m_backgrounds.Count)]);
        }
    }

    private void Show(string p_id)
    {
        BackgroundSetting setting = Game.Data.m_backgrounds.Find(b => b.m_id == p_id);
        if (setting == null)
        {
            setting = Game.Data.m_backgrounds[0];
        }
        m_renderer.sprite = setting.m_sprite;
    }
}
