using UnityEngine;

public class OpenUrl : MonoBehaviour
{
    public string m_url;
    public string m_urlAndroid;

    public bool m_disableEmptyUrl = false;

    void Awake()
    {
        if (m_disableEmptyUrl)
        {
            string s = m_url;
#if UNITY_ANDROID
            s = m_urlAndroid;
#endif
            if (string.IsNullOrEmpty(s))
            {
                Destroy(gameObject);
            }
        }
    }

    public void Open()
    {
        string s = m_url;
#if UNITY_ANDROID
        if (!string.IsNullOrEmpty(m_urlAndroid)) {
            s = m_urlAndroid;
        }
#endif
        Application.OpenURL(s);
    }
}
