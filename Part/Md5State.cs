/// <summary>
/// The four MD5 state words that Md5Hasher chains from block to block.
/// </summary>
internal struct Md5State
{
	public uint A;

	public uint B;

	public uint C;

	public uint D;
}
