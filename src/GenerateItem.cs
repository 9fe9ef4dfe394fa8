/*
 * Spawns m_number copies of a UI item at random points within m_radius of an anchor, using a
 * coroutine.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class GenerateItem : MonoBehaviour
{
    public GameObject m_item;
    public Transform m_parent;
    public RectTransform m_transform;
    public float m_radius;
    public int m_number;
    public void Generate()
    {
        StartCoroutine(CoroutineGeneration());
    }

    public IEnumerator CoroutineGeneration()
    {
        for (int i = 0; i < m_number; i++)
        {
            // Waits 0.1 s before every tenth item, including the first, so 25 items arrive in
            // three batches.
            if (i % 10 == 0)
            {
                yield return new WaitForSeconds(0.1f);
            }
            GameObject item = Instantiate(m_item, m_parent, false);
            item.GetComponent<RectTransform>().anchoredPosition = m_transform.anchoredPosition + Random.insideUnitCircle * m_radius;
        }
        yield break;
    }
}
