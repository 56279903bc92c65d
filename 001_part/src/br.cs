internal static class br
{
	/// <summary>
	/// A finite iterator over ints, both the enumerable and its enumerator: it yields abf once.
	/// </summary>
	internal sealed class bu : fp<int>, hq<int>
	{
		private int state;

		private int current;

		public int abf;

		public bu(int state)
		{
			this.state = state;
		}

		public hq<int> __n36b5a420292b194685e4690b()
		{
			return this;
		}

		public bool __nf488cc75923aae4e6d704ca0()
		{
			if (state == 0)
			{
				return false;
			}
			state = 0;
			current = abf;
			return true;
		}

		public int __n511f135299497fd1137c0286()
		{
			return current;
		}

		public void __n54630d426985ef7a04944847()
		{
			state = 0;
		}
	}
}
