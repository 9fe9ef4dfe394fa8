/*
 * Starts the object's current Animator state and its Animation clip at a random point, so copies
 * begin out of step. Either component is looked up on the object when it is not assigned.
 */
using UnityEngine;

public class OffsetStartAnimation : MonoBehaviour 
{
	public Animator m_animator;
	public Animation m_animation;
	
	private void Start()
	{
		if (m_animator == null)
			m_animator = GetComponent<Animator>();
		if (m_animation == null)
			m_animation = GetComponent<Animation>();
		
		if (m_animator != null)
		{
			AnimatorStateInfo info = m_animator.GetCurrentAnimatorStateInfo(0);
			m_animator.Play(info.fullPathHash, -1, Random.Range(0f, 1f));
		}
		
		if (m_animation != null)
		{
			m_animation.Stop();
			m_animation[m_animation.clip.name].normalizedTime = Random.Range(0f, 1f);
			m_animation.Play();
		}
	}
}
