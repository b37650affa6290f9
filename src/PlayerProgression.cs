/*
 * Holds the player's session progression in static state: currency and experience totals, level
 * and league thresholds from login, owned cars, track-editor blocks and class levels. Init copies
 * the login result and must run before the level, league and stats members, which read Levels,
 * LeagueRanks and the stats client it creates. Local changes go through UpdateStats, which adds
 * the deltas, raises OnStatsUpdate and sends them to the backend. Backend updates overwrite the
 * totals through OnPlayerUpdatedEventHandler, which then checks for a level-up. A level-up grants
 * the current level's rewards, raises LevelUpEvent and recomputes class levels from
 * ProgressionUnlocks.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;
using RaceCentral.Azure.Models;
using RaceCentral.Trackeditor;

public static class PlayerProgression
{
    /// <summary>
    /// Replaced by Load only when the saved data has a tour; otherwise the previous value stays.
    /// </summary>
    public static ActiveTourData ActiveTour;
    public delegate void LevelUpHandler(List<LevelReward> rewards, StatsTransaction transaction);
    public static event LevelUpHandler LevelUpEvent;

    public delegate void StatsUpdateHandler(StatsTransaction change, StatsTransaction oldAmount);
    public static event StatsUpdateHandler OnStatsUpdate;

    // These caps may be generated in backend and sent to client, and stored here during a session
    public static List<LevelCap> Levels { get; private set; }
    public static List<LeagueRankCap> LeagueRanks { get; private set; }

    public static List<LevelReward> LevelRewards { get; private set; }
    public static bool Initialized { get; set; }

    /// <summary>
    /// Index of the highest cap whose ExperienceNeeded the player has reached, scanning up from
    /// index 1 and stopping at the first unmet cap, so caps are expected in ascending order. E.g.
    /// caps 0, 100 and 250 with 120 experience give level 1. Index 0 is the floor and is returned
    /// even if its threshold isn't met.
    /// </summary>
    public static int CurrentUserLevel
    {
        get
        {
            int lvl = 0;
            for (int i = 0; i < Levels.Count; i++)
            {
                int nextIndex = i + 1;
                if (nextIndex < Levels.Count)
                {
                    if( Experience >= Levels.Select(x => x.ExperienceNeeded).ToList()[nextIndex] )
                    {
                        lvl = nextIndex;
                    }
                    else
                    {
                        break;
                    }
                }
            }
                        
            return lvl;
        }
    }

    public static int CurrentUserNextLevel
    {
        get
        {
            int nextLevel = CurrentUserLevel + 1;
            // Clamped to Levels.Count, not the last index: with three caps, a player at level 2
            // gets 3.
            if (nextLevel >= Levels.Count)
            {
                nextLevel = Levels.Count;
            }
            return nextLevel;
        }
    }

    /// <summary>
    /// Same scan as CurrentUserLevel, but for a given experience amount instead of the player's
    /// own.
    /// </summary>
    public static int GetPlayerLevel(int exp)
    {
        int lvl = 0;
        for (int i = 0; i < Levels.Count; i++)
        {
            int nextIndex = i + 1;
            if (nextIndex < Levels.Count)
            {
                if (exp >= Levels.Select(x => x.ExperienceNeeded).ToList()[nextIndex])
                {
                    lvl = nextIndex;
                }
                else
                {
                    break;
                }
            }
        }
        
        return lvl;
    }
    
    /// <summary>
    /// Returns the LeagueIndex stored on the highest reached rank, not its list position. Below the
    /// second rank's threshold it returns 0 whatever the first rank's LeagueIndex is.
    /// </summary>
    public static int PlayerCurrentLeague
    {
        get
        {
            int league = 0;

            for (int i = 0; i < LeagueRanks.Count; i++)
            {
                int nextIndex = i + 1;
                if (nextIndex < LeagueRanks.Count)
                {
                    if (LeaguePoints >= LeagueRanks[nextIndex].LeaguePointsNeeded)
                    {
                        league = LeagueRanks[nextIndex].LeagueIndex;
                    }
                    else
                    {
                        break;
                    }
                }
            }

            return league;
        }
    }

    public static int Experience { get; private set; }
    public static int LeaguePoints { get; private set; }
    public static int Tickets { get; private set; }
    public static int Coins { get; private set; }
    public static int StreetClassLevel {get; set; }
    public static int RallyClassLevel {get; set; }
    public static int RaceClassLevel {get; set; }
    public static int TrackEditorLevel {get; set; }
    public static string LastUsedCar { get; set; }
    public static string CarRentedEventId { get; set; }
    private static RaceCentralClient.StatsApi BackendStats;
    /// <summary>
    /// UpdateStats appends each transaction it sends here; nothing in this class removes entries.
    /// </summary>
    public static List<StatsTransaction> DeliveryCache = new List<StatsTransaction>();

    public static List<CarData> PurchasedCars = new List<CarData>();
    public static List<string> UnlockedCars = new List<string>();
    public static List<TrackBlockData> TrackeditorBlocks = new List<TrackBlockData>();
    /// <summary>
    /// Level already rewarded; a level-up runs only when CurrentUserLevel rises above it.
    /// </summary>
    private static int previousLevel = 0;

    public static void Init(LoginPlayerResult result)
    {
        // Only the first call applies.
        if(!Initialized)
        {
            Coins = result.Player.Coins;
            Tickets = result.Player.Tickets;
            Experience = result.Player.Experience;
            LeaguePoints = result.Player.LeaguePoints;

            // Levels must be set before ProgressionUnlocks first initializes, because that class
            // reads its track-editor unlock levels from Levels through GetLevelsForType.
            Levels = result.LevelCaps;

            LeagueRanks = result.LeagueRankCaps;
            ProgressionUnlocks.InitUnlocks();
            // A returning player's class and track-editor levels follow from the unlocks.
            CheckClassLevels();

            Initialized = true;

            // Starting from the login level means a returning player is not rewarded again for
            // levels earned earlier.
            previousLevel = CurrentUserLevel;

            // UpdateStats uses this client, so stats changes made before Init find it unset.
            BackendStats = new RaceCentralClient.StatsApi();
        }
    }
    /// <summary>
    /// The backend values overwrite the local totals rather than adding to them. RaceCentralClient
    /// calls it with each pushed or posted player before it raises OnPlayerUpdateEvent, so the
    /// event's subscribers read the new totals.
    /// </summary>
    public static void OnPlayerUpdatedEventHandler(Player value)
    {
        Experience = value.Experience;
        LeaguePoints = value.LeaguePoints;
        Tickets = value.Tickets;
        Coins = value.Coins;

        // Runs after the totals are overwritten, so the level check uses the backend experience.
        CheckLevelProgression(value);
    }
    public static void Load(PlayerData playerData)
    {
        if(playerData != null)
        {
            // Each saved field replaces the current one only when present, so missing fields keep
            // their in-memory values; CarRentedEventId is copied even when null.
            if(playerData.PurchasedCars != null)
                PurchasedCars = playerData.PurchasedCars;

            if (!string.IsNullOrEmpty(playerData.LastUsedCar))
                LastUsedCar = playerData.LastUsedCar;

            if (playerData.TrackeditorBlocks != null)
                TrackeditorBlocks = playerData.TrackeditorBlocks;

            if (playerData.ActiveTourData != null)
                ActiveTour = playerData.ActiveTourData;
            CarRentedEventId = playerData.CarRentedEventId;
        }
        else
        {
            //Create a new BaseData that will set defaults
            BaseData baseData = new BaseData();
            // Appends to the existing list instead of replacing it, so calling Load(null) twice
            // adds the default car twice.
            PurchasedCars.Add(baseData.GetDefaultCar());
            LastUsedCar = baseData.LastUsedCar;
            TrackeditorBlocks = baseData.TrackeditorBlocks;
        }

        
    }

    /// <summary>
    /// Transaction values are deltas added to the totals, and a null transaction does nothing.
    /// Experience added here does not run the level check; that happens through
    /// OnPlayerUpdatedEventHandler or CheckLevelProgression.
    /// </summary>
    public static void UpdateStats(StatsTransaction transaction, StatsChangeType changeType = StatsChangeType.Undefined, Item currencyType = Item.Undefined)
    {
        if(transaction != null)
        {
            // Snapshot of the totals before the change, so OnStatsUpdate handlers can show old and
            // new amounts.
            StatsTransaction oldAmount = new StatsTransaction(Coins, Tickets, Experience, LeaguePoints);

            Coins += transaction.Coins;
            Tickets += transaction.Tickets;
            Experience += transaction.Experience;
            LeaguePoints += transaction.LeaguePoints;

            if(transaction.Coins != 0 || transaction.Tickets != 0)
            {
                SoundManager.instance.PlayCashRegister();
            }
           

            if (OnStatsUpdate != null)
                OnStatsUpdate(transaction, oldAmount);

            DeliveryCache.Add(transaction);
            BackendStats.UpdateStats(transaction, changeType, currencyType);
        }
    }

    public static void ResetLevel()
    {
        // With previousLevel at 0, the next CheckLevelProgression at any level above 0 runs
        // LevelUp once and grants only the current level's rewards.
        previousLevel = 0;
    }

    public static void CheckLevelProgression(Player value)
    {
        // Gaining several levels at once still runs LevelUp once, which grants only the rewards of
        // the level reached: going from 2 to 4 skips level 3's rewards.
        if(CurrentUserLevel > previousLevel)
        {
            LevelUp();
        }
    }

    /// <summary>
    /// Splits a flags value into single flags in a fixed order, e.g. Money and Tickets together
    /// give [Money, Tickets]; LevelUp lists rewards in this order.
    /// </summary>
    private static LevelRewardType[] GetRewards(LevelRewardType reward)
    {
        List<LevelRewardType> rew = new List<LevelRewardType>();

        if ((reward & LevelRewardType.Car) == LevelRewardType.Car)
            rew.Add(LevelRewardType.Car);
        if ((reward & LevelRewardType.Money) == LevelRewardType.Money)
            rew.Add(LevelRewardType.Money);
        if ((reward & LevelRewardType.TrackTheme) == LevelRewardType.TrackTheme)
            rew.Add(LevelRewardType.TrackTheme);
        if ((reward & LevelRewardType.TrackBlock) == LevelRewardType.TrackBlock)
            rew.Add(LevelRewardType.TrackBlock);
        if ((reward & LevelRewardType.TrackSizeUpgrade) == LevelRewardType.TrackSizeUpgrade)
            rew.Add(LevelRewardType.TrackSizeUpgrade);
        if ((reward & LevelRewardType.Tickets) == LevelRewardType.Tickets)
            rew.Add(LevelRewardType.Tickets);

        return rew.ToArray();
    }

    public static bool ContainsReward(LevelCap cap, LevelRewardType type)
    {
        // The cap stores its reward flags as an int, so the enum is cast before comparing; the
        // result is true only when every bit of type is set.
        return (cap.LevelRewardType & (int)type) == (int)type;
    }

    /// <summary>
    /// Returns list positions, which are the level numbers CurrentUserLevel uses;
    /// ProgressionUnlocks takes its track-editor unlock levels from this.
    /// </summary>
    public static int[] GetLevelsForType(LevelRewardType type)
    {
        int index = 0;
        List<int> levels = new List<int>();
        foreach (var levelCap in Levels)
        {
            if (ContainsReward(levelCap, type))
            {
                levels.Add(index);
            }

            index++;
        }

        return levels.ToArray();
    }

    private static void LevelUp()
    {
        int curLvl = CurrentUserLevel;

        // Rewards come from the cap at the new level's index.
        LevelRewardType[] rewards = GetRewards((LevelRewardType)Levels[curLvl].LevelRewardType);
        int moneyReward = 0;
        int ticketsReward = 0;
        List<LevelReward> rewardsToDisplay = new List<LevelReward>();

        for (int i = 0; i < rewards.Length; i++)
        {
            LevelReward levelReward = new LevelReward();
            levelReward.LevelRewardType = rewards[i];

            switch (levelReward.LevelRewardType)
            {
                case LevelRewardType.Car:
                    break;
                case LevelRewardType.Money:
                    // Level 1 pays 1000 and other levels pay 200 per level, so level 3 pays 600
                    // and level 5 also pays 1000.
                    if (curLvl == 1)
                    {
                        moneyReward = 1000;
                    }
                    else
                    {
                        moneyReward = CurrentUserLevel * 200;
                    }
                    levelReward.RewardValue = moneyReward;
                    break;
                case LevelRewardType.Tickets:
                    ticketsReward = 5;
                    levelReward.RewardValue = ticketsReward;
                    break;
                case LevelRewardType.TrackBlock:
                    levelReward.TrackBlockSprite = RandomTrackBlockNum();
                    levelReward.TrackBlockType = RandomTrackTheme();
                    // Adds one piece only when an inventory entry with this code and theme already
                    // exists.
                    AddNewTrackBlock(levelReward.TrackBlockSprite, levelReward.TrackBlockType, 1);
                    break;
                case LevelRewardType.TrackSizeUpgrade:
                    // CheckClassLevels at the end of this method resets and recomputes
                    // TrackEditorLevel from the unlock tables.
                    TrackEditorLevel ++;
                    break;
                case LevelRewardType.TrackTheme:

                    break;
            }
            
            rewardsToDisplay.Add(levelReward);
        }

        // Recorded before UpdateStats and the event, so a level check made from those calls does
        // not run LevelUp again.
        previousLevel = CurrentUserLevel;

        // The money and tickets are applied once, here: UpdateStats adds them and sends them to the
        // backend. The handlers get the same transaction to show.
        StatsTransaction transaction = new StatsTransaction(moneyReward,ticketsReward,0,0);
        UpdateStats(transaction);
        if (LevelUpEvent != null)
            LevelUpEvent(rewardsToDisplay, transaction);
        // Handlers that keep the list see it empty after they return, so they must copy what they
        // need.
        rewardsToDisplay.Clear();

        CheckClassLevels();
    }

    private static void CurrencyCallback(Bellaria.Azure.Result<Player> result)
    {
        Debug.Log("test, timestamp: " + Time.timeSinceLevelLoad);
    }

    /// <summary>
    /// Classes other than Street, Rally and Race give 0.
    /// </summary>
    public static int GetClassLevel(CarClass paramCarClass)
    {
        int toReturn = 0;
        switch (paramCarClass)
        {
            case CarClass.Street :
                toReturn = StreetClassLevel;
                break;
            case CarClass.Rally :
                toReturn = RallyClassLevel;
                break;
            case CarClass.Race :
                toReturn = RaceClassLevel;
                break;
        }
        
        return toReturn;
    }

    /// <summary>
    /// Resets all four levels to 0, then counts the unlock keys from level 0 up to the current
    /// level, so repeated calls don't accumulate. E.g. street keys 1, 2, 3, 4 and 8 at player level
    /// 5 give street class level 4.
    /// </summary>
    public static void CheckClassLevels()
    {
        StreetClassLevel = 0;
        RallyClassLevel = 0;
        RaceClassLevel = 0;
        TrackEditorLevel = 0;

        for(int i = 0; i <= CurrentUserLevel; i++)
        {
            if(ProgressionUnlocks.StreetClassUnlocks.ContainsKey(i))
            {
                StreetClassLevel ++;
            }

            if(ProgressionUnlocks.RallyClassUnlocks.ContainsKey(i))
            {
                RallyClassLevel ++;
            }

            if(ProgressionUnlocks.RaceClassUnlocks.ContainsKey(i))
            {
                RaceClassLevel ++;
            }

            if(ProgressionUnlocks.TrackeditorClassUnlocks.ContainsKey(i))
            {
                TrackEditorLevel++;
            }
        }
    }

    /// <summary>
    /// Same scan as PlayerCurrentLeague, but for a given league point amount.
    /// </summary>
    public static int GetLeagueIndex(int lp)
    {
        int league = 0;

        for (int i = 0; i < LeagueRanks.Count; i++)
        {
            int nextIndex = i + 1;
            if (nextIndex < LeagueRanks.Count)
            {
                if ( lp >= LeagueRanks[nextIndex].LeaguePointsNeeded)
                {
                    league = LeagueRanks[nextIndex].LeagueIndex;
                }
                else
                {
                    break;
                }
            }
        }

        return league;
    }

    public static void AddNewTrackBlock(int paramBlockNum, int paramBlockType, int paramNumOfPieces = 1)
    {
        // Every matching entry is incremented; with no match nothing is added, because no new
        // entry is created.
        for (int i = 0; i < TrackeditorBlocks.Count; i++)
        {
            if(TrackeditorBlocks[i].Code == paramBlockNum && TrackeditorBlocks[i].Type == paramBlockType)
            {
                TrackeditorBlocks[i].Own += paramNumOfPieces;
            }
        }
    }

    public static int RandomTrackBlockNum()
    {
        bool numOk = false;
        int newRandom = 0;

        while(!numOk)
        {
            // The integer Range excludes its upper bound, so it is one past the last block. Draws
            // repeat until the value is one of REWARDBLOCKS.
            newRandom = UnityEngine.Random.Range(Constants.REWARDBLOCKS[0], Constants.REWARDBLOCKS[Constants.REWARDBLOCKS.Length - 1] + 1);

            // Values that fall in gaps of the range are redrawn: for blocks 3, 5 and 9, draws of
            // 4, 6, 7 or 8 repeat. The first and last elements must bound every block for each one
            // to be reachable.
            for(int i = 0; i < Constants.REWARDBLOCKS.Length; i++)
            {
                if(Constants.REWARDBLOCKS[i] == newRandom)
                {
                    numOk = true;
                }
            }
        }

        return newRandom;
    }

    public static int RandomTrackTheme()
    {
        // The integer overload excludes the upper bound, so the theme is 0 or 1.
        return UnityEngine.Random.Range(0, 2);
    }

    public static void ReturnUsedBlocks(int[] paramTrack, int[] paramTrackType)
    {
        // paramTrackType is read at the same index, so it must be at least as long as paramTrack.
        // Each piece returns one unit through AddNewTrackBlock, so a piece with no matching
        // inventory entry is dropped.
        for (int i = 0; i < paramTrack.Length; i++)
        {

            // Empty pieces are returned only when their type is 2.
            if (paramTrack[i] != TrackEditorManager.EMPTY_BLOCK || paramTrackType[i] == 2)
            {
                AddNewTrackBlock(paramTrack[i], paramTrackType[i], 1);
            }
        }
    }
}
