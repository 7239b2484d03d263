/*
 * Holds the rank, name, score, date and background of one score row.
 */
using UnityEngine;

public class ScoreLine : MonoBehaviour
{
	public UILabel Rank;
	public UILabel Name;
	public UILabel Score;
	public UILabel Date;
	public UISprite BackSprite;
	
}
