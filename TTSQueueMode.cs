/// <summary>
/// Lists two queue modes, Flush and Add, chosen per request.
/// </summary>
public enum TTSQueueMode
{
	Flush,
	Add
}
