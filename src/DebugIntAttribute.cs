/// <summary>
/// Fixes an int field's slider bounds, replacing guessed bounds and auto-widening.
/// </summary>
public class DebugIntAttribute : System.Attribute
{
    public int MinValue;
    public int MaxValue;

    public DebugIntAttribute(int minValue, int maxValue)
    {
        MinValue = minValue;
        MaxValue = maxValue;
    }
}
