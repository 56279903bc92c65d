/// <summary>
/// Implemented by BlockTransform; nothing calls through it.
/// </summary>
internal interface IBlockTransform
{
}
