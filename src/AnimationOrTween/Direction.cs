/*
 * Three play directions encoded as -1, 0 and +1, with Toggle at zero.
 */
namespace AnimationOrTween
{
	public enum Direction
	{
		Reverse = -1,
		Toggle = 0,
		Forward = 1
	}
}
