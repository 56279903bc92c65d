using System;

/// <summary>
/// Prints the MD5 digest of each text given on the command line, hashed as UTF-8.
/// </summary>
internal static class Program
{
	private static void Main(string[] args)
	{
		foreach (string text in args)
		{
			byte[] digest = Md5Hasher.ComputeHashBytes(text);
			Console.WriteLine("{0}  {1}", BitConverter.ToString(digest).Replace("-", "").ToLowerInvariant(), text);
		}
	}
}
