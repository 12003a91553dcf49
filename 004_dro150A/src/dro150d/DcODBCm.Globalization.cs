/*
 * Two internal classes derive from mfG and pass their constructor arguments straight to its
 * constructors. MetaException can be built from a code, a message, or both; GlobalizationException
 * needs both.
 */
using System.Data.Common;
using System.Security.Permissions;

namespace dro150d
{
	#region DcODBCmMetaException

	internal class MetaException: mfG
	{
		public MetaException(): base(0){}
		public MetaException(string message): base(message){}
		public MetaException(int code, string message): base(code,message){}
	}

	#endregion DcODBCmMetaException
}

namespace dro150d
{
	#region DcODBCmGlobalization

	/// <summary>
	/// Its only constructor takes both a code and a message, so unlike MetaException it cannot be
	/// created without arguments.
	/// </summary>
	internal class GlobalizationException: mfG
	{
		public GlobalizationException(int code, string message): base(code,message){}
	}

	#endregion DcODBCmGlobalization
}
