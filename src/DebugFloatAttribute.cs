/// <summary>
/// Gives a float field fixed slider bounds, replacing guessed ones and auto-widening.
/// </summary>
public class DebugFloatAttribute : System.Attribute
{
    public float MinValue;
    public float MaxValue;

    public DebugFloatAttribute(float minValue, float maxValue)
    {
        MinValue = minValue;
        MaxValue = maxValue;
    }
}
