/*
 * Lets any script toggle the blur component through a static handle. The most recently awakened
 * instance wins, and calls do nothing before one exists.
 */
using UnityEngine;
using UnityStandardAssets.ImageEffects;

public class BlurScreen : MonoBehaviour
{
    private static BlurScreen Instance;
    public BlurOptimized m_blur;

    private void Awake()
    {
        Instance = this;
    }

    public static void Activate(bool p_activate)
    {
        if (Instance != null)
        {
            Instance.m_blur.enabled = p_activate;
        }
    }
}
