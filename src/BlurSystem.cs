/*
 * Turns a full-screen blur on and off for the main camera and for the first camera tagged
 * "CameraUI", through their BlurBrightness components. Static BlurScreen and BlurStop act on the
 * instance stored in Awake and track the active BlurMode statically, so asking again for the
 * current mode changes nothing. BlurScreen writes per-mode tint values to both components before
 * enabling them. BlurStop disables them and turns the UI camera back on.
 */
using UnityEngine;

public class BlurSystem : MonoBehaviour
{
    static BlurMode _blurMode;

    BlurBrightness _blur;
    BlurBrightness _blurUI;
    Camera _cameraUI;

    /// <summary>
    /// One-shot flag read by RenderImage: if true, the UI camera stays on for that blur, and the
    /// flag is then reset to false.
    /// </summary>
    public static bool m_ignoreCameraUIDisable;

    /// <summary>
    /// Rescans all cameras whenever the cached component is null, so every access repeats the
    /// search while no tagged camera with the component exists.
    /// </summary>
    BlurBrightness BlurUI
    {
        get
        {
            if (_blurUI == null)
            {
                InitBlurUI();
            }

            return _blurUI;
        }
    }

    static BlurSystem _instance = null;

    void Awake()
    {
        _instance = this;
        // The mode is static, so it is reset for each scene; a stale value equal to the requested
        // mode would make BlurScreen skip setup.
        _blurMode = BlurMode.NoBlur;
        _blur = Camera.main.GetComponent<BlurBrightness>();
    }

    void Start()
    {
        InitBlurUI();
    }

    void InitBlurUI()
    {
        foreach (Camera cam in Camera.allCameras)
        {
            if (cam.gameObject.tag == "CameraUI")
            {
                _cameraUI = cam;
                _blurUI = cam.gameObject.GetComponent<BlurBrightness>();
                break;
            }
        }
    }

    void RenderImage()
    {
        _blur.enabled = true;

        if (_cameraUI != null)
        {
            _cameraUI.enabled = m_ignoreCameraUIDisable;
            m_ignoreCameraUIDisable = false;
        }

        if (BlurUI != null)
        {
            BlurUI.enabled = true;
        }
    }

    public static void BlurScreen(BlurMode p_mode = BlurMode.Normal)
    {
        if (_instance != null && p_mode != BlurMode.NoBlur)
        {
            if (_blurMode != p_mode)
            {
                Color addValue = Color.black;
                Color multiplyValue = Color.white;
                float desaturateValue = 0f;

                // Normal keeps the defaults; Desaturate sets desaturation to 1 and multiplies
                // every channel by 0.9, while Dark only multiplies by 0.85.
                if (p_mode == BlurMode.Desaturate)
                {
                    desaturateValue = 1f;
                    multiplyValue = new Color(0.9f, 0.9f, 0.9f, 0.9f);
                }
                else if (p_mode == BlurMode.Dark)
                {
                    multiplyValue = new Color(0.85f, 0.85f, 0.85f, 0.85f);
                }


                if (_instance._blur != null)
                {
                    _instance._blur.m_desaturate = desaturateValue;
                    _instance._blur.m_addColor = addValue;
                    _instance._blur.m_multiplyColor = multiplyValue;
                }

                if (_instance.BlurUI != null)
                {
                    _instance.BlurUI.m_desaturate = desaturateValue;
                    _instance.BlurUI.m_addColor = addValue;
                    _instance.BlurUI.m_multiplyColor = multiplyValue;
                }

                _instance.RenderImage();
            }

            _blurMode = p_mode;
        }
        else
        {
            BlurStop();
        }
    }

    public static void BlurStop()
    {
        _blurMode = BlurMode.NoBlur;

        if (_instance != null)
        {
            _instance.DestroyImage();
        }
    }

    void DestroyImage()
    {
        if (_blur != null)
        {
            _blur.enabled = false;
        }

        if (BlurUI != null)
        {
            BlurUI.enabled = false;
        }

        if (_cameraUI != null)
        {
            _cameraUI.enabled = true;
        }
    }
}
