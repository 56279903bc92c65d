/// <summary>
/// An enumerable shape: __n36b5a420292b194685e4690b hands out its enumerator.
/// </summary>
internal interface fp<T>
{
	hq<T> __n36b5a420292b194685e4690b();
}
