/// <summary>
/// Base of BlockInfo.
/// </summary>
internal abstract class BlockInfoBase
{
	public abstract byte Kind();
}
