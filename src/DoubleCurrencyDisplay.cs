/*
 * On wake, destroys its own object unless the user owns skin 35.
 */
using UnityEngine;
using UnityEngine.UI;

public class DoubleCurrencyDisplay : MonoBehaviour
{
    private void Awake()
    {
        if (!Obdevel.Game.User.m_skins.Contains(35))
        {
            Destroy(gameObject);
        }
    }
}
