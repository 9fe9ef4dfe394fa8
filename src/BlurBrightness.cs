/*
 * Camera image effect that blurs, tints and desaturates the rendered frame once, caches the result
 * and then replays it as a frozen backdrop. The first OnRenderImage with resources ready
 * downsamples and blurs into _renderTexture. It then sets the camera's culling mask to 0 and its
 * clear flags to solid color, so later frames render no scene and only blit the cache. Settings
 * are read only while the cache is built, so changes take effect after the component is disabled
 * and re-enabled, which frees the cache and restores the camera.
 */
using System;
using UnityEngine;

[ExecuteInEditMode]
[RequireComponent(typeof(Camera))]
public class BlurBrightness : MonoBehaviour
{
    [Range(0.0f, 1.0f)]
    public float m_desaturate = 0.0f;
    public Color m_multiplyColor = Color.white;
    public Color m_addColor = Color.black;
    [Range(0, 10)]
    public int m_downsample = 1;
    [Range(0.0f, 10.0f)]
    public float m_blurSize = 3.0f;
    [Range(1, 4)]
    public int m_blurIterations = 2;
    public BlurType m_blurType = BlurType.Standard;
    public Shader m_blurShader = null;
    RenderTexture _renderTexture;
    Material _blurMaterial = null;

    Camera _camera;
    /// <summary>
    /// These are nullable so OnDisable restores only the settings this component actually
    /// overwrote.
    /// </summary>
    int? _cameraCullingMask;
    CameraClearFlags? _cameraClearFlags;

    bool _supportDX11 = false;
    bool _supportHDRTextures = true;
    bool _isSupported = true;

    /// <summary>
    /// A missing shader disables the component. An existing material built from the same supported
    /// shader is reused, and an unsupported shader disables the effect through NotSupported.
    /// Otherwise a new DontSave material is made, which OnDisable destroys.
    /// </summary>
    Material CheckShaderAndCreateMaterial(Shader p_s, Material p_m2Create)
    {
        if (!p_s)
        {
            Debug.Log("Missing shader in " + ToString());
            enabled = false;
            return null;
        }

        if (p_s.isSupported && p_m2Create && p_m2Create.shader == p_s)
            return p_m2Create;

        if (!p_s.isSupported)
        {
            NotSupported();
            Debug.Log("The shader " + p_s.ToString() + " on effect " + ToString() + " is not supported on this platform!");
            return null;
        }
        else
        {
            p_m2Create = new Material(p_s);
            p_m2Create.hideFlags = HideFlags.DontSave;
            if (p_m2Create)
                return p_m2Create;
            else return null;
        }
    }

    /// <summary>
    /// Works like CheckShaderAndCreateMaterial but never disables the component.
    /// </summary>
    Material CreateMaterial(Shader p_s, Material p_m2Create)
    {
        if (!p_s)
        {
            Debug.Log("Missing shader in " + ToString());
            return null;
        }

        if (p_m2Create && (p_m2Create.shader == p_s) && (p_s.isSupported))
            return p_m2Create;

        if (!p_s.isSupported)
        {
            return null;
        }
        else
        {
            p_m2Create = new Material(p_s);
            p_m2Create.hideFlags = HideFlags.DontSave;
            if (p_m2Create)
                return p_m2Create;
            else return null;
        }
    }

    void Awake()
    {
        _camera = GetComponent<Camera>();
    }

    void OnEnable()
    {
        _isSupported = true;
    }

    bool CheckSupport()
    {
        return CheckSupport(false);
    }

    void Start()
    {
        CheckResources();
    }

    bool CheckSupport(bool p_needDepth)
    {
        _isSupported = true;
        _supportHDRTextures = SystemInfo.SupportsRenderTextureFormat(RenderTextureFormat.ARGBHalf);
        // Shader level 50 or above together with compute shaders counts as DX11-class support.
        _supportDX11 = SystemInfo.graphicsShaderLevel >= 50 && SystemInfo.supportsComputeShaders;

        if (!SystemInfo.supportsImageEffects || !SystemInfo.supportsRenderTextures)
        {
            NotSupported();
            return false;
        }

        if (p_needDepth && !SystemInfo.SupportsRenderTextureFormat(RenderTextureFormat.Depth))
        {
            NotSupported();
            return false;
        }

        if (p_needDepth)
            GetComponent<Camera>().depthTextureMode |= DepthTextureMode.Depth;

        return true;
    }

    bool CheckSupport(bool p_needDepth, bool p_needHdr)
    {
        if (!CheckSupport(p_needDepth))
            return false;

        if (p_needHdr && !_supportHDRTextures)
        {
            NotSupported();
            return false;
        }

        return true;
    }

    bool Dx11Support()
    {
        return _supportDX11;
    }

    void ReportAutoDisable()
    {
        Debug.LogWarning("The image effect " + ToString() + " has been disabled as it's not supported on the current platform.");
    }

    /// <summary>
    /// Logs a notice and returns false in both branches; an unsupported shader also disables the
    /// effect.
    /// </summary>
    bool CheckShader(Shader p_s)
    {
        Debug.Log("The shader " + p_s.ToString() + " on effect " + ToString() + " is not part of the Unity 3.2+ effects suite anymore. For best performance and quality, please ensure you are using the latest Standard Assets Image Effects (Pro only) package.");

        if (!p_s.isSupported)
        {
            NotSupported();
            return false;
        }
        else
        {
            return false;
        }
    }

    void NotSupported()
    {
        enabled = false;
        _isSupported = false;
    }

    /// <summary>
    /// This runs on every rendered frame, so support and the material are rechecked each time. A
    /// failure logs a warning and disables the effect.
    /// </summary>
    bool CheckResources()
    {
        CheckSupport(false);

        _blurMaterial = CheckShaderAndCreateMaterial(m_blurShader, _blurMaterial);

        if (!_isSupported)
            ReportAutoDisable();
        return _isSupported;
    }

    void OnDisable()
    {
        if (_blurMaterial)
            DestroyImmediate(_blurMaterial);

        if (_renderTexture != null)
        {
            RenderTexture.ReleaseTemporary(_renderTexture);
            _renderTexture = null;
        }

        if (_camera != null)
        {
            if (_cameraCullingMask != null)
            {
                _camera.cullingMask = _cameraCullingMask.Value;
                _cameraCullingMask = null;
            }

            if (_cameraClearFlags != null)
            {
                _camera.clearFlags = _cameraClearFlags.Value;
                _cameraClearFlags = null;
            }
        }
    }

    void OnRenderImage(RenderTexture source, RenderTexture destination)
    {
        // Without resources the frame passes through unchanged.
        if (CheckResources() == false)
        {
            Graphics.Blit(source, destination);
            return;
        }

        if (_renderTexture == null)
        {
            // widthMod is 1 / 2^m_downsample. With the defaults 1 and 3, the offsets become 1.5
            // and -1.5.
            float widthMod = 1.0f / (1.0f * (1 << m_downsample));

            _blurMaterial.SetColor("_MultiplyColor", m_multiplyColor);
            _blurMaterial.SetColor("_AddColor", m_addColor);
            _blurMaterial.SetFloat("_Desaturate", m_desaturate);
            _blurMaterial.SetVector("_Parameter", new Vector4(m_blurSize * widthMod, -m_blurSize * widthMod, 0.0f, 0.0f));
            source.filterMode = FilterMode.Bilinear;

            // Each downsample step halves the size; for example, 1920x1080 at 1 gives 960x540.
            var rtW = source.width >> m_downsample;
            var rtH = source.height >> m_downsample;

            // downsample
            _renderTexture = RenderTexture.GetTemporary(rtW, rtH, 0, source.format);

            _renderTexture.filterMode = FilterMode.Bilinear;
            Graphics.Blit(source, _renderTexture, _blurMaterial, 0);

            // The standard blur uses shader passes 1 and 2, and the other type uses passes 3 and
            // 4; pass 0 does the downsample.
            var pass = (m_blurType == BlurType.Standard) ? 0 : 2;

            for (var i = 0; i < m_blurIterations; i++)
            {
                // Each iteration adds i to the offsets, so with the defaults the second iteration
                // uses 2.5 and -2.5.
                var iterationOffs = (i * 1.0f);
                _blurMaterial.SetVector("_Parameter", new Vector4(m_blurSize * widthMod + iterationOffs, -m_blurSize * widthMod - iterationOffs, 0.0f, 0.0f));

                // vertical blur
                var rt2 = RenderTexture.GetTemporary(rtW, rtH, 0, source.format);
                rt2.filterMode = FilterMode.Bilinear;
                Graphics.Blit(_renderTexture, rt2, _blurMaterial, 1 + pass);
                // Each pass draws into a fresh temporary texture and releases the previous one, so
                // only the latest result is held.
                RenderTexture.ReleaseTemporary(_renderTexture);
                _renderTexture = rt2;

                // horizontal blur
                rt2 = RenderTexture.GetTemporary(rtW, rtH, 0, source.format);
                rt2.filterMode = FilterMode.Bilinear;
                Graphics.Blit(_renderTexture, rt2, _blurMaterial, 2 + pass);
                RenderTexture.ReleaseTemporary(_renderTexture);
                _renderTexture = rt2;
            }

            // The final texture stays held as the cache. Stopping scene rendering here is what
            // makes later frames cheap, and the original mask and clear flags are saved for
            // OnDisable.
            if (_camera != null)
            {
                _cameraCullingMask = _camera.cullingMask;
                _camera.cullingMask = 0;

                _cameraClearFlags = _camera.clearFlags;
                _camera.clearFlags = CameraClearFlags.SolidColor;
            }
        }

        Graphics.Blit(_renderTexture, destination);
    }
}
