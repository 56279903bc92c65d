/// <summary>
/// An enumerator shape: move next, current and dispose.
/// </summary>
internal interface hq<T>
{
	bool __nf488cc75923aae4e6d704ca0();

	T __n511f135299497fd1137c0286();

	void __n54630d426985ef7a04944847();
}
