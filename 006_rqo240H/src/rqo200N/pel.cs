/*
 * Declares the nested delegate types and one struct of the partial class pEl, with no logic of its
 * own; any method assigned to one of these delegates must match its parameter and return types
 * exactly.
 */
using System.Windows.Forms;
using System.IO.Pipes;
using System.Security.AccessControl;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.Security.Principal;
namespace rqo200N
{
	internal partial class pEl
	{
		public delegate int xy(aaw _arg1, int _arg2);

		public struct abc
		{
			public int R;

			public acc Q;
		}

		public delegate void sw(object _arg1);

		public delegate void zb(aaw _arg1);

		public delegate string xa(acn _arg1);

		/// <summary>
		/// Like xo, the target hands back an int and can also write a second value through the ref
		/// argument.
		/// </summary>
		public delegate int xh(aaw _arg1, ref int _arg2);

		public delegate void er(acp _arg1, int _arg2, acn[] _arg3);

		public delegate int xo(aaw _arg1, ref long _arg2);

		public delegate int xk(aaw _arg1);

		public delegate void vs(object _arg1, int _arg2, string _arg3, string _arg4, long _arg5);

		public delegate int ez(abk _arg1, string _arg2, int _arg3, ref int _arg4);
	}
}
