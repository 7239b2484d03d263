using System;
using UnityEngine;

/// <summary>
/// Receives the device's low-battery message, sent to this object by the native side, and raises
/// OnLowBattery.
/// </summary>
public class LowBatteryHandler : MonoBehaviour
{
	public static LowBatteryHandler Instance;

	public event Action OnLowBattery = delegate
	{
	};

	void Awake()
	{
		Instance = this;
	}

	void OnBatteryLow(string level)
	{
		OnLowBattery();
	}
}
