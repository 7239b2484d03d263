/// <summary>
/// Internal contract exposing a read-only isSingletonObject flag.
/// </summary>
internal interface ISingletonMonoBehaviour
{
	bool isSingletonObject { get; }
}
