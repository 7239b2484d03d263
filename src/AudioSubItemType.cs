/// <summary>
/// Marks a sub-item as either a Clip or an Item, with Clip as the default.
/// </summary>
public enum AudioSubItemType
{
	Clip,
	Item
}
