/// <summary>
/// A level object that Bob can jump off, with its kind set as a string and parsed into JumpingTypes
/// once, on the first GetJumpingType call, then cached.
/// </summary>
public class JumpingObject : VisualLevelObject
{
    public JumpingObject.JumpingTypes GetJumpingType()
    {
        if (!this._hasCachedType)
        {
            this._cachedType = Extensions.ToEnum<JumpingObject.JumpingTypes>(this.JumpingType);
            this._hasCachedType = true;
        }
        return this._cachedType;
    }
    [StringEnum(typeof(JumpingTypes))]
    public string JumpingType = "Undefined";

    private JumpingObject.JumpingTypes _cachedType;

    private bool _hasCachedType;

    public enum JumpingTypes
    {
        JellySpring,
        JumpingPatrick,
        Undefined
    }
}
