/*
 * Fills the Challenges component's list from a fixed table. Each row holds a challenge type,
 * whether it is daily or weekly, the count its counter must reach and its coin reward, and each
 * row becomes one Challenge. The type's name is used as the id, as the rule's counter type and
 * inside both localization tags, so renaming an enum member changes all four together.
 */
using System.Collections.Generic;

namespace Host
{
	public static partial class Scene
	{
		/// <summary>
		/// The challenges the ChallengeTypes name: the daily quests first, then the weekly ones, each
		/// with the count its counter must reach and its coin reward.
		/// </summary>
		static void BuildChallenges(Challenges challenges)
		{
			// The rows are boxed objects, so the counts and rewards must stay int literals: the
			// (int) casts below unbox, and would throw on a long or float.
			object[,] list = {
				{ Challenges.ChallengeTypes.LetsGoJellyFishing, Challenge.ChallengeFrequencyType.Daily, 10, 250 },
				{ Challenges.ChallengeTypes.BubblePoppinBoys, Challenge.ChallengeFrequencyType.Daily, 5, 250 },
				{ Challenges.ChallengeTypes.SpaceSquirel, Challenge.ChallengeFrequencyType.Daily, 3, 250 },
				{ Challenges.ChallengeTypes.SoftSponge, Challenge.ChallengeFrequencyType.Daily, 5000, 250 },
				{ Challenges.ChallengeTypes.Passive, Challenge.ChallengeFrequencyType.Daily, 10, 250 },
				{ Challenges.ChallengeTypes.ALittleBetter, Challenge.ChallengeFrequencyType.Daily, 1, 250 },
				{ Challenges.ChallengeTypes.BubbleBurster, Challenge.ChallengeFrequencyType.Daily, 20, 250 },
				{ Challenges.ChallengeTypes.LooseCannon, Challenge.ChallengeFrequencyType.Daily, 50, 250 },
				{ Challenges.ChallengeTypes.BalloonCollector, Challenge.ChallengeFrequencyType.Daily, 10, 250 },
				{ Challenges.ChallengeTypes.HelpfulPatrick, Challenge.ChallengeFrequencyType.Daily, 3, 250 },
				{ Challenges.ChallengeTypes.CoralCleanUp, Challenge.ChallengeFrequencyType.Daily, 10, 250 },
				{ Challenges.ChallengeTypes.Variety, Challenge.ChallengeFrequencyType.Daily, 2, 250 },
				{ Challenges.ChallengeTypes.TakeOnTheWorld, Challenge.ChallengeFrequencyType.Daily, 10000, 250 },
				{ Challenges.ChallengeTypes.Jellionpocalypse, Challenge.ChallengeFrequencyType.Weekly, 5, 1000 },
				{ Challenges.ChallengeTypes.FrogfishBeware, Challenge.ChallengeFrequencyType.Weekly, 10, 1000 },
				{ Challenges.ChallengeTypes.YouMatterToo, Challenge.ChallengeFrequencyType.Weekly, 1, 1000 },
				{ Challenges.ChallengeTypes.OldSchool, Challenge.ChallengeFrequencyType.Weekly, 20000, 1000 },
				{ Challenges.ChallengeTypes.WhenGoodSpongesGoBad, Challenge.ChallengeFrequencyType.Weekly, 50, 1000 },
				{ Challenges.ChallengeTypes.FindYourFriends, Challenge.ChallengeFrequencyType.Weekly, 4, 1000 },
				{ Challenges.ChallengeTypes.Millionaire, Challenge.ChallengeFrequencyType.Weekly, 100000, 1000 },
				{ Challenges.ChallengeTypes.SafariExplorer, Challenge.ChallengeFrequencyType.Weekly, 5, 1000 },
			};
			for (int i = 0; i < list.GetLength(0); ++i)
			{
				// ToString on a boxed enum gives the member's name. For example,
				// LetsGoJellyFishing yields the title tag "Challenge_LetsGoJellyFishing_Title".
				string type = list[i, 0].ToString();
				Challenge challenge = new Challenge();
				challenge.Id = type;
				challenge.TitleLocTag = "Challenge_" + type + "_Title";
				challenge.DescriptionLocTag = "Challenge_" + type + "_Desc";
				// Holds the frequency as text, "Daily" or "Weekly", not as the enum value.
				challenge.ChallengeFrequency = list[i, 1].ToString();
				// One rule per challenge. For the SoftSponge row, the rule's type is "SoftSponge"
				// and it completes at 5000.
				challenge.ChallengeRules = new List<ChallengeRule> { new ChallengeRule { ChallengeType = type, CompletionCondition = (int)list[i, 2] } };
				challenge.CoinReward = (int)list[i, 3];
				// Appends to whatever the list already holds, so building twice would duplicate
				// every id.
				challenges.ListOfChallenges.Add(challenge);
			}
		}
	}
}
