using System.Security.Cryptography;

/// <summary>
/// The transform that AuthenticatedReadStream's caller hands in; GetTag returns the 10-byte
/// authentication tag of what was transformed.
/// </summary>
internal interface IAuthenticatedTransform : ICryptoTransform
{
	byte[] GetTag();
}
