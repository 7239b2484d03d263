/*
 * Serializable transport settings: a kind enum plus distance, top speed and acceleration values.
 */
using System;

[Serializable]
public class Transport
{
   public enum TransportType
	{
		Balloons,
		Taxi,
		Rocket,
		Undefined
        
	};

    public float Distance;
    public float MaxSpeed;
    public float Acceleration;

}
