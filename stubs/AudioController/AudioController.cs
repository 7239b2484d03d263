// Stand-in for AudioController (the ClockStone Audio Toolkit's static front end). No sound is
// played: the sound asked for is printed to the error stream.
using System;

public static class AudioController
{
	public static void Play(string audioID)
	{
		Console.Error.WriteLine("[AudioController] play " + audioID);
	}
}
