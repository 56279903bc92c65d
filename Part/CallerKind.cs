using System;

/// <summary>
/// What kind of frame StringResolver found at the inspected stack position.
/// </summary>
[Flags]
internal enum CallerKind
{
	Method = 1,
	Authentication = 2,
	Unknown = 4
}
