/*
 * Copies the fields of a DSAParameters structure into the base reader's P, Q, G, Y and X numbers,
 * then calls Initialize with msg. Each field that is null or empty is skipped, so a parameter set
 * with no private part leaves X unassigned.
 */
using System;
using System.Diagnostics;
using System.Security;
using System.Security.Cryptography;
namespace Hashing
{
	internal sealed class DsaKeyReader : BlobReaderBase
	{
		public DsaKeyReader(DSAParameters parameters, string msg)
		{
			try
			{
				if (parameters.P != null && parameters.P.Length > 0)
				{
					base.P = new BigNumber(1u, parameters.P);
				}
				if (parameters.Q != null && parameters.Q.Length > 0)
				{
					Q = new BigNumber(1u, parameters.Q);
				}
				if (parameters.G != null && parameters.G.Length > 0)
				{
					G = new BigNumber(1u, parameters.G);
				}
				if (parameters.Y != null && parameters.Y.Length > 0)
				{
					Y = new BigNumber(1u, parameters.Y);
				}
				if (parameters.X != null && parameters.X.Length > 0)
				{
					X = new BigNumber(1u, parameters.X);
				}
			}
			catch (Exception)
			{
				// Reached if any conversion throws, and the original exception is replaced by code
				// 280.
				throw new AppException(280, (string)BlobReaderBase.LookupMessage(1284320201, 5, null));
			}
			Initialize(msg);
		}

		[SecuritySafeCritical]
		static DsaKeyReader()
		{
			ControlPropertySetters.HookResourceResolve();
		}

		[SecuritySafeCritical]
		internal static int GetProcessId<T0>(T0 process, int check1, int check2) where T0 : Process
		{
			return process.Id;
		}
	}
}
