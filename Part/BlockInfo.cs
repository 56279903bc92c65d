/// <summary>
/// Holds a mutable offset and length through paired get and set methods, and overrides Kind to
/// return 4.
/// </summary>
internal sealed class BlockInfo : BlockInfoBase
{
	private int offset;

	private int length;

	public BlockInfo()
	{
	}

	public int Offset()
	{
		return offset;
	}

	public void Offset(int value)
	{
		offset = value;
	}

	public int Length()
	{
		return length;
	}

	public void Length(int value)
	{
		length = value;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public override byte Kind()
	{
		return 4;
	}
}
