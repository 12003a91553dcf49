/*
 * Shared base for the POS handlers, holding four pieces: a static KhA table M that all instances
 * and KGA use to track connections by cache name, the type constants I (0) and g (1), per-instance
 * fields, and two logging helpers. Both helpers write to the log object returned by KIA.G(name)
 * and return without logging when Kty.fm(name) is true.
 */
namespace dro150Q;

using System;
using System.Resources;
using System.Security.Cryptography.X509Certificates;
using dro153j;
using dro155a;
using dro1682;
using dro72.r61;
using dro72.u6;
using Microsoft.Win32;

internal class KGD : KGc
{
	public static int I;
	public static int g;
	protected internal static KhA M;
	public static string P;
	protected internal KQB n;
	protected internal string E;
	protected internal string T;
	protected internal string J;

	static KGD()
	{
		KGD.I = 0;
		KGD.g = 1;
		KGD.M = new KhA();
		KGD.P = "<ns prefix=quickbookspos name=http://www.vendor.example/ns?QbposOps/v1/>";
	}

	public KGD()
		: base()
	{
	}

	protected internal void G(int type, string CacheName, string ServiceName, string Operation)
	{
		if (Kty.fm(CacheName))
		{
			return;
		}
			string value = "[" + this.E + " ";
			if (Operation.Equals("UPDATE"))
			{
				value += "Update";
			}
			else if (Operation.Equals("INSERT"))
			{
				value += "Add";
			}
			else if (Operation.Equals("DELETE"))
			{
				value += "Delete";
			}
			else
			{
				value += "Get";
			}
			if (type == KGD.I)
			{
				value += " Request Sent]";
			}
			else if (type == KGD.g)
			{
				value += " Response Received]";
			}
			KIA.G(CacheName).M(2, value);
			KIA.G(CacheName).P(3, ServiceName, null, false);
	}

	protected internal void D(string CacheName, string message)
	{
		if (Kty.fm(CacheName))
		{
				return;
		}
		KIA.G(CacheName).P(3, message, null, true);
	}
}
