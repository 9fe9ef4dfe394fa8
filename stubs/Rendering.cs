// Stand-in for the Unity renderer: it draws nothing. Cameras, canvases, materials, textures and
// sprites keep the values the game sets; Graphics.Blit keeps no pixels; GUI.Label reports its text.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum FilterMode { Point, Bilinear, Trilinear }
    public enum RenderTextureFormat { ARGB32 = 0, Depth = 1, ARGBHalf = 2 }
    public enum CameraClearFlags { Skybox = 1, SolidColor = 2, Depth = 3, Nothing = 4 }
    [Flags] public enum DepthTextureMode { None = 0, Depth = 1, DepthNormals = 2 }
    public enum TextAnchor { UpperRight = 2 }
    public enum FontStyle { }

    public class Camera : Behaviour
    {
        public float orthographicSize = 5f;
        public int cullingMask = -1;
        public CameraClearFlags clearFlags = CameraClearFlags.Skybox;
        public DepthTextureMode depthTextureMode;

        public static Camera main
        {
            get
            {
                foreach (Camera cam in allCameras)
                    if (cam.gameObject.tag == "MainCamera") return cam;
                return null;
            }
        }

        public static Camera[] allCameras
        {
            get { return Array.FindAll(Object.FindObjectsOfType<Camera>(), c => c.isActiveAndEnabled); }
        }
    }

    public class Canvas : Behaviour { public Camera worldCamera; }
    public class CanvasGroup : Behaviour { public float alpha = 1f; }

    /// <summary>
    /// Always true in this stub; Unity's value depends on the device.
    /// </summary>
    public class Shader : Object { public bool isSupported { get { return true; } } }

    public class Material : Object
    {
        public Shader shader;
        public Material(Shader shader) { this.shader = shader; }
        /// <summary>
        /// These three setters store nothing, so no material property is kept, unlike Unity's
        /// Material.
        /// </summary>
        public void SetColor(string name, Color value) { }
        public void SetFloat(string name, float value) { }
        public void SetVector(string name, Vector4 value) { }
    }

    public class Texture : Object
    {
        public int width { get; set; }
        public int height { get; set; }
        public FilterMode filterMode { get; set; }
    }

    public class Texture2D : Texture { }

    public class RenderTexture : Texture
    {
        public RenderTextureFormat format { get; set; }

        public static RenderTexture GetTemporary(int width, int height, int depthBuffer, RenderTextureFormat format)
        {
            return new RenderTexture { width = width, height = height, format = format };
        }

        public static void ReleaseTemporary(RenderTexture temp) { }
    }

    public static class Graphics
    {
        public static void Blit(Texture source, RenderTexture dest) { }
        public static void Blit(Texture source, RenderTexture dest, Material mat, int pass) { }
    }

    public class Sprite : Object { }

    public class SpriteRenderer : Component
    {
        public Sprite sprite;
        public Color color = Color.white;
    }

    public static class ScreenCapture
    {
        public static void CaptureScreenshot(string filename) { Host.Report("screenshot: " + filename); }
    }

    public class Font : Object { }

    public class GUIStyleState { public Color textColor; }

    public class GUIStyle
    {
        public TextAnchor alignment;
        public int fontSize;
        public GUIStyleState normal = new GUIStyleState();
    }

    public static class GUI
    {
        public static void Label(Rect position, string text, GUIStyle style) { Host.Report("label: " + text); }
    }
}
