/*
 * Maps integer ids to strings stored in an embedded resource, decoding each string on first use
 * and caching it. GetString checks StringCache under a lock on the cache and otherwise calls
 * ResolveString, so all decoding is serialized. The static constructor records what it finds on
 * the call stack in callerFlags and initState. The first ResolveString opens the resource, reads
 * its header and derives seed, and later calls reuse that reader and seed. Each record is reached
 * by seeking to a position computed from the id, then descrambled, optionally decompressed, and
 * decoded as ASCII or UTF-16.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Text;

internal static partial class StringResolver
{
	/// <summary>
	/// Open-addressing table keyed by int, with linear probing; a null Value marks an empty slot.
	/// The length stays a power of two so key &amp; (length - 1) picks the home slot, and the table
	/// doubles once more than half the slots are used, which keeps a free slot for Find to stop on.
	/// </summary>
	internal sealed class StringCache
	{
		internal struct CacheEntry
		{
			public int Key;

			public string Value;
		}

		private CacheEntry[] entries;

		private int count;

		public StringCache()
		{
			entries = new CacheEntry[16];
		}

		/// <summary>
		/// Picks the smallest power of two from 16 upward that is at least twice capacity; e.g.
		/// capacity 20 gives 40 and a table of 64. If doubling overflows to a negative size, it
		/// falls back to 16.
		/// </summary>
		public StringCache(int capacity)
		{
			int size = 16;
			capacity <<= 1;
			while (size < capacity && size > 0)
			{
				size <<= 1;
			}
			if (size < 0)
			{
				size = 16;
			}
			entries = new CacheEntry[size];
		}

		public int Count()
		{
			return count;
		}

		/// <summary>
		/// Rehashes every occupied entry into a table twice as long and recounts them. If the
		/// doubled length overflows, nothing changes.
		/// </summary>
		private void Grow()
		{
			int newCount = 0;
			CacheEntry[] oldEntries = entries;
			int oldLength = oldEntries.Length;
			int newLength = oldLength * 2;
			if (newLength > 0)
			{
				CacheEntry[] newEntries = new CacheEntry[newLength];
				for (int i = 0; i < oldLength; i++)
				{
					string value = oldEntries[i].Value;
					if (value != null)
					{
						int key = oldEntries[i].Key;
						int slot = key & (newLength - 1);
						while (true)
						{
							if (newEntries[slot].Value == null)
							{
								newEntries[slot].Value = value;
								newEntries[slot].Key = key;
								newCount++;
								break;
							}
							slot++;
							if (slot >= newLength)
							{
								slot = 0;
							}
						}
					}
				}
				entries = newEntries;
				count = newCount;
			}
		}

		/// <summary>
		/// Probes from the home slot until it finds the key or an empty slot, returning null when
		/// the key is absent.
		/// </summary>
		public string Find(int key)
		{
			CacheEntry[] table = entries;
			int length = table.Length;
			int slot = key & (length - 1);
			string result = null;
			while (true)
			{
				if (table[slot].Key == key)
				{
					result = table[slot].Value;
					break;
				}
				if (table[slot].Value == null)
				{
					break;
				}
				slot++;
				if (slot >= length)
				{
					slot = 0;
				}
			}

			return result;
		}

		/// <summary>
		/// An existing key has its value replaced without changing count; a new key takes the first
		/// empty slot and may trigger Grow.
		/// </summary>
		public void Add(int key, string value)
		{
			CacheEntry[] table = entries;
			int length = table.Length;
			int threshold = length >> 1;
			int slot = key & (length - 1);
			while (true)
			{
				int existingKey = table[slot].Key;
				bool isEmpty = table[slot].Value == null;
				if (existingKey == key || isEmpty)
				{
					table[slot].Value = value;
					if (isEmpty)
					{
						table[slot].Key = key;
						count++;
						if (count > threshold)
						{
							Grow();
						}
						break;
					}
					break;
				}
				slot++;
				if (slot >= length)
				{
					slot = 0;
				}
			}
		}
	}

	/// <summary>
	/// Little-endian reader over the resource stream. The fixed-size reads throw
	/// EndOfStreamException at the end, but ReadBytes may come up short.
	/// </summary>
	private sealed class ResourceStreamReader
	{
		private Stream stream;

		private byte[] buffer;

		public ResourceStreamReader(Stream source)
		{
			stream = source;
			buffer = new byte[4];
		}

		public Stream GetBaseStream()
		{
			return stream;
		}

		public short ReadInt16()
		{
			FillBuffer(2);
			return (short)(buffer[0] | (buffer[1] << 8));
		}

		public int ReadInt32()
		{
			FillBuffer(4);
			return buffer[0] | (buffer[1] << 8) | (buffer[2] << 16) | (buffer[3] << 24);
		}

		private void ThrowEndOfStream()
		{
			throw new EndOfStreamException();
		}

		/// <summary>
		/// Loops because Stream.Read may return fewer bytes than asked; only a read of 0 means the
		/// stream ended.
		/// </summary>
		private void FillBuffer(int size)
		{
			int filled = 0;
			int read = 0;
			if (size == 1)
			{
				read = stream.ReadByte();
				if (read == -1)
				{
					ThrowEndOfStream();
				}
				buffer[0] = (byte)read;
			}
			else
			{
				while (true)
				{
					read = stream.Read(buffer, filled, size - filled);
					if (read == 0)
					{
						ThrowEndOfStream();
					}
					filled += read;
					if (filled >= size)
					{
						break;
					}
				}
			}
		}

		/// <summary>
		/// Nulls both fields, so the reader cannot be used again after closing.
		/// </summary>
		public void CloseStream()
		{
			Stream source = stream;
			stream = null;
			if (source != null)
			{
				source.Close();
			}
			buffer = null;
		}

		/// <summary>
		/// Reads until count bytes arrive or the stream ends, and copies a short result into an
		/// array of exactly the bytes read. A negative count throws.
		/// </summary>
		public byte[] ReadBytes(int count)
		{
			if (count < 0)
			{
				throw new ArgumentOutOfRangeException();
			}
			byte[] result = new byte[count];
			int total = 0;
			do
			{
				int read = stream.Read(result, total, count);
				if (read == 0)
				{
					break;
				}
				total += read;
				count -= read;
			}
			while (count > 0);
			if (total != result.Length)
			{
				byte[] trimmed = new byte[total];
				Buffer.BlockCopy(result, 0, trimmed, 0, total);
				result = trimmed;
			}
			return result;
		}
	}

	/// <summary>
	/// Key bytes shared by every record, set when the resource header gives a nonzero length;
	/// otherwise each record is decoded with its own key bytes.
	/// </summary>
	private static byte[] sharedKey;

	/// <summary>
	/// Running check value built up by ResolveString from the stack checks; several later branches
	/// compare it with fixed values and change the output.
	/// </summary>
	private static int state;

	/// <summary>
	/// Key derived on the first resolve and reused for every later record until the reader is
	/// closed.
	/// </summary>
	private static int seed;

	private static StringCache cache;

	private static byte[] publicKeyToken;

	/// <summary>
	/// Record key length used when sharedKey is null; -1 means each record stores its own length.
	/// </summary>
	private static short keyLength;

	/// <summary>
	/// Stack-check result from the static constructor, consumed and zeroed by the first resolve.
	/// </summary>
	private static int initState;

	private static ResourceStreamReader reader;

	private static CallerKind callerFlags;

	/// <summary>
	/// Builds the cache, then inspects the first frame left after skipping two. A
	/// RuntimeMethodHandle declaring type sets CallerKind.Method; a missing type sets
	/// Authentication or Unknown, depending on IsTrustedCaller for the next frame; any other type
	/// sets Authentication. Each branch also folds a different value into check, which is added to
	/// initState.
	/// </summary>
	[MethodImpl(MethodImplOptions.NoInlining)]
	static StringResolver()
	{
		int salt = -2067973426;
		int mix = salt + 152662544;
		cache = new StringCache(((salt ^ -158047719) + mix));
		int frameIndex = 2;
		StackTrace stackTrace = new StackTrace(frameIndex, fNeedFileInfo: false);
		frameIndex = frameIndex - 2;
		StackFrame frame = stackTrace.GetFrame(frameIndex);
		int check = -~~-(-~-~~(1562552993 - salt ^ mix)) ^ -~-~~-(-~~(salt + -625886607 + mix));
		int callerIndex = frameIndex;
		MethodBase methodBase = frame?.GetMethod();
		if (frame != null)
		{
			check ^= -~~-(-~-~~(-447879251 - salt ^ mix));
		}
		Type type = methodBase?.DeclaringType;
		if (type == typeof(RuntimeMethodHandle))
		{
			callerFlags |= CallerKind.Method;
			check ^= (salt ^ 158042827) - mix + frameIndex;
		}
		else if (type == null)
		{
			if (IsTrustedCaller(stackTrace, callerIndex))
			{
				callerFlags |= CallerKind.Authentication;
				check ^= -~-~~-~-~-~(-152686582 - salt + mix) - frameIndex;
			}
			else
			{
				callerFlags |= CallerKind.Unknown;
				check ^= ~-~-(-~~-~-~(salt + -311654198 ^ mix));
			}
		}
		else
		{
			check ^= ~-(-~-~-~~-~(-152686580 - salt + mix)) - frameIndex;
			callerFlags |= CallerKind.Authentication;
		}

		initState = check + initState;
	}

	/// <summary>
	/// The lock is on the cache object, so concurrent callers wait while one decodes, and a cache
	/// hit never touches the resource.
	/// </summary>
	[MethodImpl(MethodImplOptions.NoInlining)]
	internal static string GetString(int id)
	{
		string result;
		lock (cache)
		{
			string text = cache.Find(id);
			if (text != null)
			{
				result = text;
			}
			else
			{
				result = ResolveString(id, cacheResult: true);
			}
		}

		return result;
	}

	/// <summary>
	/// Loops only to follow redirect records; every other path returns. When cacheResult is false,
	/// the result is kept out of the cache.
	/// </summary>
	[MethodImpl(MethodImplOptions.NoInlining)]
	private static string ResolveString(int id, bool cacheResult)
	{
		int salt = 1516067539;
		int mix = -1543388277 ^ salt;
		string text = null;
		while (true)
		{
			int key;
			// On first use, or after the reader was closed, this branch opens a manifest resource
			// of this assembly, repeats the stack check into state, reads the header and derives
			// the key.
			if (reader == null)
			{
				Assembly executingAssembly = Assembly.GetExecutingAssembly();
				Assembly assembly = Assembly.GetCallingAssembly();
				state |= 1545163773 - salt + mix;
				Assembly resourceAssembly = executingAssembly;
				StringBuilder stringBuilder = new StringBuilder();
				int packed = -1006215536 + salt - mix;
				stringBuilder.Append((char)packed).Append((char)(packed >> 16));
				packed = 2080956797 - salt + mix;
				stringBuilder.Append((char)packed).Append((char)(packed >> 16));
				packed = salt ^ -2079857779 ^ mix;
				stringBuilder.Append((char)packed).Append((char)(packed >> 16));
				packed = 2080432509 - salt + mix;
				stringBuilder.Append((char)(packed >> 16)).Append((char)packed);
				packed = salt + -1006543222 - mix;
				stringBuilder.Append((char)packed).Append((char)(packed >> 16));
				packed = 951587885 - salt ^ mix;
				stringBuilder.Append((char)packed).Append((char)(packed >> 16));
				packed = salt + -951309355 + mix;
				stringBuilder.Append((char)packed).Append((char)(packed >> 16));
				Stream stream = resourceAssembly.GetManifestResourceStream(stringBuilder.ToString());
				int frameIndex = 2;
				StackTrace stackTrace = new StackTrace(frameIndex, fNeedFileInfo: false);
				state ^= salt ^ -1543382323 ^ mix | frameIndex;
				frameIndex = frameIndex - 2;
				StackFrame frame = stackTrace.GetFrame(frameIndex);
				int callerIndex = frameIndex;
				MethodBase methodBase = frame?.GetMethod();
				state ^= frameIndex + (-1543553275 + salt - mix);
				Type type = methodBase?.DeclaringType;
				if (frame == null)
				{
					state ^= 1488788670 - salt ^ mix;
				}
				bool suspicious = type == typeof(RuntimeMethodHandle);
				state ^= salt + -1488581515 + mix;
				if (!suspicious)
				{
					suspicious = type == null;
					if (suspicious)
					{
						if (IsTrustedCaller(stackTrace, callerIndex))
						{
							suspicious = false;
						}
						else
						{
							state ^= -1543333096 ^ salt ^ mix;
						}
					}
				}
				if (suspicious == (stackTrace != null))
				{
					state = 32 ^ state;
				}
				state ^= -1488575173 + salt + mix | (1 + frameIndex);
				reader = new ResourceStreamReader(stream);
				// If the header's first value is nonzero, it is the length of a key shared by all
				// records; if it is zero, a second value gives keyLength.
				short firstShort = (short)(reader.ReadInt16() ^ (short)~~-~-~-~-(1543399957 ^ salt ^ mix));
				if (firstShort == 0)
				{
					keyLength = (short)(reader.ReadInt16() ^ (short)~~-~-~-~-(1488593217 - salt - mix));
				}
				else
				{
					sharedKey = reader.ReadBytes(firstShort);
				}
				assembly = executingAssembly;
				AssemblyName assemblyName = GetAssemblyName(assembly);
				publicKeyToken = GetPublicKeyToken(assemblyName);
				// initState is zeroed after use, so its stack result feeds only this derivation.
				// The key is then mixed with the low 32 bits of the current tick count and with a
				// value run through Sequences.SingleValue, and the result is stored in seed.
				key = initState;
				initState = 0;
				long ticks = DateTime.Now.Ticks;
				key ^= (int)ticks;
				key ^= salt + -1933620943 ^ mix;
				packed = key;
				int product = packed * (1488586968 - salt - mix) % (1494740550 ^ salt ^ mix);
				int counter = -1543553286 + salt - mix;
				ushort rnd = (ushort)(product - (salt + 2105735342 ^ mix) ^ 435721468 - salt + mix);
				int seedValue = rnd;
				IEnumerator<int> sequence = new Sequences.SingleValue(1543388277 ^ salt | mix)
				{
					Value = seedValue
				}.GetEnumerator();
				try
				{
					while (sequence.MoveNext())
					{
						int item = sequence.Current;
						rnd = (ushort)(rnd ^ (item - counter));
						counter -= 3 + (rnd >> 8);
					}
				}
				finally
				{
					sequence?.Dispose();
				}
				int mixed = rnd;
				key ^= 1489296733 - salt - mix + ~~-~-~-~-(-~-~~-~(-1488581439 + salt ^ mix));
				key ^= ~-~-~~-~(-~~(958854636 - salt - mix));
				key = mixed + key;
				seed = key;
				state = state & ((salt ^ 1274952905) + mix) ^ (1488576175 - salt ^ mix);
				// If none of the masked callerFlags bits are set, state is forced to a fixed
				// value, which steers the comparisons below.
				if (((int)callerFlags & ~-~-~~-(~~((salt ^ 1543388234) + mix))) == 0)
				{
					state = -1543579633 + salt ^ mix;
				}
			}
			else
			{
				key = seed;
			}
			// One particular state returns a fixed three-character string without reading the
			// resource.
			if (state == 1543597365 - salt + mix)
			{
				char[] chars = new char[3]
				{
					(char)((salt ^ -1543388317) - mix),
					'0',
					(char)(1543553491 - salt + mix)
				};
				text = new string(chars);
				return text;
			}
			// The record position combines the id with key and fixed values; every read below
			// depends on the stream sitting there.
			int position = id ^ salt + 1109199475 - mix ^ key;
			position ^= (74179315 ^ salt) + mix;
			reader.GetBaseStream().Position = position;
			byte[] keyBytes;
			if (sharedKey != null)
			{
				keyBytes = sharedKey;
			}
			else
			{
				short length;
				if (keyLength == -1)
				{
					length = (short)(reader.ReadInt16() ^ (1488581388 - salt ^ mix) ^ position);
				}
				else
				{
					length = keyLength;
				}
				if (length == 0)
				{
					keyBytes = null;
				}
				else
				{
					keyBytes = reader.ReadBytes(length);
					// The stored key bytes are XORed with the bytes of seed in turn; e.g. index 5
					// shifts by (5 & 3) * 8 = 8, so it uses the second-lowest byte of seed.
					for (int i = 0; i != keyBytes.Length; i++)
					{
						keyBytes[i] ^= (byte)(seed >> ((3 & i) << 3));
					}
				}
			}
			// A header equal to a fixed value marks a redirect: the next four bytes hold another
			// id, taken from bytes 1, 3, 0 and 2, high to low, and combined with key. A cached
			// target returns at once. Otherwise the loop resolves the target, and any caching
			// happens under the target id, not the one first requested.
			int header = reader.ReadInt32() ^ position ^ ~-~-~-~(-~~-~-~(1719862186 + salt + mix)) ^ key;
			if (header == (salt ^ 1543388277 | mix))
			{
				byte[] redirect = reader.ReadBytes(4);
				id = -402058243 + salt + mix ^ key;
				id = (redirect[2] | (redirect[3] << 16) | (redirect[0] << 8) | (redirect[1] << 24)) ^ -id;
				text = cache.Find(id);
				if (text != null)
				{
					return text;
				}
				continue;
			}
			// Other headers carry three flag bits (ASCII, compressed, do-not-cache) and, after
			// masking, the record length.
			bool isAscii = (header & (2025452587 - salt - mix)) != 0;
			bool isCompressed = (header & (603930245 + salt ^ mix)) != 0;
			bool noCache = (header & (salt ^ 1677837195) - mix) != 0;
			header &= -1757017132 + salt ^ mix;
			byte[] encoded = reader.ReadBytes(header);
			// keyBytes must hold at least three bytes: bytes 0 and 2 seed a 32-bit linear
			// congruential generator, and byte 1 is a constant XOR mask.
			byte xorByte = keyBytes[1];
			int dataLength = encoded.Length;
			byte previous = (byte)(11 + dataLength ^ 7 + xorByte);
			uint lcg = (uint)(keyBytes[0] | (keyBytes[2] << 8)) + ((uint)previous << 3);
			ushort stream16 = 0;
			// Every even index steps the generator and takes its high 16 bits; the low byte serves
			// that index and the high byte serves the next one. Each byte also mixes in 3 plus the
			// previous stored byte, so decoding chains on the stored bytes, not on the results.
			for (int index = 0; index < dataLength; index++)
			{
				if ((1 & index) == 0)
				{
					lcg = lcg * (uint)(1488795688 - salt - mix) + (uint)(salt + -1541624632 ^ mix);
					stream16 = (ushort)(lcg >> 16);
				}
				byte rndByte = (byte)stream16;
				stream16 >>= 8;
				byte current = encoded[index];
				encoded[index] = (byte)(xorByte ^ current ^ 3 + previous ^ rndByte);
				previous = current;
			}
			byte[] decoded = encoded;
			// A second XOR uses the assembly's public key token, each byte rotated left by 3 and
			// reused every 8 positions. It is applied only when the token's presence agrees with
			// state matching a fixed value.
			if (!((publicKeyToken != null) != (state == (salt ^ 1541846525) + mix)))
			{
				for (int i = 0; i < header; i++)
				{
					byte keyByte = publicKeyToken[7 & i];
					keyByte = (byte)((keyByte << 3) | (keyByte >> 5));
					decoded[i] = (byte)(decoded[i] ^ keyByte);
				}
			}
			int marker = state - 12;
			byte[] output;
			if (!isCompressed)
			{
				output = decoded;
			}
			else
			{
				// A compressed record starts with the output length, taken from bytes 1, 0, 3 and
				// 2, high to low; the packed data follows from offset 4.
				header = (decoded[2] | (decoded[0] << 16) | (decoded[3] << 8) | (decoded[1] << 24));
				output = new byte[header];
				Decompress(decoded, 4, output);
			}
			// ASCII output widens each byte to a char and requires marker to match; everything
			// else is read as UTF-16 little-endian.
			if (isAscii && marker == 1490189477 - salt - mix)
			{
				char[] asciiChars = new char[header];
				for (int i = 0; i < header; i++)
				{
					asciiChars[i] = (char)output[i];
				}
				text = new string(asciiChars);
			}
			else
			{
				text = Encoding.Unicode.GetString(output, 0, output.Length);
			}
			// If the adjusted marker differs from a fixed value, the decoded text is replaced by a
			// number formatted with a one-character format string.
			marker += salt + -1488581548 + mix + (3 & marker) << 5;
			if (marker != (1486970005 - salt ^ mix))
			{
				int number = header + key ^ salt + -1542616835 - mix ^ marker & (1488582440 - salt ^ mix);
				StringBuilder formatBuilder = new StringBuilder();
				int formatChar = (salt ^ 1543388627) + mix;
				formatBuilder.Append((char)(byte)formatChar);
				text = number.ToString(formatBuilder.ToString());
			}
			// Cached strings are interned. Once the cache reaches a fixed count, the reader and
			// key material are released, and the next miss reopens the resource.
			if (!noCache & cacheResult)
			{
				text = string.Intern(text);
				cache.Add(id, text);
				if (cache.Count() == 1488583136 - salt - mix)
				{
					reader.CloseStream();
					reader = null;
					sharedKey = null;
					publicKeyToken = null;
				}
			}
			return text;
		}
	}

	/// <summary>
	/// Falls back to parsing FullName when GetName throws.
	/// </summary>
	private static AssemblyName GetAssemblyName(Assembly assembly)
	{
		try
		{
			return assembly.GetName();
		}
		catch
		{
			return new AssemblyName(assembly.FullName);
		}
	}

	/// <summary>
	/// An empty token is turned into null, so an empty token and a missing one are treated alike.
	/// </summary>
	private static byte[] GetPublicKeyToken(AssemblyName assemblyName)
	{
		byte[] token = assemblyName.GetPublicKeyToken();
		if (token != null && token.Length == 0)
		{
			token = null;
		}
		return token;
	}

	/// <summary>
	/// Looks at the frame one past frameIndex and returns true only when that method's assembly has
	/// an 8-byte public key token whose first and last bytes are 183 and 137.
	/// </summary>
	[MethodImpl(MethodImplOptions.NoInlining)]
	private static bool IsTrustedCaller(StackTrace stackTrace, int frameIndex)
	{
		StackFrame frame = stackTrace.GetFrame(frameIndex + 1);
		Assembly assembly = frame?.GetMethod()?.DeclaringType?.Assembly;
		if (assembly != null)
		{
			AssemblyName assemblyName = GetAssemblyName(assembly);
			byte[] token = GetPublicKeyToken(assemblyName);
			if (token != null && token.Length == 8 && token[0] == 183 && token[7] == 137)
			{
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// Fills output from an LZ-style stream. Each flag byte covers the next eight items, lowest bit
	/// first: a clear bit copies one literal byte, and a set bit reads a two-byte back-reference.
	/// Decoding stops when output is full or a reference points before the start.
	/// </summary>
	private static void Decompress(byte[] source, int offset, byte[] output)
	{
		int written = 0;
		int flagBit = 0;
		int flags = 0;
		// Starting at 128 makes the first shift reach 256, so a flag byte is read before the first
		// item.
		flagBit = 128;
		int outputLength = output.Length;
		while (written < outputLength)
		{
			if ((flagBit <<= 1) == 256)
			{
				flagBit = 1;
				flags = source[offset++];
			}
			if ((flags & flagBit) != 0)
			{
				// The length is the top six bits of the first byte plus 3, and the distance is the
				// low ten bits of the two bytes; the loop copies one byte more than that length.
				// E.g. 0x05 0x10 gives length 4 and distance 0x110 = 272, and copies 5 bytes.
				// Copying byte by byte lets a short distance repeat recent output.
				int runLength = (source[offset] >> 2) + 3;
				int distance = ((source[offset] << 8) | source[offset + 1]) & 0x3FF;
				offset += 2;
				int copyFrom = written - distance;
				if (copyFrom < 0)
				{
					break;
				}
				do
				{
					output[written++] = output[copyFrom++];
				}
				while ((runLength = runLength - 1) >= 0 && written < outputLength);
			}
			else
			{
				output[written++] = source[offset++];
			}
		}
	}
}
