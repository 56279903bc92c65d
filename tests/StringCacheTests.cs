/*
 * Tests StringResolver.StringCache as a table from int keys to strings: lookup, replacing a key's
 * value, and growth when many keys share one slot.
 */
using System.Threading.Tasks;
using Xunit;

public class StringCacheTests
{
	[Fact]
	public void Find_ReturnsWhatAddStoredUnderTheKey()
	{
		var cache = new StringResolver.StringCache();
		cache.Add(7, "seven");
		cache.Add(23, "twenty-three");
		Assert.Equal("seven", cache.Find(7));
		Assert.Equal("twenty-three", cache.Find(23));
		// 39 is 16 past 23 and 32 past 7, so all three share a home slot, and Find must get past
		// both stored keys to report the absent one as null.
		Assert.Null(cache.Find(39));
	}

	[Fact]
	public void Add_ReplacesTheValueOfAnExistingKeyWithoutANewCount()
	{
		var cache = new StringResolver.StringCache();
		cache.Add(5, "old");
		cache.Add(5, "new");
		Assert.Equal("new", cache.Find(5));
		Assert.Equal(1, cache.Count());
	}

	/// <summary>
	/// Keys 16 apart share their home slot. Without growing, the 17th key finds no free slot and
	/// Add never returns.
	/// </summary>
	[Fact(Timeout = 10000)]
	public async Task Add_GrowsTheTableOnceOverHalfFullAndKeepsEveryKey()
	{
		// Running the loop inside Task.Run in an async test lets xUnit's Timeout fail the test if
		// Add never returns, instead of hanging the run.
		var cache = await Task.Run(() =>
		{
			var grown = new StringResolver.StringCache();
			for (int i = 0; i < 20; i++)
			{
				grown.Add(i * 16, "v" + i);
			}
			return grown;
		});
		Assert.Equal(20, cache.Count());
		for (int i = 0; i < 20; i++)
		{
			Assert.Equal("v" + i, cache.Find(i * 16));
		}
		// 320 shares the home slot of all twenty stored keys, so this also probes the grown table
		// for an absent key.
		Assert.Null(cache.Find(20 * 16));
	}
}
