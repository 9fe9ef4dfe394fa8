/*
 * Hands out ad rewards from a shuffled deck kept on the user's data. Claim stamps the watch time,
 * deals a new deck when the stack is empty, pops the first value and credits it.
 */
using System.Collections.Generic;
using UnityEngine;
using System.Linq;

public class AdRewardSystem : MonoBehaviour
{
    private static AdRewardSystem Instance;
    /// <summary>
    /// A freshly dealt deck of these eight values pays 900 across its eight claims, with the single
    /// 200 at a random position.
    /// </summary>
    private static int[] adRewardTemplate = { 100, 100, 100, 100, 100, 100, 100, 200 };

    private static int lastWatched;

    public static int TimeSinceLastWatched
    {
        // lastWatched starts at 0, so before any claim this equals the raw timestamp.
        get { return Obdevel.Utils.Timestamp() - lastWatched; }
    }

    void Awake()
    {
        if (Instance == null)
        {
            Instance = this;
            NotificationSystem.Subscribe(this);
        }
    }

    public static int Claim()
    {
        lastWatched = Obdevel.Utils.Timestamp();

        int claim = 0;
        if (Obdevel.Game.User.m_adRewardStack.Count == 0)
        {
            NewAdRewardStack();
        }
        claim = Obdevel.Game.User.m_adRewardStack[0];
        Obdevel.Game.User.m_adRewardStack.RemoveAt(0);
        Obdevel.Game.User.AddCurrency(claim);
        Obdevel.Game.User.m_adRewardCounter++;
        return claim;
    }

    public static void NewAdRewardStack()
    {
        System.Random rnd = new System.Random();
        int[] adRewards = adRewardTemplate.OrderBy(x => rnd.Next()).ToArray();
        Obdevel.Game.User.m_adRewardStack.Clear();
        Obdevel.Game.User.m_adRewardStack.AddRange(adRewards);
    }
}
