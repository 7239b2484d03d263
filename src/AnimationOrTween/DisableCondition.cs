/*
 * Disable choices using the same -1/0/+1 encoding as Direction, where zero means no disabling.
 */
namespace AnimationOrTween
{
	public enum DisableCondition
	{
		DisableAfterReverse = -1,
		DoNotDisable = 0,
		DisableAfterForward = 1
	}
}
