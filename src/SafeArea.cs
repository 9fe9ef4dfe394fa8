/*
 * On start, insets this RectTransform by the screen's safe-area margins, scaled by the reference
 * resolution's short-to-long ratio, with 32 taken off the bottom and no top inset.
 */
using UnityEngine;

public class SafeArea : MonoBehaviour
{
    void Start()
    {
        Rect safeArea = Screen.safeArea;
        // Needs a CanvasScaler on this object or a parent.
        Vector2 refRes = GetComponentInParent<UnityEngine.UI.CanvasScaler>().referenceResolution;

        // E.g. a 1080x1920 reference gives 0.5625.
        var ratio = Mathf.Min(refRes.x, refRes.y) / Mathf.Max(refRes.x, refRes.y);
        
        float left = safeArea.x * ratio;
        float right = (Screen.width - safeArea.width - safeArea.x) * ratio;
        float bottom = (Screen.height - safeArea.height - safeArea.y) * ratio;
        float top = 0f;

        bottom = Mathf.Max(0f, bottom - 32f);
        top = Mathf.Max(0f, top - 32f);

        RectTransform rect = GetComponent<RectTransform>();
        rect.offsetMin = new Vector2(left, top);
        rect.offsetMax = new Vector2(-right, -bottom);
    }
}
