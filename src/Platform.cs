/*
 * A level object with a platform type and references to its optional behaviour components,
 * collision box, sprite renderer and tutorial scanner. OnValidate fills those references from the
 * same GameObject. The class forwards work to whichever behaviours are present: link rebuilding,
 * the off-screen notice and the height sum in AdjustLocalDeathTop. The PlatformType string is
 * parsed into PlatformTypes once and cached until Reset.
 */
using System.Collections.Generic;
using UnityEngine;

public class Platform : VisualLevelObject
{
	public enum PlatformTypes
	{
		Normal,
		Broken,
		Moving,
		Undefined
	}

	/// <summary>
	/// The references below are set by OnValidate and are null when the matching component is
	/// missing; this class null-checks each behaviour before using it.
	/// </summary>
	public PlatformBehaviourBreakable BehaviourBreakable;

	public PlatformBehaviourBroken BehaviourBroken;

	public PlatformBehaviourCrumbleOverTime BehaviourCrumbleOverTime;

	public PlatformBehaviourHard BehaviourHard;

	public PlatformBehaviourJittery BehaviourJittery;

	public PlatformBehaviourJumpingFlash BehaviourJumpingFlash;

	public PlatformBehaviourMoving BehaviourMoving;

	public PlatformBehaviourPath BehaviourPath;

	public PlatformBehaviourRevolving BehaviourRevolving;

	public PlatformBehaviourShrinking BehaviourShrinking;

	public SpriteRenderer SpriteRenderer;

	public CollisionBoxBehaviour CollisionBoxBehaviour;

	public TutorialPlatformScanner TutorialPlatformScanner;

	/// <summary>
	/// A later change to this string, such as the one made by SetDataToLevelObject, is not seen by
	/// GetPlatformType until Reset clears the cached value.
	/// </summary>
	[StringEnum(typeof(PlatformTypes))]
	public string PlatformType = "Undefined";

	protected PlatformTypes _cachedType;

	protected bool _hasCachedType;

	public PlatformTypes GetPlatformType()
	{
		if (!_hasCachedType)
		{
			_cachedType = PlatformType.ToEnum<PlatformTypes>();
			_hasCachedType = true;
		}
		return _cachedType;
	}

	public void Start()
	{
		AdjustLocalDeathTop();
	}

	public override void Reset()
	{
		base.Reset();
		_hasCachedType = false;
	}

	/// <summary>
	/// Base links are rebuilt first, then each present behaviour in a fixed order.
	/// </summary>
	public override void ReDoLinks(List<LevelObject> objects)
	{
		base.ReDoLinks(objects);
		if (BehaviourBreakable != null)
		{
			BehaviourBreakable.ReDoLinks(objects);
		}
		if (BehaviourBroken != null)
		{
			BehaviourBroken.ReDoLinks(objects);
		}
		if (BehaviourCrumbleOverTime != null)
		{
			BehaviourCrumbleOverTime.ReDoLinks(objects);
		}
		if (BehaviourHard != null)
		{
			BehaviourHard.ReDoLinks(objects);
		}
		if (BehaviourJittery != null)
		{
			BehaviourJittery.ReDoLinks(objects);
		}
		if (BehaviourJumpingFlash != null)
		{
			BehaviourJumpingFlash.ReDoLinks(objects);
		}
		if (BehaviourMoving != null)
		{
			BehaviourMoving.ReDoLinks(objects);
		}
		if (BehaviourPath != null)
		{
			BehaviourPath.ReDoLinks(objects);
		}
		if (BehaviourRevolving != null)
		{
			BehaviourRevolving.ReDoLinks(objects);
		}
		if (BehaviourShrinking != null)
		{
			BehaviourShrinking.ReDoLinks(objects);
		}
	}

	/// <summary>
	/// Adds how far each movement behaviour can carry the platform above its rect top. For example,
	/// yMax 0.5 with RangeY 2 and OriginalDistance 1 gives 0.5 + 2 + 2 = 4.5.
	/// </summary>
	public void AdjustLocalDeathTop()
	{
		float upwardTravel = 0f;
		if (BehaviourMoving != null)
		{
			upwardTravel += BehaviourMoving.RangeY;
		}
		if (BehaviourRevolving != null)
		{
			upwardTravel += BehaviourRevolving.OriginalDistance * 2f;
		}
		if (BehaviourPath != null)
		{
			upwardTravel += BehaviourPath.MaxVisualHeight;
		}
		LocalDeathTop = _localRect.yMax + upwardTravel;
	}

	public override void OnKilledByTheScreen()
	{
		if (BehaviourJumpingFlash != null)
		{
			BehaviourJumpingFlash.OnOffScreen();
		}
	}

	/// <summary>
	/// Unity calls this in the editor when the script loads or an inspector value changes, so these
	/// references are saved with the object rather than looked up at runtime.
	/// </summary>
	private void OnValidate()
	{
		BehaviourBreakable = GetComponent<PlatformBehaviourBreakable>();
		BehaviourBroken = GetComponent<PlatformBehaviourBroken>();
		BehaviourCrumbleOverTime = GetComponent<PlatformBehaviourCrumbleOverTime>();
		BehaviourHard = GetComponent<PlatformBehaviourHard>();
		BehaviourJittery = GetComponent<PlatformBehaviourJittery>();
		BehaviourJumpingFlash = GetComponent<PlatformBehaviourJumpingFlash>();
		BehaviourMoving = GetComponent<PlatformBehaviourMoving>();
		BehaviourPath = GetComponent<PlatformBehaviourPath>();
		BehaviourRevolving = GetComponent<PlatformBehaviourRevolving>();
		BehaviourShrinking = GetComponent<PlatformBehaviourShrinking>();
		SpriteRenderer = GetComponent<SpriteRenderer>();
		CollisionBoxBehaviour = GetComponent<CollisionBoxBehaviour>();
		TutorialPlatformScanner = GetComponent<TutorialPlatformScanner>();
	}
}
