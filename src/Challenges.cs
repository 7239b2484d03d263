/*
 * Keeps one daily and one weekly challenge drawn from ListOfChallenges and measures their rules
 * against counters stored on PlayerProfile. Start first restores both challenges from the ids
 * saved on the profile, then lets each info-string method replace its challenge once the profile's
 * next start time has passed, then runs a forced UpdateChallenges without rewards. Picking a
 * challenge resets its rules and the profile counters they read; UpdateChallenges later copies
 * those counters into the rules and, once every rule is met, either marks the challenge done or
 * drops it. GiveRewards turns done challenges into popups that pay coins on confirm.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class Challenges : MonoBehaviour
{
    /// <summary>
    /// Rules keep these values as names in a string field and turn them back with ToEnum, so a
    /// value's name must match the strings already stored in rule data, and ResetChallengeRules and
    /// CheckChallengeRules must pair each value with the same PlayerProfile counter.
    /// </summary>
    public enum ChallengeTypes
    {
        LetsGoJellyFishing,           //kill x number of jellyfish on a level
        BubblePoppinBoys,             //kill x number of Bubble Buddies
        SpaceSquirel,                 //Use JetPack x # of times per whole level. 
        SoftSponge,                   //Accumulate scores without killing any monster
        Passive,                      // Pass x number of monsters without hurting them
        ALittleBetter,                // multiplies powers x amount of times
        BubbleBurster,                // collect x number of Bubble Coins
        LooseCannon,                  // Activate Jelly Cannon x number of times
        BalloonCollector,             // collect x number of coins with a reflective balloon
        HelpfulPatrick,               // use x number of Patricks to destory a tile or monster
        CoralCleanUp,                 // Daily quest 1, destory x amount of platforms
        Variety,                      // Daily quest 2, play x amount of different themes
        TakeOnTheWorld,               // Daily quest 3, play non-stop for x amount of score
        Jellionpocalypse,             // Weekly quest 1, Kill (should be more than 4 destorys in a single level) x amount of big jellyfishs
        FrogfishBeware,               // Weekly quest 2, Pass x amount of a frogfish levels
        YouMatterToo,                 // Weekly quest 3, beat one of Bob's score
        OldSchool,                    // Weekly quest 4, score x points without using powerups or loosing any shield or hit point in one session
        WhenGoodSpongesGoBad,         // Weekly quest 5, Break x amount of platforms
        FindYourFriends,              // Weekly quest 6, Rescue all friends in, squid, patric, sandy, gary
        Millionaire,                  // Weekly quest 7, Accumulate x amount of scores
        SafariExplorer,               // Weekly quest 8, Play an unplayed safari level
    }

    /// <summary>
    /// Set in Awake, so it is ready for other components' Start; with more than one instance the
    /// last to wake wins.
    /// </summary>
    public static Challenges Instance;

    /// <summary>
    /// Pool for both frequencies; ChallengeFrequency decides which picker sees an entry, and Id is
    /// the key LoadChallenges matches against the saved ids.
    /// </summary>
    public List<Challenge> ListOfChallenges = new List<Challenge>();
    /// <summary>
    /// Null until LoadChallenges or a pick sets it, and again after its reward is confirmed or
    /// after it completes during a call with giveReward false.
    /// </summary>
    public Challenge CurrentDailyChallenge { get; set; }
    /// <summary>
    /// Set whenever a challenge completes in UpdateChallenges and cleared by LoadChallenges; no
    /// code here reads it.
    /// </summary>
    public Challenge LastCompletedDailyChallenge { get; set; }
    public Challenge CurrentWeeklyChallenge { get; set; }
    public Challenge LastCompletedWeeklyChallenge { get; set; }

    void Awake()
    {
        Instance = this;
    }

	// Use this for initialization
	void Start()
    {
        // Order matters: the saved challenges are restored first, so the two info-string calls
        // replace them only when their period has run out, and the forced update then scores
        // whatever is current.
        LoadChallenges();
        UpdateDailyChallengeInfoString();
        UpdateWeeklyChallengeInfoString();
        // forceUpdate checks rules even on a challenge marked done, and giveReward false means a
        // challenge already complete at startup is set to null instead of being marked done, so it
        // yields no coins and no extra count.
        UpdateChallenges(true, false);
	}

    /// <summary>
    /// A challenge is paid only when the player confirms its popup; until then it stays current
    /// with IsDone set, so calling this again shows another popup for the same challenge, whose
    /// confirm pays nothing because the first confirm cleared IsDone.
    /// </summary>
    public void GiveRewards()
    {
        if (CurrentDailyChallenge != null)
        {
            if (CurrentDailyChallenge.IsDone)
            {
                Challenge dailyChallenge = CurrentDailyChallenge;
                // The description text gets the localized challenge title and the coin reward as
                // format arguments 0 and 1.
                PopupManager.Instance.ShowPopup(SellariaLocalization.Instance.GetValue("Challenge_Reward_Title"),
                                            string.Format(SellariaLocalization.Instance.GetValue("Challenge_Reward_Desc"), SellariaLocalization.Instance.GetValue(CurrentDailyChallenge.TitleLocTag), CurrentDailyChallenge.CoinReward),
                                            SellariaLocalization.Instance.GetValue("Common_Ok"),
                                                delegate
                                                {
                                                    // Pays the challenge this popup shows, once, even
                                                    // if a new one was picked before the confirm.
                                                    if (dailyChallenge.IsDone)
                                                    {
                                                        PlayerProfile.Instance.AddVirtualCurrency(dailyChallenge.CoinReward, false);
                                                        dailyChallenge.IsDone = false;
                                                        if (CurrentDailyChallenge == dailyChallenge)
                                                        {
                                                            // Leaving the slot null stops UpdateChallenges and
                                                            // GiveRewards from touching the daily challenge
                                                            // until the next pick.
                                                            CurrentDailyChallenge = null;
                                                        }
                                                    }
                                                });
            }
        }
        if (CurrentWeeklyChallenge != null)
        {
            if (CurrentWeeklyChallenge.IsDone)
            {
                // Same capture-and-confirm flow as the daily branch, applied to the weekly slot
                // with its own popup.
                Challenge weeklyChallenge = CurrentWeeklyChallenge;
                PopupManager.Instance.ShowPopup(SellariaLocalization.Instance.GetValue("Challenge_Reward_Title"),
                                            string.Format(SellariaLocalization.Instance.GetValue("Challenge_Reward_Desc"), SellariaLocalization.Instance.GetValue(CurrentWeeklyChallenge.TitleLocTag), CurrentWeeklyChallenge.CoinReward),
                                            SellariaLocalization.Instance.GetValue("Common_Ok"),
                                                delegate
                                                {
                                                    if (weeklyChallenge.IsDone)
                                                    {
                                                        PlayerProfile.Instance.AddVirtualCurrency(weeklyChallenge.CoinReward, false);
                                                        weeklyChallenge.IsDone = false;
                                                        if (CurrentWeeklyChallenge == weeklyChallenge)
                                                        {
                                                            CurrentWeeklyChallenge = null;
                                                        }
                                                    }
                                                });
            }
        }
    }

    /// <summary>
    /// Filters the pool to daily entries, picks one uniformly, clears its done flag and its rules'
    /// progress, and logs the pick. The same challenge can come up in consecutive periods, since
    /// nothing excludes the previous one.
    /// </summary>
    public void PickNewDailyChallenge()
    {
        // Get list of only daily challenges
        var listOfDailyChallenges = ListOfChallenges.FindAll(delegate(Challenge c)
                                                                    {   
                                                                        // Exact, case-sensitive match against the enum name,
                                                                        // so an entry spelled "daily" is never picked.
                                                                        return c.ChallengeFrequency == Challenge.ChallengeFrequencyType.Daily.ToString();
                                                                    });
        
        // Random.Range with ints excludes the upper bound: with 3 daily entries the index is 0, 1
        // or 2.
        CurrentDailyChallenge = listOfDailyChallenges[UnityEngine.Random.Range(0, listOfDailyChallenges.Count)];
        CurrentDailyChallenge.IsDone = false;
        // This also zeroes the PlayerProfile counters the rules read, and those counters are
        // shared by type, so a daily and a weekly rule of the same type reset each other's source.
        ResetChallengeRules(CurrentDailyChallenge.ChallengeRules);
        Analytics.Instance.LogEvent("DailyChallenge", new Dictionary<string, object>{{"Id", CurrentDailyChallenge.Id},
                                                                                     {"Class", "Daily"}});
    }

    /// <summary>
    /// Same as the daily picker but for weekly entries, and it opens a timed analytics event
    /// instead of logging a plain one.
    /// </summary>
    public void PickNewWeeklyChallenge()
    {
        // Get list of only weekly challenges
        var listOfWeeklyChallenges = ListOfChallenges.FindAll(delegate(Challenge c)
                                                                    {   
                                                                        return c.ChallengeFrequency == Challenge.ChallengeFrequencyType.Weekly.ToString();
                                                                    });
        CurrentWeeklyChallenge = listOfWeeklyChallenges[UnityEngine.Random.Range(0, listOfWeeklyChallenges.Count)];
        CurrentWeeklyChallenge.IsDone = false;
        ResetChallengeRules(CurrentWeeklyChallenge.ChallengeRules);

        Analytics.Instance.LogTimedEventStart("WeeklyChallenge", new Dictionary<string, object>{{"Id", CurrentWeeklyChallenge.Id},
                                                                                                {"Class", "Weekly"}});
    }

    /// <summary>
    /// For each slot holding a challenge not yet done, or any challenge when forceUpdate is set,
    /// refreshes the rules from PlayerProfile and tests completion. CompletionPercentage reaches 1
    /// only when every rule meets its condition: two rules at 10/10 and 9/10 give 0.5 + 0.45 =
    /// 0.95, i.e. 95, so nothing happens yet.
    /// </summary>
    public void UpdateChallenges(bool forceUpdate = false, bool giveReward = true)
    {
        if (CurrentDailyChallenge != null)
        {
            // Without forceUpdate a challenge already marked done is skipped, so its count and
            // achievements are reported once per completion.
            if (forceUpdate || CurrentDailyChallenge.IsDone == false)
            {
                CheckChallengeRules(CurrentDailyChallenge.ChallengeRules);
                // Scaled to percent only for the 100 comparison below.
                float completionPercent = CurrentDailyChallenge.CompletionPercentage * 100f;
                if (completionPercent >= 100)
                {
                    Analytics.Instance.LogEvent("DailyChallenge", new Dictionary<string, object>{{"Id", CurrentDailyChallenge.Id},
                                                                                                 {"Class", "Daily"},
                                                                                                 {"DidCompleteChallenge", true}});
                    // Recorded in both branches below, even when the challenge itself is dropped.
                    LastCompletedDailyChallenge = CurrentDailyChallenge;
                    // With rewards on, the challenge stays current with IsDone set so GiveRewards
                    // can pay it; with rewards off it is dropped without raising the profile
                    // count.
                    if (giveReward)
                    {
                        CurrentDailyChallenge.IsDone = true;
                        PlayerProfile.Instance.NumOfDailyChallengesDone++;
                    }
                    else
                    {
                        // Only the slot is cleared; PlayerProfile.CurrentDailyChallengeId keeps
                        // this challenge's id, which LoadChallenges matches on.
                        CurrentDailyChallenge = null;
                    }
                    // All three achievement ids receive the same running total; when giveReward is
                    // false the total was not raised, so the existing value is reported again.
                    GamePlatformServicesManager.Instance.ReportAchievementCounter("Daily Champion 1", PlayerProfile.Instance.NumOfDailyChallengesDone);
                    GamePlatformServicesManager.Instance.ReportAchievementCounter("Daily Champion 2", PlayerProfile.Instance.NumOfDailyChallengesDone);
                    GamePlatformServicesManager.Instance.ReportAchievementCounter("Daily Champion 3", PlayerProfile.Instance.NumOfDailyChallengesDone);
                    // Sent only after all three counters are reported.
                    GamePlatformServicesManager.Instance.SendAchievements();
                }
            }
        }
        
        // Mirrors the daily block for the weekly slot, with its own profile count and achievement
        // ids.
        if (CurrentWeeklyChallenge != null)
        {
            if (forceUpdate || CurrentWeeklyChallenge.IsDone == false)
            {
                CheckChallengeRules(CurrentWeeklyChallenge.ChallengeRules);
                float completionPercent = CurrentWeeklyChallenge.CompletionPercentage * 100f;
                if (completionPercent >= 100)
                {
                    Analytics.Instance.LogEvent("WeeklyChallenge", new Dictionary<string, object>{{"Id", CurrentWeeklyChallenge.Id},
                                                                                                  {"Class", "Weekly"},
                                                                                                  {"DidCompleteChallenge", true}});
                    LastCompletedWeeklyChallenge = CurrentWeeklyChallenge;
                    if (giveReward)
                    {
                        CurrentWeeklyChallenge.IsDone = true;
                        PlayerProfile.Instance.NumOfWeeklyChallengesDone++;
                    }
                    else
                    {
                        CurrentWeeklyChallenge = null;
                    }
                    GamePlatformServicesManager.Instance.ReportAchievementCounter("Weekly Champion 1", PlayerProfile.Instance.NumOfWeeklyChallengesDone);
                    GamePlatformServicesManager.Instance.ReportAchievementCounter("Weekly Champion 2", PlayerProfile.Instance.NumOfWeeklyChallengesDone);
                    GamePlatformServicesManager.Instance.ReportAchievementCounter("Weekly Champion 3", PlayerProfile.Instance.NumOfWeeklyChallengesDone);
                    GamePlatformServicesManager.Instance.SendAchievements();
                }
            }
        }     
    }
    
    /// <summary>
    /// Besides building the countdown text, this is where a new daily challenge is picked: once
    /// local time reaches PlayerProfile.NextDailyChallengeStartTime, a challenge is picked, its id
    /// saved on the profile and the next start time computed from the same now. The text gets the
    /// remaining hours, minutes and seconds as format arguments 0 to 2.
    /// </summary>
    public string UpdateDailyChallengeInfoString()
    {
        // Daily Challenges
        var now = DateTime.Now;
        // A start time equal to now already rolls over, and a start time far in the past rolls
        // over only once, since CalculateNextDailyChallengeStartTime receives now rather than the
        // missed time.
        if (now >= PlayerProfile.Instance.NextDailyChallengeStartTime)
        {
            PickNewDailyChallenge();
            // Saving the id is what lets LoadChallenges restore this challenge on the next Start.
            PlayerProfile.Instance.CurrentDailyChallengeId = Instance.CurrentDailyChallenge.Id;
            PlayerProfile.Instance.CalculateNextDailyChallengeStartTime(now);
        }


        TimeSpan timeLeft = (PlayerProfile.Instance.TimeToNextDailyChallenge);

        // Hours is the 0 to 23 component of the TimeSpan, not TotalHours.
        return string.Format(SellariaLocalization.Instance.GetValue("Challenge_Time_Left_Daily"),
                            timeLeft.Hours,
                            timeLeft.Minutes,
                            timeLeft.Seconds);
    }

    /// <summary>
    /// Weekly counterpart of the daily method; its text adds days, so the format takes days, hours,
    /// minutes and seconds as arguments 0 to 3.
    /// </summary>
    public string UpdateWeeklyChallengeInfoString()
    {
        // Weekly Challenges
        var now = DateTime.Now;
        if (now >= PlayerProfile.Instance.NextWeeklyChallengeStartTime)
        {
            PickNewWeeklyChallenge();
            PlayerProfile.Instance.CurrentWeeklyChallengeId = Instance.CurrentWeeklyChallenge.Id;
            PlayerProfile.Instance.CalculateNextWeeklyChallengeStartTime(now);
        }


        TimeSpan timeLeft = (PlayerProfile.Instance.TimeToNextWeeklyChallenge);

        return string.Format(SellariaLocalization.Instance.GetValue("Challenge_Time_Left_Weekly"),
                            timeLeft.Days,
                            timeLeft.Hours,
                            timeLeft.Minutes,
                            timeLeft.Seconds);
    }

    /// <summary>
    /// Restores each slot by matching the saved id against ListOfChallenges. List.Find returns null
    /// when no entry has that id, which leaves the slot empty, and returns the first match when ids
    /// repeat. An empty saved id leaves the slot untouched.
    /// </summary>
    private void LoadChallenges()
    {
        string challengeId = PlayerProfile.Instance.CurrentDailyChallengeId;
        if (string.IsNullOrEmpty(challengeId) == false)
        {
            CurrentDailyChallenge = ListOfChallenges.Find(delegate(Challenge c)
                                                            {
                                                                return c.Id == challengeId;
                                                            });
            LastCompletedDailyChallenge = null; // This will ensure that the completed daily challenge will be loaded in the the challenge screen
        }

        challengeId = PlayerProfile.Instance.CurrentWeeklyChallengeId;
        if (string.IsNullOrEmpty(challengeId) == false)
        {
            CurrentWeeklyChallenge = ListOfChallenges.Find(delegate(Challenge c)
                                                            {
                                                                return c.Id == challengeId;
                                                            });
            LastCompletedWeeklyChallenge = null; // This will ensure that the completed weekly challenge will be loaded in the the challenge screen
        }
        
    }

    /// <summary>
    /// Sets each rule's progress to 0 and clears the PlayerProfile value that CheckChallengeRules
    /// reads for its type, so progress counts only from the pick onward.
    /// </summary>
    private void ResetChallengeRules(List<ChallengeRule> rules)
    {
        foreach (var rule in rules)
        {
            // Reset all current state to 0
            rule.CurrentState = 0;
            switch (rule.ChallengeType.ToEnum<ChallengeTypes>())
            {
                case ChallengeTypes.LetsGoJellyFishing:
                    PlayerProfile.Instance.NumOfJellyFishKilled = 0;
                    break;
                case ChallengeTypes.BubblePoppinBoys:
                    PlayerProfile.Instance.NumOfBubblePoppinBoysKilled = 0;
                    break;
                case ChallengeTypes.SpaceSquirel:
                    PlayerProfile.Instance.NumOfGaryJetPackUsed = 0;
                    break;
                case ChallengeTypes.SoftSponge:
                    PlayerProfile.Instance.TotalScoreWithouHarmingMonster = 0;
                    break;
                case ChallengeTypes.Passive:
                    PlayerProfile.Instance.NumOfMonstersPassedWithoutHarmingThem = 0;
                    break;
                case ChallengeTypes.ALittleBetter:
                    PlayerProfile.Instance.NumOfPowerUpUpgraded = 0;
                    break;
                case ChallengeTypes.BubbleBurster:
                    PlayerProfile.Instance.NumOfBubbleCoins = 0;
                    break;
                case ChallengeTypes.LooseCannon:
                    PlayerProfile.Instance.NumOfShotsFired = 0;
                    break;
                case ChallengeTypes.BalloonCollector:
                    PlayerProfile.Instance.NumOfCoinsWithBalloon = 0;
                    break;
                case ChallengeTypes.HelpfulPatrick:
                    PlayerProfile.Instance.NumOfJumpsOnPatrickInARow = 0;
                    break;
                case ChallengeTypes.CoralCleanUp:
                    PlayerProfile.Instance.NumOfDailyBrokenPlatforms = 0;
                    break;
                case ChallengeTypes.Variety:
                    // Clears all theme bits; CheckChallengeRules counts bits 0 to 3.
                    PlayerProfile.Instance.ThemesPlayedBitField = 0;
                    break;
                // Nothing is cleared for this type; the rule keeps reading LastEndlessScore as it
                // stands.
                case ChallengeTypes.TakeOnTheWorld:
                    break;
                case ChallengeTypes.Jellionpocalypse:
                    PlayerProfile.Instance.NumOfJellionKilled = 0;
                    break;
                case ChallengeTypes.FrogfishBeware:
                    PlayerProfile.Instance.NumOfFrogFishKilled = 0;
                    break;
                case ChallengeTypes.YouMatterToo:
                    PlayerProfile.Instance.DidBeatHighScore = false;
                    break;
                case ChallengeTypes.OldSchool:
                    PlayerProfile.Instance.TotalScoreWithoutHelp = 0;
                    break;
                case ChallengeTypes.WhenGoodSpongesGoBad:
                    PlayerProfile.Instance.NumOfWeeklyBrokenPlatforms = 0;
                    break;
                case ChallengeTypes.FindYourFriends:
                    // An empty string counts as zero rescued friends in CheckChallengeRules.
                    PlayerProfile.Instance.WeeklyFriendsRescued = string.Empty;
                    break;
                case ChallengeTypes.Millionaire:
                    PlayerProfile.Instance.TotalWeeklyScore = 0;
                    break;
                case ChallengeTypes.SafariExplorer:
                    // Paired with GetSafariIdCount, which CheckChallengeRules uses as this rule's
                    // progress.
                    PlayerProfile.Instance.ResetSafariIds();
                    break;
                default:
                    break;
            }
        }
    }

    /// <summary>
    /// Copies the PlayerProfile value for each rule's type into CurrentState, but only for rules
    /// still below their CompletionCondition. A met rule is frozen: with condition 10, a state of
    /// 12 stays 12 even if the counter is later reset, so it keeps counting as complete.
    /// </summary>
    private void CheckChallengeRules(List<ChallengeRule> rules)
    {
        foreach (var rule in rules)
        {
            if (rule.CurrentState < rule.CompletionCondition)
            {
                // Update challenge rules
                switch (rule.ChallengeType.ToEnum<ChallengeTypes>())
                {
                    case ChallengeTypes.LetsGoJellyFishing:
                        rule.CurrentState = PlayerProfile.Instance.NumOfJellyFishKilled;
                        break;
                    case ChallengeTypes.BubblePoppinBoys:
                        rule.CurrentState = PlayerProfile.Instance.NumOfBubblePoppinBoysKilled;
                        break;
                    case ChallengeTypes.SpaceSquirel:
                        rule.CurrentState = PlayerProfile.Instance.NumOfGaryJetPackUsed;
                        break;
                    case ChallengeTypes.SoftSponge:
                        // Score totals are cast to int to fit CurrentState.
                        rule.CurrentState = (int)PlayerProfile.Instance.TotalScoreWithouHarmingMonster;
                        break;
                    case ChallengeTypes.Passive:
                        rule.CurrentState = PlayerProfile.Instance.NumOfMonstersPassedWithoutHarmingThem;
                        break;
                    case ChallengeTypes.ALittleBetter:
                        rule.CurrentState = PlayerProfile.Instance.NumOfPowerUpUpgraded;
                        break;
                    case ChallengeTypes.BubbleBurster:
                        rule.CurrentState = PlayerProfile.Instance.NumOfBubbleCoins;
                        break;
                    case ChallengeTypes.LooseCannon:
                        rule.CurrentState = PlayerProfile.Instance.NumOfShotsFired;
                        break;
                    case ChallengeTypes.BalloonCollector:
                        rule.CurrentState = PlayerProfile.Instance.NumOfCoinsWithBalloon;
                        break;
                    case ChallengeTypes.HelpfulPatrick:
                        rule.CurrentState = PlayerProfile.Instance.NumOfJumpsOnPatrickInARow;
                        break;
                    case ChallengeTypes.CoralCleanUp:
                        rule.CurrentState = PlayerProfile.Instance.NumOfDailyBrokenPlatforms;
                        break;
                    case ChallengeTypes.Variety:
                        // Counts how many of bits 0 to 3 are set: a field of binary 1011 gives 3;
                        // higher bits are ignored, so the result is at most 4.
                        rule.CurrentState = (((PlayerProfile.Instance.ThemesPlayedBitField & (1 << 0)) != 0) ? 1 : 0) +
                                                (((PlayerProfile.Instance.ThemesPlayedBitField & (1 << 1)) != 0) ? 1 : 0) +
                                                (((PlayerProfile.Instance.ThemesPlayedBitField & (1 << 2)) != 0) ? 1 : 0) +
                                                (((PlayerProfile.Instance.ThemesPlayedBitField & (1 << 3)) != 0) ? 1 : 0);
                        break;
                    case ChallengeTypes.TakeOnTheWorld:
                        // Overwritten on each check rather than accumulated, so the rule is met
                        // only when LastEndlessScore itself reaches the condition.
                        rule.CurrentState = (int)PlayerProfile.Instance.LastEndlessScore;
                        break;
                    case ChallengeTypes.Jellionpocalypse:
                        rule.CurrentState = PlayerProfile.Instance.NumOfJellionKilled;
                        break;
                    case ChallengeTypes.FrogfishBeware:
                        rule.CurrentState = PlayerProfile.Instance.NumOfFrogFishKilled;
                        break;
                    case ChallengeTypes.YouMatterToo:
                        // Yields only 0 or 1, so this rule can be met only with a
                        // CompletionCondition of 1.
                        rule.CurrentState = PlayerProfile.Instance.DidBeatHighScore ? 1 : 0;
                        break;
                    case ChallengeTypes.OldSchool:
                        rule.CurrentState = (int)PlayerProfile.Instance.TotalScoreWithoutHelp;
                        break;
                    case ChallengeTypes.WhenGoodSpongesGoBad:
                        rule.CurrentState = PlayerProfile.Instance.NumOfWeeklyBrokenPlatforms;
                        break;
                    case ChallengeTypes.FindYourFriends:
                        // Counts the non-empty colon-separated entries: "a:b::c" gives 3, and an
                        // empty string gives 0.
                        rule.CurrentState = PlayerProfile.Instance.WeeklyFriendsRescued.Split(new char[] { ':' }, StringSplitOptions.RemoveEmptyEntries).Length;
                        break;
                    case ChallengeTypes.Millionaire:
                        rule.CurrentState = (int)PlayerProfile.Instance.TotalWeeklyScore;
                        break;
                    case ChallengeTypes.SafariExplorer:
                        rule.CurrentState = PlayerProfile.Instance.GetSafariIdCount();
                        break;
                    default:
                        break;
                }
            }
        }
    }
}
