/// <summary>
/// Three counters that PlayLevel fills and passes on when a level starts.
/// </summary>
public class StartGameBoostData
{
	public int A;

	public int B;

	public int C;
}
