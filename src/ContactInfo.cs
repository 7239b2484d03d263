/*
 * Value struct holding one contact's position, out vector, collision ratio and both
 * CollisionObject participants.
 */
using UnityEngine;

public struct ContactInfo
{
	public Vector2 Position;

	public Vector2 OutVector;

	public float CollisionRatio;

	public CollisionObject ThisObject;

	public CollisionObject OtherObject;
}
