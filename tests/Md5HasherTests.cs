/*
 * Checks Md5Hasher.ComputeHash against known MD5 digests, and checks which text encoding
 * ComputeHashBytes applies before hashing.
 */
using System.Text;
using Xunit;

public class Md5HasherTests
{
	/// <summary>
	/// Gives two lowercase hex digits per byte, the form of the expected strings.
	/// </summary>
	private static string Hex(byte[] digest)
	{
		return string.Concat(System.Array.ConvertAll(digest, b => b.ToString("x2")));
	}

	/// <summary>
	/// Empty input and runs of 'a' near the 64-byte block size exercise the final padding step.
	/// </summary>
	[Theory]
	[InlineData("", "d41d8cd98f00b204e9800998ecf8427e")]
	[InlineData("abc", "900150983cd24fb0d6963f7d28e17f72")]
	[InlineData("aaaaaaaaaaaaaaaaaaaaaaaaaaaaaaaaaaaaaaaaaaaaaaaaaaaaaaaa", "3b0c8ac703f828b04c6c197006d17218")]
	[InlineData("aaaaaaaaaaaaaaaaaaaaaaaaaaaaaaaaaaaaaaaaaaaaaaaaaaaaaaaaaaaaaaaa", "014842d480b571495a4a0363793f7367")]
	public void ComputeHash_GivesTheKnownDigest(string text, string expected)
	{
		Assert.Equal(expected, Hex(Md5Hasher.ComputeHash(Encoding.ASCII.GetBytes(text))));
	}

	[Fact]
	public void ComputeHashBytes_HashesTheTextInUtf8WithoutAMarkUnlessGivenAnEncoding()
	{
		// The é makes the encoding matter: the default hashes UTF-8 bytes while Encoding.Unicode
		// hashes UTF-16 ones, so the two digests differ.
		Assert.Equal("be50e8478cf24ff3595bc7307fb91b50", Hex(Md5Hasher.ComputeHashBytes("héllo")));
		Assert.Equal("ebc1aa3d652b2e3b2109dd3b2ca7d09e", Hex(Md5Hasher.ComputeHashBytes("héllo", Encoding.Unicode)));
	}
}
