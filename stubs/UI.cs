// Stand-in for Unity's UI package (UnityEngine.UI): Text, Image, Slider and CanvasScaler keep their
// values so the host can print what the screen shows; nothing is drawn.
namespace UnityEngine.UI
{
    public class VertexHelper
    {
        public void Clear() { }
    }

    public class Graphic : MonoBehaviour
    {
        public Color color = Color.white;
        public Material material;

        public virtual void SetMaterialDirty() { }
        public virtual void SetVerticesDirty() { }
        protected virtual void OnPopulateMesh(VertexHelper vh) { }
        protected virtual void Awake() { }
        protected virtual void OnDestroy() { }
    }

    public class Text : Graphic
    {
        string m_Text = string.Empty;

        public virtual string text { get { return m_Text; } set { m_Text = value ?? string.Empty; } }
        public TextAnchor alignment;
        public Font font;
        public int fontSize = 14;
        public FontStyle fontStyle;
        public bool resizeTextForBestFit;
        public int resizeTextMaxSize = 40;
        public int resizeTextMinSize = 10;
        public bool supportRichText = true;
    }

    public class Image : Graphic
    {
        public Sprite sprite;
    }

    public class Slider : MonoBehaviour
    {
        public float value;
    }

    public class CanvasScaler : MonoBehaviour
    {
        public Vector2 referenceResolution = new Vector2(800f, 600f);
    }
}
