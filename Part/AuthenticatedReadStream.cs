/*
 * Decrypts a read-only stream whose last 10 bytes are an authentication tag, passing plaintext out
 * in 16-byte steps and checking the tag once the source ends. Read keeps 26 bytes (one block plus
 * the tag) buffered before it decrypts a block, so tag bytes never reach the transform as data.
 */
using System;
using System.IO;
using System.Security.Cryptography;

internal sealed class AuthenticatedReadStream : CryptoStream
{
	private Stream source;

	private IAuthenticatedTransform cipher;

	private byte[] pending;

	private int pendingStart;

	private int pendingEnd;

	/// <summary>
	/// Buffered bytes needed before a full block may be decrypted: 16 of data plus the 10-byte tag.
	/// This is never exceeded, because each source read asks only for the shortfall.
	/// </summary>
	private int lookahead;

	public AuthenticatedReadStream(Stream stream, IAuthenticatedTransform transform, CryptoStreamMode mode)
		: base(stream, transform, mode)
	{
		source = stream;
		cipher = transform;
		pending = new byte[1024];
		lookahead = 26;
		// Only read mode is accepted, and the check runs after the base constructor has already
		// taken the stream.
		if (mode != CryptoStreamMode.Read)
		{
			throw new Exception(StringResolver.GetString(-1865731489));
		}
	}

	public override int Read(byte[] buffer, int offset, int count)
	{
		int total = 0;
		while (total < count)
		{
			int available = pendingEnd - pendingStart;
			int needed = lookahead - available;
			// When the free space after pendingEnd cannot take the shortfall, the unread bytes are
			// moved to the front of the buffer.
			if (pending.Length - pendingEnd < needed)
			{
				int target = 0;
				for (int i = pendingStart; i < pendingEnd; i++)
				{
					pending[target] = pending[i];
					target++;
				}
				pendingEnd -= pendingStart;
				pendingStart = 0;
			}
			int read = source.Read(pending, pendingEnd, needed);
			pendingEnd += read;
			available = pendingEnd - pendingStart;
			if (available >= lookahead)
			{
				cipher.TransformBlock(pending, pendingStart, 16, buffer, offset);
				total += 16;
				offset += 16;
				pendingStart += 16;
				continue;
			}
			// A short read is not the end of the source: only a read of 0 bytes is.
			if (read > 0)
			{
				continue;
			}
			// At end of source, all but the last 10 buffered bytes are data; e.g. 21 buffered
			// gives 11 plaintext bytes and a 10-byte tag. Fewer than 10 means the tag itself is
			// cut short.
			if (available > 10)
			{
				int remaining = available - 10;
				cipher.TransformBlock(pending, pendingStart, remaining, buffer, offset);
				total += remaining;
				pendingStart += remaining;
			}
			else if (available < 10)
			{
				throw new Exception(StringResolver.GetString(-1865731464));
			}
			byte[] tag = cipher.GetTag();
			for (int j = 0; j < 10; j++)
			{
				if (tag[j] != pending[pendingStart + j])
				{
					throw new Exception(StringResolver.GetString(-1865731434));
				}
			}
			break;
		}

		return total;
	}
}
