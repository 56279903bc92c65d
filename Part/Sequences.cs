/*
 * A one-shot int sequence that is its own enumerator, so after it has been enumerated or disposed,
 * enumerating it again yields nothing.
 */
using System;
using System.Collections;
using System.Collections.Generic;

internal static class Sequences
{
	/// <summary>
	/// A finite iterator over ints, both the enumerable and its enumerator: it yields Value once.
	/// </summary>
	internal sealed class SingleValue : IEnumerable<int>, IEnumerator<int>
	{
		/// <summary>
		/// Nonzero means Value is still pending, so a constructor argument of zero yields nothing
		/// at all.
		/// </summary>
		private int state;

		private int current;

		/// <summary>
		/// Value is read at the first MoveNext, so setting it after construction still takes
		/// effect.
		/// </summary>
		public int Value;

		public SingleValue(int state)
		{
			this.state = state;
		}

		public IEnumerator<int> GetEnumerator()
		{
			return this;
		}

		IEnumerator IEnumerable.GetEnumerator()
		{
			return this;
		}

		public bool MoveNext()
		{
			if (state == 0)
			{
				return false;
			}
			state = 0;
			current = Value;
			return true;
		}

		public int Current
		{
			get { return current; }
		}

		object IEnumerator.Current
		{
			get { return current; }
		}

		public void Reset()
		{
			throw new NotSupportedException();
		}

		public void Dispose()
		{
			state = 0;
		}
	}
}
