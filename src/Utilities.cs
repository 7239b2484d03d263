using UnityEngine;
using Random = UnityEngine.Random;
using System;
using System.Net.Sockets;

public static class Utilities 
{
	/// <summary>
	/// Double int to long.
	/// </summary>
	/// <returns>The int to long.</returns>
	/// <param name="i1">I1.</param>
	/// <param name="i2">I2.</param>
	public static long DoubleIntToLong(int i1, int i2)
	{
		// Places i2 in the high 32 bits. The uint cast stops i1's sign from filling them, e.g.
		// (-1, 1) becomes 0x1_FFFFFFFF.
		long ret = i2;
		ret = ret << 32;
		ret |= (long)(uint)i1;
		return ret;
	}
	
	public static int[] LongToDoubleInt(long l)
	{
		// This is the reverse of DoubleIntToLong: index 0 holds the low word and index 1 the high
		// word.
		var little = (int)(l & 0xFFFFFFFFL);
		var big = (int)(l >> 32);
		return new[] { little, big };
	}

    /// <summary>
    /// Reads all digits and treats the last '.' or ',' as the decimal mark. "12.50" gives 1250,
    /// divided by 10^2, which is 12.5.
    /// </summary>
    public static float FloatParse(string s)
    {
        float value = 0;
        int digitCount = 0;
        int digitsBeforeMark = -1;

        for (int i = 0; i<s.Length; i++){

            if (s[i] >= '0' && s[i] <= '9'){
                digitCount++;


                value *= 10;
                value += s[i]-'0';
                
            }
            if (s[i] == '.' || s[i]==','){
                digitsBeforeMark = digitCount;
            }
        }
        // Without a mark the number is whole, so "12" gives 12. With 3 or more digits after the
        // mark the value is returned without scaling, so "1,000" gives 1000. Every other character
        // is ignored.
        int exponent = digitsBeforeMark < 0 ? 0 : digitCount - digitsBeforeMark;
        if (exponent <= 2)
        {
            float divisor = Mathf.Pow(10f, exponent);
            return value / divisor;
        }
        else return value;
    }

	/// <param name="isTouching"></param>
	/// <param name="screenPosition">Normalized position</param>
	/// <param name="camera">If camera is specified, raycast are made evry frame</param>
	public static void GetTouchInfo(out bool isTouching, out Vector2 screenPosition, Camera camera = null, int excludedLayerMask = 0)
	{
		bool mouseButton = Input.GetMouseButton(0);
		bool isTouchingAssigned = Input.touchCount > 0 || mouseButton;
		
		Vector2 finalScreenPosition	= new Vector2();
        Vector2 normalized 	= new Vector2();

		if(Input.GetMouseButton(0))
		{
			finalScreenPosition = new Vector2(Input.mousePosition.x, Input.mousePosition.y);
			normalized = new Vector2(finalScreenPosition.x / Screen.width,finalScreenPosition.y / Screen.height);
		}
		// A touch overrides the mouse position when both are present.
		if(Input.touchCount > 0 )
		{
			finalScreenPosition = new Vector2(Input.touches[0].position.x, Input.touches[0].position.y);
			normalized = new Vector2(finalScreenPosition.x / Screen.width,finalScreenPosition.y / Screen.height);
		}
		
		screenPosition = normalized;

        isTouching = (mouseButton || isTouchingAssigned);

        // The touch is cancelled when the ray hits something outside the excluded layers.
        if (isTouching && excludedLayerMask!=0 && camera != null)
        {
            // Raycast will always ignore a layer even if you invert it
            isTouching = !Physics.Raycast(camera.ScreenPointToRay(new Vector3(finalScreenPosition.x,finalScreenPosition.y,0)), float.MaxValue, ~excludedLayerMask);
        }
	}
	
}
