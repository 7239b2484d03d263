/*
 * Fills a statistics screen from the player profile each time it is enabled. The values are a
 * snapshot taken at that moment and do not change while the screen is shown.
 */
using UnityEngine;

public class GameStats : MonoBehaviour {
	
	public UILabel TotalGamesPlayed;
	public UILabel HighestScore;
	public UILabel LastScore;
	public UILabel AverageScore;
	public UILabel TotalPlayTime;
	public UILabel LongestPlayTime;
	public UILabel LastPlayTime;
	public UILabel MonsterShot;
	public UILabel MonsterJumpedOn;
	public UILabel FrogfishShot;
	public UILabel FrogfishJumpedOn;
	public UILabel TotalJumps;
	public UILabel MaxJumps;
	public UILabel LastGameJumps;
	public UILabel AverageJumps;
	public UILabel SandyFlights;
	public UILabel TaxiFlights;
	public UILabel BalloonFlights;
	public UILabel MissedPlatforms;
	public UILabel JumpIntoMonster;
	public UILabel SuckedByFrogfish;
	public UILabel Whirlpool;
	
	
	void OnEnable() {
		// Every label field must be assigned, because each one is written without a null check.
		TotalGamesPlayed.text = PlayerProfile.Instance.TotalGamesPlayed.ToString();
		// F0 formats a number with no decimals, rounding it, so 1234.6 shows as 1235.
		HighestScore.text = PlayerProfile.Instance.HighestScore.ToString("F0");
		LastScore.text = PlayerProfile.Instance.LastScore.ToString("F0");
		AverageScore.text = PlayerProfile.Instance.AverageScore.ToString("F0");
		// The total counts whole hours, so 25 hours shows as 25h.
		TotalPlayTime.text = string.Format( "{0}h:{1}m:{2}s", (int)PlayerProfile.Instance.TotalPlayTime.TotalHours, PlayerProfile.Instance.TotalPlayTime.Minutes, PlayerProfile.Instance.TotalPlayTime.Seconds);
		// The parts are not zero-padded, so 1 hour 5 minutes 3 seconds shows as 1h:5m:3s.
		LongestPlayTime.text = string.Format( "{0}h:{1}m:{2}s", PlayerProfile.Instance.LongestPlayTime.Hours, PlayerProfile.Instance.LongestPlayTime.Minutes, PlayerProfile.Instance.LongestPlayTime.Seconds);
		LastPlayTime.text = string.Format( "{0}h:{1}m:{2}s", PlayerProfile.Instance.LastPlayTime.Hours, PlayerProfile.Instance.LastPlayTime.Minutes, PlayerProfile.Instance.LastPlayTime.Seconds);
		// The counters below are written with the default number formatting.
		MonsterShot.text = PlayerProfile.Instance.MonstersShot.ToString();
		MonsterJumpedOn.text = PlayerProfile.Instance.MonstersJumpedOn.ToString();
		FrogfishShot.text = PlayerProfile.Instance.FrogfishShot.ToString();
		FrogfishJumpedOn.text = PlayerProfile.Instance.FrogfishJumpedOn.ToString();
		TotalJumps.text = PlayerProfile.Instance.TotalJumps.ToString();
		MaxJumps.text = PlayerProfile.Instance.MaxJumpsinOneGame.ToString();
		LastGameJumps.text = PlayerProfile.Instance.LastGameJumps.ToString();
		AverageJumps.text = PlayerProfile.Instance.AverageJumps.ToString();
		SandyFlights.text = PlayerProfile.Instance.SandyFlights.ToString();
		TaxiFlights.text = PlayerProfile.Instance.TaxiFlights.ToString();
		BalloonFlights.text = PlayerProfile.Instance.BalloonFlights.ToString();
		MissedPlatforms.text = PlayerProfile.Instance.MissedPlatforms.ToString();
		JumpIntoMonster.text = PlayerProfile.Instance.JumpIntoMonster.ToString();
		SuckedByFrogfish.text = PlayerProfile.Instance.SuckedByFrogfish.ToString();
		Whirlpool.text = PlayerProfile.Instance.Whirlpool.ToString();
	}
}
