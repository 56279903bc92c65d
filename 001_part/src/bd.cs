/// <summary>
/// Base of BlockInfo.
/// </summary>
internal abstract class bd
{
	public abstract byte __nfff6b6f95b170aecaaca53e0();
}
