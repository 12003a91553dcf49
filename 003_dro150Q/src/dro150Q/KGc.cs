/*
 * Decides whether a server SSL certificate is accepted, based on a command's sslcert setting, and
 * logs the decision to the log named by its logfile setting. f unpacks both settings from a KQB
 * and delegates to S. S keeps defaultResult for a null, empty or "trusted" setting and accepts
 * anything for "*". Otherwise the certificate must match the setting in one of several forms.
 */
namespace dro150Q;

using System;
using System.Data;
using System.Resources;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using dro153j;
using dro155a;
using dro1682;
using dro72.r61;
using dro72.u6;
using Microsoft.Win32;

internal class KGc
{
	protected internal Khm p;
	protected internal KQB E;
	protected internal byte[] n;
	protected internal Khm a;
	protected internal bool W;
	private string stateText0;
	private string stateText1;
	private string stateText2;
	private string stateText3;
	private string stateText4;
	private bool stateFlag;

	public KGc()
		: base()
	{
		this.p = new Khm();
		this.E = null;
		this.n = null;
		this.a = new Khm();
		this.W = true;
		this.stateText0 = null;
		this.stateText1 = null;
		this.stateText2 = null;
		this.stateText3 = null;
		this.stateText4 = null;
		this.stateFlag = true;
	}

	/// <summary>
	/// The first parameter is the log name (callers pass the logfile setting) and the second the
	/// sslcert setting. Logging exceptions are discarded so they cannot alter the decision.
	/// </summary>
	public static void v(string CertStore, string CertNav, byte[] CertFingerprint, bool CertStatus)
	{
		try
		{
			if (!Kty.fm(CertStore))
			{
				KIA log = KIA.G(CertStore);
				if (log != null)
				{
					log.l(4, "User Authorized SSL Cert: [{0}] Server Cert: [{1}] Accepted: {2}", new string[]
					{
						CertNav,
						Kty.rg(CertFingerprint),
						Kty.fk(CertStatus)
					});
				}
			}
		}
		catch (Exception)
		{
		}
	}

	/// <summary>
	/// A null command returns defaultResult unchanged and logs nothing.
	/// </summary>
	public static bool f(KQB command, byte[] certData, bool defaultResult)
	{
		bool boolean = defaultResult;
		if (command != null)
		{
			string DataType = command.Nm("sslcert");
			string OwnerID = command.Nm("logfile");
			boolean = KGc.S(DataType, OwnerID, certData, defaultResult);
		}
		return boolean;
	}

	public static bool S(string DataType, string OwnerID, byte[] certData, bool defaultResult)
	{
		bool boolean = defaultResult;
		string certSetting = "";
		try
		{
			certSetting = DataType;
			if (certSetting != null && certSetting.Length > 0 && !certSetting.ToLower().Equals("trusted"))
			{
				if (certSetting.Equals("*"))
				{
					KGc.v(OwnerID, certSetting, certData, true);
					return true;
				}
				else
				{
					SB certInfo = new SB();
					certInfo.S(certData);
					if (KNB.y(certSetting, certInfo.G()))
					{
						boolean = true;
					}
					else if (KNB.y(certSetting, certInfo.S()))
					{
						boolean = true;
					}
					else if (certSetting.StartsWith("-----BEGIN RSA PUBLIC KEY-----"))
					{
						// Rebuilds a one-line PEM setting that has spaces where line breaks
						// belong. Turning spaces into CRLF splits the header into
						// "-----BEGIN\r\nRSA\r\nPUBLIC\r\nKEY-----", and the second Replace
						// rejoins it as "-----BEGIN RSA PUBLIC KEY-----"; the END line is rejoined
						// the same way.
						string ColumnName3 = certSetting.Replace(" ", "\r\n");
						ColumnName3 = ColumnName3.Replace("\r\nRSA\r\nPUBLIC\r\n", " RSA PUBLIC ");
						if (ColumnName3.StartsWith("\r"))
						{
							ColumnName3 = KNB.b(ColumnName3, 1);
						}
						if (ColumnName3.StartsWith("\n"))
						{
							ColumnName3 = KNB.b(ColumnName3, 1);
						}
						if (!ColumnName3.EndsWith("\r\n"))
						{
							ColumnName3 += "\r\n";
						}
						if (certInfo.X().Equals(ColumnName3))
						{
							boolean = true;
						}
					}
					else if (certSetting.StartsWith("-----BEGIN CERTIFICATE-----"))
					{
						string ColumnName4 = certSetting.Replace(" ", "\r\n");
						// Only "\r\nCERTIFICATE" needs rejoining, which repairs both the BEGIN and
						// END lines, e.g. "-----BEGIN\r\nCERTIFICATE-----" becomes "-----BEGIN
						// CERTIFICATE-----".
						ColumnName4 = ColumnName4.Replace("\r\nCERTIFICATE", " CERTIFICATE");
						if (ColumnName4.StartsWith("\r"))
						{
							ColumnName4 = KNB.b(ColumnName4, 1);
						}
						if (ColumnName4.StartsWith("\n"))
						{
							ColumnName4 = KNB.b(ColumnName4, 1);
						}
						if (!ColumnName4.EndsWith("\r\n"))
						{
							ColumnName4 += "\r\n";
						}
						// The rebuilt PEM is compared as ASCII bytes with certData, so this branch
						// accepts only when certData holds exactly that text with CRLF line ends.
						// A length difference rejects at once.
						byte[] byteColumnCert = new ASCIIEncoding().GetBytes(ColumnName4);
						boolean = true;
						if (byteColumnCert.Length != certData.Length)
						{
							boolean = false;
						}
						else
						{
							for (int i = 0; i < certData.Length; i++)
							{
								if (certData[i] != byteColumnCert[i])
								{
									boolean = false;
									break;
								}
							}
						}
					}
					else
					{
						// Any other setting is loaded into a fresh SB through n, and the bytes
						// from h() must equal certData byte for byte.
						boolean = true;
						certInfo = new SB();
						certInfo.n(certSetting);
						if (certInfo.h().Length != certData.Length)
						{
							boolean = false;
						}
						else
						{
							for (int i = 0; i < certData.Length; i++)
							{
								if (certData[i] != certInfo.h()[i])
								{
									boolean = false;
									break;
								}
							}
						}
					}
				}
			}
		}
		catch (Exception)
		{
			// Any exception rejects the certificate, even when defaultResult was true.
			boolean = false;
		}
		KGc.v(OwnerID, certSetting, certData, boolean);
		return boolean;
	}
}
