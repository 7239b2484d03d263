/*
 * Bool, int and float sample fields whose start values reach several slider bound guesses.
 */
using UnityEngine;

public class DebugMenuTest : MonoBehaviour {
	public bool StartFalse;
	public int NumberLive = 4;
	public int BigInteger = 1060;

	public float TestRatio = 0.75f;
	public float TestValue = 9.70f;

	public bool StartTrue = true;

}
