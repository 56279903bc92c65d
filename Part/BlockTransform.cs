/*
 * Base for block transforms that leaves naming, setup, sizing, Encrypt, Decrypt, Finish and Reset
 * to subclasses. It adds overloads that default the offset and length to the whole array, or that
 * copy a result into a caller's buffer. The copying overloads check that the output has room
 * before copying, and they return the number of bytes written.
 */
using System;
using System.Security.Cryptography;

internal abstract class BlockTransform : IBlockTransform
{
    public abstract string Name();

    public abstract void Initialize(bool forEncryption, ICipherParameters parameters);

    public abstract int GetBlockSize();

    public abstract int GetEncryptOutputSize(int length);

    public abstract int GetDecryptOutputSize(int length);

    public abstract byte[] Encrypt(byte[] input, int offset, int length);

    public abstract byte[] Finish();

    public abstract byte[] Decrypt(byte[] input, int offset, int length);

    public abstract void Reset();

    /// <summary>
    /// Shared empty array that subclasses can return in place of a zero-length result.
    /// </summary>
    protected static readonly byte[] EmptyBytes = new byte[0];

    public virtual byte[] Encrypt(byte[] input)
    {
        return Encrypt(input, 0, input.Length);
    }

    public virtual int EncryptTo(byte[] input, byte[] output, int outputOffset)
    {
        return EncryptTo(input, 0, input.Length, output, outputOffset);
    }

    /// <summary>
    /// A null result counts as 0 bytes written. The output must have room from outputOffset, or
    /// OutputLengthException is thrown before anything is copied.
    /// </summary>
    public virtual int EncryptTo(byte[] input, int offset, int length, byte[] output, int outputOffset)
    {
        byte[] result = Encrypt(input, offset, length);
        if (result == null)
        {
            return 0;
        }

        if (outputOffset + result.Length > output.Length)
        {
            throw new OutputLengthException(StringResolver.GetString(-1865735217));
        }

        result.CopyTo(output, outputOffset);
        return result.Length;
    }

    public virtual byte[] Decrypt(byte[] input)
    {
        return Decrypt(input, 0, input.Length);
    }

    /// <summary>
    /// Writes Finish's bytes at outputOffset. Unlike the input overload there is no null check
    /// here, so Finish must return an array, possibly an empty one.
    /// </summary>
    public virtual int EncryptTo(byte[] output, int outputOffset)
    {
        byte[] result = Finish();
        if (outputOffset + result.Length > output.Length)
        {
            throw new OutputLengthException(StringResolver.GetString(-1865735217));
        }

        result.CopyTo(output, outputOffset);
        return result.Length;
    }

    public virtual int DecryptTo(byte[] input, byte[] output, int outputOffset)
    {
        return DecryptTo(input, 0, input.Length, output, outputOffset);
    }

    /// <summary>
    /// Writes the Encrypt result for the input, then the Finish result right after it, and returns
    /// the two counts added; e.g. 32 bytes and then 16 gives 48. Both steps go through EncryptTo,
    /// so the subclass's Encrypt and Finish produce the bytes.
    /// </summary>
    public virtual int DecryptTo(byte[] input, int offset, int length, byte[] output, int outputOffset)
    {
        int written = EncryptTo(input, offset, length, output, outputOffset);
        written += EncryptTo(output, outputOffset + written);
        return written;
    }

    protected BlockTransform()
    {
    }
}
