/*
 * Copies the DSA parameter arrays P, Q, G, Y and X into SecretKey, SessionKey, NonceKey,
 * DerivedKey and PrimaryKey, then calls Initialize with the string.
 */
using System;
using System.Security.Cryptography;

namespace Codec
{
	internal sealed class DsaKeyHolder : ChannelBase
	{
		internal static char[] Alphabet;

		static DsaKeyHolder()
		{
			Bootstrap.Ⴗ();
		}

		public DsaKeyHolder(DSAParameters e, string p)
		{
			try
			{
				// Each component is optional: a null or empty array leaves its key unassigned, so
				// parameters without X leave PrimaryKey untouched.
				if (e.P != null && e.P.Length > 0)
				{
					SecretKey = new DataSection(1, (byte[])e.P);
				}
				if (e.Q != null && e.Q.Length > 0)
				{
					SessionKey = new DataSection(1, (byte[])e.Q);
				}
				if (e.G != null && e.G.Length > 0)
				{
					NonceKey = new DataSection(1, (byte[])e.G);
				}
				if (e.Y != null && e.Y.Length > 0)
				{
					DerivedKey = new DataSection(1, (byte[])e.Y);
				}
				if (e.X != null && e.X.Length > 0)
				{
					PrimaryKey = new DataSection(1, (byte[])e.X);
				}
			}
			catch (Exception)
			{
				throw new ProtocolException(280, ListHandle.ႭႷ(26, 415822039, 6, typeof(nsoftware.ZenviRio.Utils.ServiceInfo)) as string);
			}
			Initialize(p);
		}
	}
}
