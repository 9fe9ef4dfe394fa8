/*
 * Drives one walking minigame item. It walks left and right across the camera view, flips with its
 * direction and plays walking sounds until caught. Catch attaches it to the hook, resets its
 * position, plays the caught animation, stops its particles and fades out its detached shadow.
 * SetSetting assigns the skin, and UpdateNew keeps a "new" marker over skins the user does not
 * own, removing it once the item is caught.
 */
using System.Collections.Generic;
using Obdevel;
using UnityEngine;
using UnityEngine.SceneManagement;

public class MinigameSkin : MonoBehaviour
{
    public GameObject m_new;
    public bool m_reverse = true;
    public Transform m_transform;
    public Transform m_root;
    [HideInInspector]
    public SkinSetting m_setting;
    [HideInInspector]
    public bool m_catched;
    public Animator m_animator;
    public Animation m_animation;
    public SkinDisplay m_skinDisplay;
    public SpriteRenderer m_shadow;
    public List<ParticleSystem> m_particles;
    private GameObject _new;
    /// <summary>
    /// Direction of travel: +1 moves right and -1 moves left. It also sets the sign of the x scale
    /// when m_reverse is true.
    /// </summary>
    private float _coef;
    private float _speed;
    private bool _snapped;
    private Vector3 _pos;
    private Vector3 _scale;
    private Bounds _bounds;
    private float _cooldownSound;
    public AudioSource m_audioSource;

    public void Catch(Transform p_hook)
    {
        m_catched = true;
        m_transform.SetParent(p_hook);
        if (m_shadow != null)
        {
            // The shadow is unparented so it stays behind instead of following the hook, and it is
            // moved to x = 0.
            m_shadow.transform.SetParent(null);
            Vector3 pos = m_shadow.transform.position;
            pos.x = 0;
            m_shadow.transform.position = pos;
        }
        // Zeroing the local position of both the item and its root snaps the item to the hook's
        // origin.
        m_transform.localPosition = Vector3.zero;
        m_root.localPosition = Vector3.zero;
        m_transform.localRotation = Quaternion.identity;
        if (m_animator != null)
        {
            m_animator.CrossFade("Catched", 0);
        }
        if (m_animation != null)
        {
            m_animation.enabled = true;
        }
        // Since m_catched is already true, this removes any "new" marker.
        UpdateNew();
        for (int i = 0; i < m_particles.Count; i++)
        {
            ParticleSystem ps = m_particles[i];
            ps.Stop();
        }
    }

    public void SetSetting(SkinSetting p_setting)
    {
        m_setting = p_setting;
        m_skinDisplay.SetSkin(m_setting);
        UpdateNew();
    }

    private void UpdateNew()
    {
        if (m_new != null && m_setting != null)
        {
            if (!m_catched && !Game.User.m_skins.Contains(m_setting.m_id))
            {
                // The marker is created only once and then follows m_root by itself.
                if (_new == null)
                {
                    _new = GameObject.Instantiate(m_new);
                    _new.GetComponent<FollowTarget>().SetTarget(m_root);
                }
            }
            else
            if (_new != null)
            {
                Destroy(_new);
            }
        }
    }

    // Start is called before the first frame update
    void Start()
    {
        _bounds = Camera.main.OrthographicBounds();
        NotificationSystem.Subscribe(this);
        // Starting x is random within the camera's half-width minus a 1-unit margin. For extents.x
        // = 5 this is the range -4 to 4.
        m_transform.position = new Vector3(Random.Range(-_bounds.extents.x + 1, _bounds.extents.x - 1), m_transform.position.y, m_transform.position.z);
        // The integer Random.Range(0, 2) returns 0 or 1, so each direction has an even chance.
        if (Random.Range(0, 2) > 0)
        {
            _coef = -1;
            if (m_reverse)
            {
                _scale = m_transform.localScale;
                _scale.x = -1;
                m_transform.localScale = _scale;
            }
        }
        else
        {
            _coef = 1;
        }
        _speed = Random.Range(MinigameSystem.MinigameItemSpeedMin, MinigameSystem.MinigameItemSpeedMax);
        UpdateNew();
        if (m_animator != null)
        {
            m_animator.SetBool("Move", true);
        }
    }

    // Update is called once per frame
    void Update()
    {
        if (!m_catched)
        {
            // _cooldownSound starts at 0, so the first step sound plays on the second frame. After
            // that, one of three random clips plays roughly every 0.2 seconds.
            if (_cooldownSound < 0)
            {
                AudioSystem.PlaySFX("CrabWalking" + Random.Range(1, 4), m_audioSource);
                _cooldownSound = 0.2f;
            }
            _cooldownSound -= Time.deltaTime;
            _pos = m_transform.position;
            _pos.x += _coef * Time.deltaTime * _speed;
            m_transform.position = _pos;
            // For extents.x = 5, the item turns at x >= 4 when moving right. Checking the sign of
            // _coef keeps it from flipping back and forth on every frame while it is past the
            // edge.
            if ((m_transform.position.x >= _bounds.extents.x -1 && _coef > 0) || (m_transform.position.x <= -_bounds.extents.x + 1 && _coef < 0))
            {
                _coef *= -1;
                if (m_reverse)
                {
                    _scale = m_transform.localScale;
                    _scale.x = _coef;
                    m_transform.localScale = _scale;
                }
                if (m_animator != null)
                {
                    m_animator.SetBool("MoveLeft", _coef < 0);
                }
            }
        }
        else
        {
            m_audioSource.Stop();
            if (m_shadow != null)
            {
                if (m_shadow.color.a > 0)
                {
                    Color color = m_shadow.color;
                    // Alpha falls by 2 per second, so a fully opaque shadow fades in about 0.5
                    // seconds and then stops changing.
                    color.a -= Time.deltaTime * 2;
                    m_shadow.color = color;
                }
            }
        }
    }
}

/// <summary>
/// Field-less event type; handlers react to the type alone.
/// </summary>
public class MinigameStartEvent
{

}
