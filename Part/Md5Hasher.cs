/*
 * Computes MD5 digests in managed code. ComputeHash feeds each complete 64-byte block to
 * ProcessBlock, which runs the 64-step compression into an Md5State. FinishBlock then pads the
 * tail with a 0x80 byte and the bit length and emits the 16-byte digest. The string overloads
 * encode the text first, UTF-8 by default, and the hex helpers format a digest as hex. The state
 * struct is passed by ref so each block updates the same running words.
 */
using System;
using System.Text;

internal sealed class Md5Hasher
{
    private Md5Hasher()
    {
    }

    /// <summary>
    /// Hashes the bytes the given encoding produces for text; both arguments must be non-null.
    /// </summary>
    public static byte[] ComputeHashBytes(string text, Encoding encoding)
    {
        if (text == null)
        {
            throw new ArgumentNullException(StringResolver.GetString(-1865686658), StringResolver.GetString(-1865686671));
        }

        if (encoding == null)
        {
            throw new ArgumentNullException(StringResolver.GetString(-1865686595), StringResolver.GetString(-1865686608));
        }

        return ComputeHash(encoding.GetBytes(text));
    }

    /// <summary>
    /// GetBytes adds no byte order mark, so the hash covers only the encoded characters.
    /// </summary>
    public static byte[] ComputeHashBytes(string text)
    {
        return ComputeHashBytes(text, new UTF8Encoding());
    }

    /// <summary>
    /// Hashes data first and returns the hex form of its digest, not of data itself.
    /// BitConverter.ToString gives uppercase hex pairs joined by hyphens, and the resolved string
    /// is then removed from that text.
    /// </summary>
    public static string ToHexString(byte[] data)
    {
        if (data == null)
        {
            throw new ArgumentNullException(StringResolver.GetString(-1865686966), StringResolver.GetString(-1865686671));
        }

        return BitConverter.ToString(ComputeHash(data)).Replace(StringResolver.GetString(-1865713968), string.Empty);
    }

    /// <summary>
    /// ToHexString does the hashing, so the encoded bytes are hashed exactly once.
    /// </summary>
    public static string ComputeHashHex(string text, Encoding encoding)
    {
        if (text == null)
        {
            throw new ArgumentNullException(StringResolver.GetString(-1865686947), StringResolver.GetString(-1865686671));
        }

        if (encoding == null)
        {
            throw new ArgumentNullException(StringResolver.GetString(-1865686960), StringResolver.GetString(-1865686933));
        }

        return ToHexString(encoding.GetBytes(text));
    }

    public static string ComputeHashHex(string text)
    {
        return ComputeHashHex(text, new UTF8Encoding());
    }

    public static byte[] ComputeHash(byte[] data)
    {
        if (data == null)
        {
            throw new ArgumentNullException(StringResolver.GetString(-1865686789), StringResolver.GetString(-1865686671));
        }

        // The starting words are the fixed MD5 initial values, and the state is a local, so each
        // call hashes independently.
        Md5State state = default(Md5State);
        state.A = 1732584193u;
        state.B = 4023233417u;
        state.C = 2562383102u;
        state.D = 271733878u;
        int offset;
        // Processes every complete block; e.g. 100 bytes runs one block at offset 0, leaving
        // offset 64 and 36 tail bytes for FinishBlock. Empty input skips the loop and pads a
        // single block.
        for (offset = 0; offset <= data.Length - 64; offset += 64)
        {
            ProcessBlock(data, ref state, offset);
        }

        // The bit length is computed as a long, so inputs of 256 MB or more don't overflow an int
        // count.
        return FinishBlock(data, offset, data.Length - offset, state, (long)data.Length * 8L);
    }

    /// <summary>
    /// Pads the final partial block. length must be below 64, which ComputeHash guarantees, and the
    /// freshly zeroed block supplies the zero padding.
    /// </summary>
    internal static byte[] FinishBlock(byte[] data, int offset, int length, Md5State state, long bitLength)
    {
        byte[] block = new byte[64];
        // BitConverter.GetBytes uses the machine's byte order, so the length field and the digest
        // words are little-endian on little-endian hosts.
        byte[] lengthBytes = BitConverter.GetBytes(bitLength);
        Array.Copy(data, offset, block, 0, length);
        // The 0x80 marker always fits, since length is at most 63.
        block[length] = 128;
        // The length occupies bytes 56 to 63, so a tail of 56 or more bytes leaves no room and a
        // second zero block carries it; e.g. 120 bytes of input leaves 56 tail bytes and needs two
        // final blocks.
        if (length < 56)
        {
            Array.Copy(lengthBytes, 0, block, 56, 8);
            ProcessBlock(block, ref state, 0);
        }
        else
        {
            ProcessBlock(block, ref state, 0);
            block = new byte[64];
            Array.Copy(lengthBytes, 0, block, 56, 8);
            ProcessBlock(block, ref state, 0);
        }

        // The digest is A, B, C and D in that order, four bytes each.
        byte[] digest = new byte[16];
        Array.Copy(BitConverter.GetBytes(state.A), 0, digest, 0, 4);
        Array.Copy(BitConverter.GetBytes(state.B), 0, digest, 4, 4);
        Array.Copy(BitConverter.GetBytes(state.C), 0, digest, 8, 4);
        Array.Copy(BitConverter.GetBytes(state.D), 0, digest, 12, 4);
        return digest;
    }

    /// <summary>
    /// Performs one compression step: 64 operations in four rounds of 16, each round with its own
    /// mixing function, order of message words, shifts and constants.
    /// </summary>
    internal static void ProcessBlock(byte[] data, ref Md5State state, int offset)
    {
        uint[] block = ToWords(data, offset);
        uint hashA = state.A;
        uint hashB = state.B;
        uint hashC = state.C;
        uint hashD = state.D;
        // Each call updates one working word, and the target cycles through A, D, C and B, so the
        // argument order must stay as written.
        hashA = RoundF(hashA, hashB, hashC, hashD, block[0], 7, 3614090360u);
        hashD = RoundF(hashD, hashA, hashB, hashC, block[1], 12, 3905402710u);
        hashC = RoundF(hashC, hashD, hashA, hashB, block[2], 17, 606105819u);
        hashB = RoundF(hashB, hashC, hashD, hashA, block[3], 22, 3250441966u);
        hashA = RoundF(hashA, hashB, hashC, hashD, block[4], 7, 4118548399u);
        hashD = RoundF(hashD, hashA, hashB, hashC, block[5], 12, 1200080426u);
        hashC = RoundF(hashC, hashD, hashA, hashB, block[6], 17, 2821735955u);
        hashB = RoundF(hashB, hashC, hashD, hashA, block[7], 22, 4249261313u);
        hashA = RoundF(hashA, hashB, hashC, hashD, block[8], 7, 1770035416u);
        hashD = RoundF(hashD, hashA, hashB, hashC, block[9], 12, 2336552879u);
        hashC = RoundF(hashC, hashD, hashA, hashB, block[10], 17, 4294925233u);
        hashB = RoundF(hashB, hashC, hashD, hashA, block[11], 22, 2304563134u);
        hashA = RoundF(hashA, hashB, hashC, hashD, block[12], 7, 1804603682u);
        hashD = RoundF(hashD, hashA, hashB, hashC, block[13], 12, 4254626195u);
        hashC = RoundF(hashC, hashD, hashA, hashB, block[14], 17, 2792965006u);
        hashB = RoundF(hashB, hashC, hashD, hashA, block[15], 22, 1236535329u);
        // The second round takes words in steps of 5 mod 16, starting at 1.
        hashA = RoundG(hashA, hashB, hashC, hashD, block[1], 5, 4129170786u);
        hashD = RoundG(hashD, hashA, hashB, hashC, block[6], 9, 3225465664u);
        hashC = RoundG(hashC, hashD, hashA, hashB, block[11], 14, 643717713u);
        hashB = RoundG(hashB, hashC, hashD, hashA, block[0], 20, 3921069994u);
        hashA = RoundG(hashA, hashB, hashC, hashD, block[5], 5, 3593408605u);
        hashD = RoundG(hashD, hashA, hashB, hashC, block[10], 9, 38016083u);
        hashC = RoundG(hashC, hashD, hashA, hashB, block[15], 14, 3634488961u);
        hashB = RoundG(hashB, hashC, hashD, hashA, block[4], 20, 3889429448u);
        hashA = RoundG(hashA, hashB, hashC, hashD, block[9], 5, 568446438u);
        hashD = RoundG(hashD, hashA, hashB, hashC, block[14], 9, 3275163606u);
        hashC = RoundG(hashC, hashD, hashA, hashB, block[3], 14, 4107603335u);
        hashB = RoundG(hashB, hashC, hashD, hashA, block[8], 20, 1163531501u);
        hashA = RoundG(hashA, hashB, hashC, hashD, block[13], 5, 2850285829u);
        hashD = RoundG(hashD, hashA, hashB, hashC, block[2], 9, 4243563512u);
        hashC = RoundG(hashC, hashD, hashA, hashB, block[7], 14, 1735328473u);
        hashB = RoundG(hashB, hashC, hashD, hashA, block[12], 20, 2368359562u);
        // The third round takes words in steps of 3 mod 16, starting at 5.
        hashA = RoundH(hashA, hashB, hashC, hashD, block[5], 4, 4294588738u);
        hashD = RoundH(hashD, hashA, hashB, hashC, block[8], 11, 2272392833u);
        hashC = RoundH(hashC, hashD, hashA, hashB, block[11], 16, 1839030562u);
        hashB = RoundH(hashB, hashC, hashD, hashA, block[14], 23, 4259657740u);
        hashA = RoundH(hashA, hashB, hashC, hashD, block[1], 4, 2763975236u);
        hashD = RoundH(hashD, hashA, hashB, hashC, block[4], 11, 1272893353u);
        hashC = RoundH(hashC, hashD, hashA, hashB, block[7], 16, 4139469664u);
        hashB = RoundH(hashB, hashC, hashD, hashA, block[10], 23, 3200236656u);
        hashA = RoundH(hashA, hashB, hashC, hashD, block[13], 4, 681279174u);
        hashD = RoundH(hashD, hashA, hashB, hashC, block[0], 11, 3936430074u);
        hashC = RoundH(hashC, hashD, hashA, hashB, block[3], 16, 3572445317u);
        hashB = RoundH(hashB, hashC, hashD, hashA, block[6], 23, 76029189u);
        hashA = RoundH(hashA, hashB, hashC, hashD, block[9], 4, 3654602809u);
        hashD = RoundH(hashD, hashA, hashB, hashC, block[12], 11, 3873151461u);
        hashC = RoundH(hashC, hashD, hashA, hashB, block[15], 16, 530742520u);
        hashB = RoundH(hashB, hashC, hashD, hashA, block[2], 23, 3299628645u);
        // The fourth round takes words in steps of 7 mod 16, starting at 0.
        hashA = RoundI(hashA, hashB, hashC, hashD, block[0], 6, 4096336452u);
        hashD = RoundI(hashD, hashA, hashB, hashC, block[7], 10, 1126891415u);
        hashC = RoundI(hashC, hashD, hashA, hashB, block[14], 15, 2878612391u);
        hashB = RoundI(hashB, hashC, hashD, hashA, block[5], 21, 4237533241u);
        hashA = RoundI(hashA, hashB, hashC, hashD, block[12], 6, 1700485571u);
        hashD = RoundI(hashD, hashA, hashB, hashC, block[3], 10, 2399980690u);
        hashC = RoundI(hashC, hashD, hashA, hashB, block[10], 15, 4293915773u);
        hashB = RoundI(hashB, hashC, hashD, hashA, block[1], 21, 2240044497u);
        hashA = RoundI(hashA, hashB, hashC, hashD, block[8], 6, 1873313359u);
        hashD = RoundI(hashD, hashA, hashB, hashC, block[15], 10, 4264355552u);
        hashC = RoundI(hashC, hashD, hashA, hashB, block[6], 15, 2734768916u);
        hashB = RoundI(hashB, hashC, hashD, hashA, block[13], 21, 1309151649u);
        hashA = RoundI(hashA, hashB, hashC, hashD, block[4], 6, 4149444226u);
        hashD = RoundI(hashD, hashA, hashB, hashC, block[11], 10, 3174756917u);
        hashC = RoundI(hashC, hashD, hashA, hashB, block[2], 15, 718787259u);
        hashB = RoundI(hashB, hashC, hashD, hashA, block[9], 21, 3951481745u);
        // Adding the input state carries earlier blocks into the result; uint addition wraps under
        // the default unchecked context.
        state.A = hashA + state.A;
        state.B = hashB + state.B;
        state.C = hashC + state.C;
        state.D = hashD + state.D;
    }

    /// <summary>
    /// Every step has the same shape: x plus (target, mixing value, message word and constant)
    /// rotated left by shift. In F, y is chosen where x has a 1 bit and z elsewhere; ^
    /// uint.MaxValue is bitwise NOT.
    /// </summary>
    private static uint RoundF(uint target, uint x, uint y, uint z, uint word, int shift, uint constant)
    {
        return x + RotateLeft(target + ((x & y) | ((x ^ uint.MaxValue) & z)) + word + constant, shift);
    }

    /// <summary>
    /// In G, x is chosen where z has a 1 bit and y elsewhere.
    /// </summary>
    private static uint RoundG(uint target, uint x, uint y, uint z, uint word, int shift, uint constant)
    {
        return x +
               RotateLeft(target + ((x & z) | (y & ((z ^ uint.MaxValue)))) + word + constant, shift);
    }

    /// <summary>
    /// H is the plain XOR of the three words.
    /// </summary>
    private static uint RoundH(uint target, uint x, uint y, uint z, uint word, int shift, uint constant)
    {
        return x + RotateLeft(target + (x ^ y ^ z) + word + constant, shift);
    }

    private static uint RoundI(uint target, uint x, uint y, uint z, uint word, int shift, uint constant)
    {
        return x + RotateLeft(target + (y ^ (x | (z ^ uint.MaxValue))) + word + constant, shift);
    }

    /// <summary>
    /// Shifts used here run from 4 to 23, so neither shift is by 0 or 32.
    /// </summary>
    private static uint RotateLeft(uint value, int count)
    {
        return (value << count) | (value >> 32 - count);
    }

    /// <summary>
    /// Reads 16 little-endian words from the 64 bytes at offset; e.g. bytes 01 02 03 04 give
    /// 0x04030201. The caller must supply all 64 bytes.
    /// </summary>
    private static uint[] ToWords(byte[] data, int offset)
    {
        if (data == null)
        {
            throw new ArgumentNullException(StringResolver.GetString(-1865683186), StringResolver.GetString(-1865683199));
        }

        uint[] words = new uint[16];
        for (int i = 0; i < 16; i++)
        {
            words[i] = data[offset + i * 4];
            words[i] = words[i] + ((uint)data[offset + i * 4 + 1] << 8);
            words[i] = words[i] + ((uint)data[offset + i * 4 + 2] << 16);
            words[i] = words[i] + ((uint)data[offset + i * 4 + 3] << 24);
        }

        return words;
    }
}
