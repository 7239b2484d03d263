/*
 * Reports local wall-clock time in seconds, and the seconds elapsed since the class was first
 * initialised.
 */
using System;
using UnityEngine;

public static class SystemTime
{
	private static double _timeAtLaunch = SystemTime.time;

	public static double time
	{
		get
		{
			return DateTime.Now.Ticks * 1E-07;
		}
	}

	public static double timeSinceLaunch
	{
		get
		{
			return SystemTime.time - SystemTime._timeAtLaunch;
		}
	}
}
