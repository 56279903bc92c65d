/// <summary>
/// The parameters handed to BlockTransform.Initialize.
/// </summary>
internal interface ICipherParameters
{
}
