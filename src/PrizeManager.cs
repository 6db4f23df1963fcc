/*
 * Builds the lists of rewards that can be handed out: three stored boosts, three in-game boosts
 * and three coin amounts. Each SinglePrize pairs a display name and sprite with a giveOneAction
 * callback. Given a count, the callback sends an analytics event and adds to a PlayerPrefs
 * integer. Boost names, sprites and storage keys come from OverRideEvents by boost id 1 to 3, and
 * each id also picks slot id minus one of the matching sprite array. Nothing is granted or stored
 * until a caller invokes a prize's callback.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

class PrizeManager
{
    /// <summary>
    /// Builds a fresh three-element array on each call. Slot n-1 holds the sprite OverRideEvents
    /// returns for boost id n, with the ReferanceHandler bottom-bar sprite at the same slot passed
    /// alongside. Both singleton instances must exist before this runs, and BottonBarBoostSprits
    /// needs at least three entries.
    /// </summary>
    public static Sprite[] GetNonPlayObjectSprites()
    {
        return new Sprite[]
{
            OverRideEvents.instance.GetBoostSprite(1,ReferanceHandler.instance.BottonBarBoostSprits[0])
,            OverRideEvents.instance.GetBoostSprite(2,ReferanceHandler.instance.BottonBarBoostSprits[1])
,            OverRideEvents.instance.GetBoostSprite(3,ReferanceHandler.instance.BottonBarBoostSprits[2])
                    };
    }

    /// <summary>
    /// Same layout as GetNonPlayObjectSprites, but it uses the in-game boost lookup and
    /// InGameBoostSprits, so boost id 2 maps to slot 1 of that list.
    /// </summary>
    public static Sprite[] GetInGamePlayObjectSprites()
    {
        return new Sprite[]
{
            OverRideEvents.instance.GetBoostPSprite(1,ReferanceHandler.instance.InGameBoostSprits[0])
,            OverRideEvents.instance.GetBoostPSprite(2,ReferanceHandler.instance.InGameBoostSprits[1])
,            OverRideEvents.instance.GetBoostPSprite(3,ReferanceHandler.instance.InGameBoostSprits[2])
                    };
    }

    /// <summary>
    /// Returns the three stored boosts in id order 1, 2, 3, so each list index plus one equals the
    /// boost id behind its name, sprite and key. The sprite array is rebuilt once per prize.
    /// </summary>
    public static List<SinglePrize> GetNonPlayObjectsBoosts()
    {
        var all = new List<SinglePrize>();

        int brush_id = 1;
        SinglePrize brush = new SinglePrize();
        brush.Name = OverRideEvents.instance.GetBoostName(brush_id);
        brush.BoostSprite = GetNonPlayObjectSprites()[brush_id - 1];
        // The lambda captures the local id, so later calls still address boost 1. It sends the
        // analytics event with the raw count first. It then reads the current total under the
        // boost's key (PlayerPrefs gives 0 for a missing key) and writes back the sum; e.g. stored
        // 2 with i = 3 leaves 5.
        brush.giveOneAction = (i) =>
        {
            ServerEventsAnalytics.SendEvent(ServerEventsAnalytics.EVENT_ID.BOOSTER_GAIN, i);
            PlayerPrefs.SetInt(OverRideEvents.instance.GetBoostKey(brush_id)
                , PlayerPrefs.GetInt(OverRideEvents.instance.GetBoostKey(brush_id)) + i);
        };

        int hammer_id = 2;
        SinglePrize hammer = new SinglePrize();
        hammer.Name = OverRideEvents.instance.GetBoostName(hammer_id);
        hammer.BoostSprite = GetNonPlayObjectSprites()[hammer_id - 1];
        hammer.giveOneAction = (i) =>
        {
            ServerEventsAnalytics.SendEvent(ServerEventsAnalytics.EVENT_ID.BOOSTER_GAIN, i);
            PlayerPrefs.SetInt(OverRideEvents.instance.GetBoostKey(hammer_id)
                , PlayerPrefs.GetInt(OverRideEvents.instance.GetBoostKey(hammer_id)) + i);
        };

        int wand_id = 3;
        SinglePrize wand = new SinglePrize();
        wand.Name = OverRideEvents.instance.GetBoostName(wand_id);
        wand.BoostSprite = GetNonPlayObjectSprites()[wand_id - 1];
        wand.giveOneAction = (i) =>
        {
            ServerEventsAnalytics.SendEvent(ServerEventsAnalytics.EVENT_ID.BOOSTER_GAIN, i);
            PlayerPrefs.SetInt(OverRideEvents.instance.GetBoostKey(wand_id)
                , PlayerPrefs.GetInt(OverRideEvents.instance.GetBoostKey(wand_id)) + i);
        };

        all.Add(brush);
        all.Add(hammer);
        all.Add(wand);
        return all;
    }

    /// <summary>
    /// Mirrors GetNonPlayObjectsBoosts but goes through the in-game boost names, sprites and keys.
    /// Ids 1 to 3 here therefore address a separate set of stored counters from the same ids there.
    /// </summary>
    public static List<SinglePrize> GetPlayObjectsBoosts()
    {
        var all = new List<SinglePrize>();

        int missle_id = 1;
        SinglePrize missle = new SinglePrize();
        missle.Name = OverRideEvents.instance.GetBoostPName(missle_id);
        missle.BoostSprite = GetInGamePlayObjectSprites()[missle_id - 1];
        missle.giveOneAction = (i) =>
        {
            ServerEventsAnalytics.SendEvent(ServerEventsAnalytics.EVENT_ID.BOOSTER_GAIN, i);
            PlayerPrefs.SetInt(OverRideEvents.instance.GetBoostPKey(missle_id)
                , PlayerPrefs.GetInt(OverRideEvents.instance.GetBoostPKey(missle_id)) + i);
        };

        int bomb_id = 2;
        SinglePrize bomb = new SinglePrize();
        bomb.Name = OverRideEvents.instance.GetBoostPName(bomb_id);
        bomb.BoostSprite = GetInGamePlayObjectSprites()[bomb_id - 1];
        bomb.giveOneAction = (i) =>
        {
            ServerEventsAnalytics.SendEvent(ServerEventsAnalytics.EVENT_ID.BOOSTER_GAIN, i);
            PlayerPrefs.SetInt(OverRideEvents.instance.GetBoostPKey(bomb_id)
                   , PlayerPrefs.GetInt(OverRideEvents.instance.GetBoostPKey(bomb_id)) + i);
        };

        int disco_id = 3;
        SinglePrize discoball = new SinglePrize();
        discoball.Name = OverRideEvents.instance.GetBoostPName(disco_id);
        discoball.BoostSprite = GetInGamePlayObjectSprites()[disco_id - 1];
        discoball.giveOneAction = (i) =>
        {
            ServerEventsAnalytics.SendEvent(ServerEventsAnalytics.EVENT_ID.BOOSTER_GAIN, i);
            PlayerPrefs.SetInt(OverRideEvents.instance.GetBoostPKey(disco_id)
                , PlayerPrefs.GetInt(OverRideEvents.instance.GetBoostPKey(disco_id)) + i);
        };

        all.Add(missle);
        all.Add(bomb);
        all.Add(discoball);
        return all;
    }

    /// <summary>
    /// Picks one of two fixed coin tables depending on whether IAP is reported active: 5, 10 and 5
    /// coins, or otherwise 2, 3 and 5. Each entry's name is hard-coded text matching the amount its
    /// callback adds.
    /// </summary>
    public static List<SinglePrize> GetCoins()
    {
        var all = new List<SinglePrize>();

        if (AnalyticsHandler.instance.IsIAPActive())
        {
            SinglePrize first = new SinglePrize();
            first.Name = "5 Coins";
            first.BoostSprite = ReferanceHandler.instance.Coin;
            first.giveOneAction = (i) =>
            {
                // Every coin amount is scaled by the callback's count: i = 3 here sends 15 to
                // analytics and adds 15 to the stored 'cur' total.
                ServerEventsAnalytics.SendEvent(ServerEventsAnalytics.EVENT_ID.COIN_GAIN, 5 * i);
                PlayerPrefs.SetInt("cur", PlayerPrefs.GetInt("cur") + 5 * i);

                // The stored total changes even when no Common instance exists; the refresh only
                // updates the live display when one is present.
                if (Common.instance != null)
                {
                    Common.instance.RefreshCurrency(5 * i, false);
                }
            };

            SinglePrize second = new SinglePrize();
            second.Name = "10 Coins";
            second.BoostSprite = ReferanceHandler.instance.Coin;
            second.giveOneAction = (i) =>
            {
                ServerEventsAnalytics.SendEvent(ServerEventsAnalytics.EVENT_ID.COIN_GAIN, 10 * i);
                PlayerPrefs.SetInt("cur", PlayerPrefs.GetInt("cur") + 10 * i);

                if (Common.instance != null)
                {
                    Common.instance.RefreshCurrency(10 * i, false);
                }
            };

            SinglePrize third = new SinglePrize();
            third.Name = "5 Coins";
            third.BoostSprite = ReferanceHandler.instance.Coin;
            third.giveOneAction = (i) =>
            {
                ServerEventsAnalytics.SendEvent(ServerEventsAnalytics.EVENT_ID.COIN_GAIN, 5 * i);
                PlayerPrefs.SetInt("cur", PlayerPrefs.GetInt("cur") + 5 * i);

                if (Common.instance != null)
                {
                    Common.instance.RefreshCurrency(5 * i, false);
                }
            };

            all.Add(first);
            all.Add(second);
            all.Add(third);
        }
        else
        {
            // Same callback shape as the first table, with smaller amounts; only the third entry,
            // 5 coins, appears in both tables.
            SinglePrize first = new SinglePrize();
            first.Name = "2 Coins";
            first.BoostSprite = ReferanceHandler.instance.Coin;
            first.giveOneAction = (i) =>
            {
                ServerEventsAnalytics.SendEvent(ServerEventsAnalytics.EVENT_ID.COIN_GAIN, 2 * i);
                PlayerPrefs.SetInt("cur", PlayerPrefs.GetInt("cur") + 2 * i);

                if (Common.instance != null)
                {
                    Common.instance.RefreshCurrency(2 * i, false);
                }
            };

            SinglePrize second = new SinglePrize();
            second.Name = "3 Coins";
            second.BoostSprite = ReferanceHandler.instance.Coin;
            second.giveOneAction = (i) =>
            {
                ServerEventsAnalytics.SendEvent(ServerEventsAnalytics.EVENT_ID.COIN_GAIN, 3 * i);
                PlayerPrefs.SetInt("cur", PlayerPrefs.GetInt("cur") + 3 * i);

                if (Common.instance != null)
                {
                    Common.instance.RefreshCurrency(3 * i, false);
                }
            };

            SinglePrize third = new SinglePrize();
            third.Name = "5 Coins";
            third.BoostSprite = ReferanceHandler.instance.Coin;
            third.giveOneAction = (i) =>
            {
                ServerEventsAnalytics.SendEvent(ServerEventsAnalytics.EVENT_ID.COIN_GAIN, 5 * i);
                PlayerPrefs.SetInt("cur", PlayerPrefs.GetInt("cur") + 5 * i);

                if (Common.instance != null)
                {
                    Common.instance.RefreshCurrency(5 * i, false);
                }
            };

            all.Add(first);
            all.Add(second);
            all.Add(third);
        }
        return all;
    }
}

/// <summary>
/// Data holder filled by PrizeManager. giveOneAction takes how many units of the prize to grant.
/// </summary>
public class SinglePrize
{
    public string Name;
    public Sprite BoostSprite;
    public Action<int> giveOneAction;
}
