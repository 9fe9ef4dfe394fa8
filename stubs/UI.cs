// Stand-in for Unity's UI package (UnityEngine.UI): Text, Image, Slider and CanvasScaler keep their
// values so the host can print what the screen shows; nothing is drawn. A Button keeps its calls as a
// scene file's persistent calls do.
using System;
using System.Collections.Generic;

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

    public class Button : MonoBehaviour
    {
        [Serializable]
        public class PersistentCall
        {
            public Object m_Target;
            public string m_MethodName;
        }

        /// <summary>The calls are kept as a target and a method name, so Instantiate points a copy's calls at the copied targets.</summary>
        [Serializable]
        public class ButtonClickedEvent
        {
            public List<PersistentCall> m_Calls = new List<PersistentCall>();

            /// <summary>What the editor writes into a scene file for a call.</summary>
            public void AddPersistentListener(Action call)
            {
                m_Calls.Add(new PersistentCall { m_Target = (Object)call.Target, m_MethodName = call.Method.Name });
            }

            public void Invoke()
            {
                foreach (PersistentCall call in m_Calls.ToArray())
                    if (call.m_Target is Component target && target) Host.Call(target, call.m_MethodName);
            }
        }

        public ButtonClickedEvent onClick = new ButtonClickedEvent();
    }
}
