/*
 * Configures POS connection objects from command values and tears them down again. `a` passes
 * fixed settings and the command's QBPOSVersion, QBPOSXMLVersion and conn values to a So session.
 * `n` does the same for an xf object, then registers it in the static KGD.M table under CacheName.
 * `h` undoes `n`: it logs, closes any open query, drops the CacheName entry and calls U only once
 * no entry is left; `T` and `h` discard every exception.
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

internal class KGA : KGD
{
	protected internal void a(KQB ex, So session)
	{
		session.S("QBPOS=True");
		// The session path passes "12" as the second argument here, while `n` passes "11" for the
		// same input.
		session.S("QBPOSVersion=" + Kty.rr(ex.Nm("QBPOSVersion"), "12"));
		session.r(Kty.rr(ex.Nm("QBPOSXMLVersion"), "1.0"));
		session.f(Kty.rr(ex.Nm("conn"), ""));
		session.S("EnforceMaxLength=False");
		session.S("IgnoreQBOEWarnings=True");
		session.S("AuthFlags=15");
		session.a();
	}

	protected internal void T(KQB ex, So session)
	{
		try
		{
			session.n();
		}
		catch (Exception)
		{
		}
	}

	protected internal void n(KQB ex, xf Forms, string CacheName)
	{
		Forms.y("QBPOS=True");
		Forms.y("QBPOSVersion=" + Kty.rr(ex.Nm("QBPOSVersion"), "11"));
		Forms.y("QBPOSPractice=" + (Kty.k(ex.Nm("QBPOSPractice"), false) ? "True" : "False"));
		Forms.a(Kty.rr(ex.Nm("QBPOSXMLVersion"), "1.0"));
		Forms.S(Kty.rr(ex.Nm("conn"), ""));
		Forms.y("EnforceMaxLength=False");
		Forms.y("IgnoreQBOEWarnings=True");
		Forms.D();
		KGD.M.l(CacheName, Forms);
	}

	protected internal void h(KQB ex, xf Forms, string CacheName)
	{
		try
		{
			// Only when W() is positive is the query-closed message logged and StopIterator=True
			// passed before C is called.
			if (Forms.W() > 0)
			{
				this.D(ex.Nm("logfile"), "Closed QuickBooks POS Query [" + CacheName + "]");
				Forms.y("StopIterator=True");
				Forms.C();
			}
			this.D(ex.Nm("logfile"), "Closed QuickBooks POS Connection [" + CacheName + "]");
			if (KGD.M.ContainsKey((object)CacheName))
			{
				KGD.M.E(CacheName);
			}
			if (KGD.M.r() == 0)
			{
				Forms.U();
			}
		}
		catch (Exception)
		{
		}
	}
}
