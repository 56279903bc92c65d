using System;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using Xunit;

public class AuthenticatedReadStreamTests
{
	/// <summary>
	/// The caller's transform: XORs each byte with 0x5A, and its tag is the first 10 bytes of the
	/// MD5 of all the bytes it was given.
	/// </summary>
	private sealed class XorTransform : IAuthenticatedTransform
	{
		private readonly MemoryStream seen = new MemoryStream();

		public int InputBlockSize => 16;

		public int OutputBlockSize => 16;

		public bool CanTransformMultipleBlocks => true;

		public bool CanReuseTransform => false;

		public int TransformBlock(byte[] input, int offset, int count, byte[] output, int outputOffset)
		{
			seen.Write(input, offset, count);
			for (int i = 0; i < count; i++)
			{
				output[outputOffset + i] = (byte)(input[offset + i] ^ 0x5A);
			}
			return count;
		}

		public byte[] TransformFinalBlock(byte[] input, int offset, int count)
		{
			byte[] output = new byte[count];
			TransformBlock(input, offset, count, output, 0);
			return output;
		}

		public byte[] GetTag()
		{
			return MD5.Create().ComputeHash(seen.ToArray()).Take(10).ToArray();
		}

		public void Dispose()
		{
		}
	}

	/// <summary>
	/// A source that hands out at most 5 bytes a read, as network streams may.
	/// </summary>
	private sealed class TrickleStream : MemoryStream
	{
		public TrickleStream(byte[] data)
			: base(data)
		{
		}

		public override int Read(byte[] buffer, int offset, int count)
		{
			return base.Read(buffer, offset, Math.Min(count, 5));
		}
	}

	private static byte[] Sealed(byte[] plain)
	{
		byte[] cipher = plain.Select(b => (byte)(b ^ 0x5A)).ToArray();
		return cipher.Concat(MD5.Create().ComputeHash(cipher).Take(10)).ToArray();
	}

	private static byte[] ReadAll(byte[] source)
	{
		return ReadAll(new MemoryStream(source));
	}

	private static byte[] ReadAll(Stream source)
	{
		var result = new MemoryStream();
		var stream = new AuthenticatedReadStream(source, new XorTransform(), CryptoStreamMode.Read);
		byte[] buffer = new byte[4096];
		int read;
		while ((read = stream.Read(buffer, 0, buffer.Length)) > 0)
		{
			result.Write(buffer, 0, read);
		}
		return result.ToArray();
	}

	[Fact]
	public void Read_ReturnsTheDecryptedDataAndChecksTheTrailingTag()
	{
		// Longer than the 1024-byte pending array and not a whole number of blocks.
		byte[] plain = Enumerable.Range(0, 2003).Select(i => (byte)(i * 7)).ToArray();
		Assert.Equal(plain, ReadAll(Sealed(plain)));
		Assert.Equal(plain, ReadAll(new TrickleStream(Sealed(plain))));
	}

	[Fact]
	public void Refuses_WriteMode_AMissingTag_AndAWrongTag()
	{
		Assert.ThrowsAny<Exception>(() => new AuthenticatedReadStream(new MemoryStream(), new XorTransform(), CryptoStreamMode.Write));
		Assert.ThrowsAny<Exception>(() => ReadAll(new byte[9]));
		byte[] wrongTag = Sealed(new byte[40]);
		wrongTag[wrongTag.Length - 1] ^= 1;
		Assert.ThrowsAny<Exception>(() => ReadAll(wrongTag));
	}
}
