/// <summary>
/// The four MD5 state words that Md5Hasher chains from block to block.
/// </summary>
internal struct eb
{
	public uint arx;

	public uint ary;

	public uint arz;

	public uint asa;
}
