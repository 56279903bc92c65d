/*
 * Tests the array helpers of BlockTransform through AddOneTransform, a cipher with one-byte blocks
 * whose output is easy to predict. It covers whole-array Encrypt and Decrypt, and EncryptTo's
 * offset, bounds check and handling of a null result. It also covers how DecryptTo places Finish's
 * bytes.
 */
using System;
using System.Linq;
using Xunit;

public class BlockTransformTests
{
	/// <summary>
	/// The caller's cipher: Encrypt adds 1 to each byte (null for no input), Decrypt subtracts 1,
	/// and Finish returns two fixed bytes.
	/// </summary>
	private sealed class AddOneTransform : BlockTransform
	{
		/// <summary>
		/// Finish returns this same array every time, and DecryptTo is expected to write its two
		/// bytes right after the processed ones.
		/// </summary>
		public static readonly byte[] Tail = { 0xF0, 0xF1 };

		public override string Name() => "AddOne";

		public override void Initialize(bool forEncryption, ICipherParameters parameters)
		{
		}

		public override int GetBlockSize() => 1;

		public override int GetEncryptOutputSize(int length) => length;

		public override int GetDecryptOutputSize(int length) => length;

		public override byte[] Encrypt(byte[] input, int offset, int length)
		{
			// The null for empty input is what EncryptTo_CountsANullResultAsNoBytes relies on.
			return length == 0 ? null : input.Skip(offset).Take(length).Select(b => (byte)(b + 1)).ToArray();
		}

		public override byte[] Finish() => Tail;

		public override byte[] Decrypt(byte[] input, int offset, int length)
		{
			return input.Skip(offset).Take(length).Select(b => (byte)(b - 1)).ToArray();
		}

		public override void Reset()
		{
		}
	}

	[Fact]
	public void ArrayOverloads_ForwardToTheOffsetLengthForms()
	{
		var transform = new AddOneTransform();
		// {1,2} becomes {2,3} and {2,3} becomes {1,2}, so the array forms pass offset 0 and the
		// full length.
		Assert.Equal(new byte[] { 2, 3 }, transform.Encrypt(new byte[] { 1, 2 }));
		Assert.Equal(new byte[] { 1, 2 }, transform.Decrypt(new byte[] { 2, 3 }));
		byte[] output = new byte[4];
		// Writing two bytes at offset 1 fills output[1] and output[2] and leaves both ends zero;
		// the return value is the count written.
		Assert.Equal(2, transform.EncryptTo(new byte[] { 1, 2 }, output, 1));
		Assert.Equal(new byte[] { 0, 2, 3, 0 }, output);
	}

	[Fact]
	public void EncryptTo_ThrowsBeforeCopyingWhenTheOutputIsTooShort()
	{
		var transform = new AddOneTransform();
		byte[] output = { 9, 9, 9 };
		// Both calls need more room than output has after the offset, and the final assert shows
		// that the failed calls left the 9s untouched.
		Assert.ThrowsAny<Exception>(() => transform.EncryptTo(new byte[] { 1, 2, 3 }, output, 1));
		Assert.ThrowsAny<Exception>(() => transform.EncryptTo(output, 2));
		Assert.Equal(new byte[] { 9, 9, 9 }, output);
	}

	[Fact]
	public void EncryptTo_CountsANullResultAsNoBytes()
	{
		// EncryptTo must return 0 for Encrypt's null rather than throw, even when the output is
		// empty.
		Assert.Equal(0, new AddOneTransform().EncryptTo(new byte[0], new byte[0], 0));
	}

	[Fact]
	public void DecryptTo_WritesTheProcessedBytesAndThenFinishRightAfterThem()
	{
		byte[] output = new byte[6];
		// The processed bytes land at offsets 1 to 3 and Tail at 4 and 5, so the returned 5 is 3
		// plus Tail's length; offset 0 stays zero.
		Assert.Equal(5, new AddOneTransform().DecryptTo(new byte[] { 1, 2, 3 }, output, 1));
		Assert.Equal(new byte[] { 0, 2, 3, 4, 0xF0, 0xF1 }, output);
	}
}
