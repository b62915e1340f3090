using System;

namespace Garlanix.EditControl
{
	/// <summary>
	/// Invalidation state of the edit control.
	/// </summary>
	public class CInvalidation
	{
	}
}
