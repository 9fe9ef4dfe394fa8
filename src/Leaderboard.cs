/*
 * A button handler that opens the platform leaderboard through SocialGameSystem.
 */
using UnityEngine;

public class Leaderboard : MonoBehaviour {
	public void Open()
	{
		SocialGameSystem.ShowLeaderboard();
	}
}
