/*
 * Builds connection settings for a request. e calls p with retry count 0. p validates the URL,
 * company file and ConnectDirectly settings, then assembles a name="value" attribute string stored
 * in input under conn. It then copies optional settings such as pagesize, line-item and
 * linked-transaction options, culture and location into input. Only configured values are written,
 * except Timeout, which is always present.
 */
using System;
using System.Globalization;

namespace rqo220j
{
	/*
	 * This class provides methods for building the connection string and request settings.
	 */
	internal class biV
	{
		public static void e(tfx context, tmA input)
		{
			biV.p(context, input, 0);
		}

		public static void p(tfx context, tmA input, int retryCount)
		{
			Oh connection = (Oh)context.Pj("connection");
			// Throws the URL-or-company-file error unless the iJ.QV check holds for at least one
			// of url and CompanyFile.
			bool flag = iJ.QV(connection.YP("url")) || iJ.QV(connection.YP(biV.w));
			if (!flag)
			{
				throw bOq.B("500", "You may specify only a URL or a company file. If you are using the RemoteConnector, the Company File parameter will be ignored. Set the company file in the Remote Connector.", new object[0]);
			}
			bool flag2 = iJ.QV(connection.YP("url"));
			bool flag3 = connection.lG(biV.g, false);
			// ConnectDirectly set together with a QBXMLVersion of QBDEFAULT is rejected.
			flag = (flag3 && iJ.QT(connection.YP(biV.n), "QBDEFAULT"));
			if (flag)
			{
				throw bOq.B("500", "QBXMLVersion Property needs to be set to a value other than the default value (QBDEFAULT) when ConnectDirectly property is set to True.", new object[0]);
			}
			flag = flag2;
			if (flag)
			{
				Oh oh = (Oh)context.Pj("connection");
				oh.R(PR.J, "Connection");
			}
			tgV conn = new tgV();
			// The local-connection attribute replaces url, user and password only on the first
			// attempt, when the url check holds and ConnectDirectly is off. Any retry count above
			// 0 appends them instead.
			flag = (flag2 && !flag3 && retryCount == 0);
			if (flag)
			{
				conn.df("UseLocalConnection=\"true\" ");
			}
			else
			{
				biV.Append(conn, connection, "url");
				biV.Append(conn, connection, "user");
				biV.Append(conn, connection, "password");
			}
			biV.Append(conn, connection, biV.X);
			biV.Append(conn, connection, biV.w);
			biV.Append(conn, connection, biV.f);
			// Timeout is always written: 0 becomes 99999, and any other value, such as 30, is
			// written as is.
			biV.AppendOrDefault(conn, connection, "Timeout", "0", "99999");
			biV.Append(conn, connection, biV.i);
			biV.Append(conn, connection, "FirewallServer");
			biV.Append(conn, connection, "FirewallPassword");
			biV.Append(conn, connection, "FirewallUser");
			biV.Append(conn, connection, "FirewallPort");
			flag = !iJ.QV(connection.YP("FirewallType"));
			if (flag)
			{
				// Names are upper-cased, so socks5 gives FirewallType="3"; a name outside the
				// three listed adds nothing.
				string text = connection.YP("FirewallType").ToUpper();
				flag = text.Equals("TUNNEL");
				if (flag)
				{
					conn.df("FirewallType=\"" + 1 + "\" ");
				}
				else
				{
					flag = text.Equals("SOCKS4");
					if (flag)
					{
						conn.df("FirewallType=\"" + 2 + "\" ");
					}
					else
					{
						flag = text.Equals("SOCKS5");
						if (flag)
						{
							conn.df("FirewallType=\"" + 3 + "\" ");
						}
					}
				}
			}
			flag = !iJ.QV(connection.YP("ProxyAuthScheme"));
			if (flag)
			{
				// Same mapping style: ntlm, for example, gives ProxyAuthorization="4", and an
				// unknown scheme adds nothing.
				string text = connection.YP("ProxyAuthScheme").ToUpper();
				flag = text.Equals("BASIC");
				if (flag)
				{
					conn.df("ProxyAuthorization=\"" + 0 + "\" ");
				}
				else
				{
					flag = text.Equals("DIGEST");
					if (flag)
					{
						conn.df("ProxyAuthorization=\"" + 1 + "\" ");
					}
					else
					{
						flag = text.Equals("PROPRIETARY");
						if (flag)
						{
							conn.df("ProxyAuthorization=\"" + 2 + "\" ");
						}
						else
						{
							flag = text.Equals("NONE");
							if (flag)
							{
								conn.df("ProxyAuthorization=\"" + 3 + "\" ");
							}
							else
							{
								flag = text.Equals("NTLM");
								if (flag)
								{
									conn.df("ProxyAuthorization=\"" + 4 + "\" ");
								}
							}
						}
					}
				}
			}
			flag = !iJ.QV(connection.YP("ProxySSLType"));
			if (flag)
			{
				// Maps AUTO, ALWAYS, NEVER and TUNNEL to 0 through 3 after upper-casing; other
				// values add nothing.
				string text2 = connection.YP("ProxySSLType").ToUpper();
				flag = text2.Equals("AUTO");
				if (flag)
				{
					conn.df("ProxySSL=\"" + 0 + "\" ");
				}
				else
				{
					flag = text2.Equals("ALWAYS");
					if (flag)
					{
						conn.df("ProxySSL=\"" + 1 + "\" ");
					}
					else
					{
						flag = text2.Equals("NEVER");
						if (flag)
						{
							conn.df("ProxySSL=\"" + 2 + "\" ");
						}
						else
						{
							flag = text2.Equals("TUNNEL");
							if (flag)
							{
								conn.df("ProxySSL=\"" + 3 + "\" ");
							}
						}
					}
				}
			}
			biV.Append(conn, connection, "ProxyServer");
			biV.Append(conn, connection, "ProxyPort");
			biV.Append(conn, connection, "ProxyUser");
			biV.Append(conn, connection, "ProxyPassword");
			input.os("conn", conn.ToString());
			Ub.D(input, (qL)connection);
			flag = !iJ.QV(connection.YP("SSLServerCert"));
			if (flag)
			{
				input.os("SSLServerCert", connection.YP("SSLServerCert"));
			}
			// Page size defaults to 500 when the connection sets none.
			string text3 = "500";
			flag = !iJ.QV(connection.YP("PageSize"));
			if (flag)
			{
				text3 = connection.YP("PageSize");
			}
			input.os("pagesize", text3);
			flag = !iJ.QV(connection.YP(biV.K));
			if (flag)
			{
				// The connection's IncludeLineItems is copied, lower-cased, only when the iJ.QV
				// checks pass for the input's own IncludeLineItems and id values. The same gating
				// applies to IncludeLinkedTxns below.
				flag = (iJ.QV(input.ds(biV.K)) && iJ.QV(input.ds("id")));
				if (flag)
				{
					input.os("includelineitems", connection.YP(biV.K).ToLower());
				}
			}
			flag = !iJ.QV(connection.YP(biV.L));
			if (flag)
			{
				flag = (iJ.QV(input.ds(biV.L)) && iJ.QV(input.ds("id")));
				if (flag)
				{
					input.os("includelinkedtxns", connection.YP(biV.L).ToLower());
				}
			}
			flag = !iJ.QV(connection.YP(biV.c));
			if (flag)
			{
				input.os("writetofile", connection.YP(biV.c));
			}
			flag = !iJ.QV(connection.YP(biV.dnl));
			if (flag)
			{
				input.os("delayafteropen", connection.YP(biV.dnl));
			}
			flag = !iJ.QV(connection.YP(biV.u));
			if (flag)
			{
				input.os("UseDefaultAddress", connection.YP("UseDefaultAddress"));
			}
			flag = !iJ.QV(connection.YP(biV.M));
			if (flag)
			{
				input.os("SimplifyAggregates", connection.YP(biV.M));
			}
			flag = !iJ.QV(connection.YP("culture"));
			if (flag)
			{
				input.os("rcculture", connection.YP("culture"));
			}
			else
			{
				// Without a culture setting, the current culture goes to connection.Tr().QL and
				// nothing is written to input.
				connection.Tr().QL(CultureInfo.CurrentCulture);
			}
			flag = !iJ.QV(connection.YP("Location"));
			if (flag)
			{
				// The value written comes from connection.cs(), not from the raw Location setting.
				input.os("location", connection.cs());
			}
			flag = !iJ.QV(connection.YP(biV.r));
			if (flag)
			{
				input.os("PreserveAggregateWhitespace", connection.YP(biV.r));
			}
			flag = !iJ.QV(connection.YP("_userconnection"));
			if (flag)
			{
				input.os("connectionId", connection.YP("_userconnection"));
			}
			flag = !iJ.QV(connection.YP("_httptestfile"));
			if (flag)
			{
				input.os("__httptestfile", connection.YP("_httptestfile"));
			}
		}

		/// <summary>
		/// Writes name="value" followed by a space, for example UseRDS="true" , and writes nothing
		/// when the iJ.QV check holds for the value.
		/// </summary>
		private static void Append(tgV conn, Oh connection, string name)
		{
			bool flag = !iJ.QV(connection.YP(name));
			if (flag)
			{
				conn.df(name).df("=\"").df(connection.YP(name)).df("\" ");
			}
		}

		/// <summary>
		/// Always writes the attribute, using replacement instead when the setting matches value
		/// through iJ.QT.
		/// </summary>
		private static void AppendOrDefault(tgV conn, Oh connection, string name, string value, string replacement)
		{
			bool flag = iJ.QT(connection.YP(name), value);
			if (flag)
			{
				conn.df(name).df("=\"").df(replacement).df("\" ");
			}
			else
			{
				conn.df(name).df("=\"").df(connection.YP(name)).df("\" ");
			}
		}

		/// <summary>
		/// Setting names looked up through connection.YP.
		/// </summary>
		public static string X = "ApplicationName";

		public static string w = "CompanyFile";

		public static string g = "ConnectDirectly";

		public static string O = "CustomFieldMode";

		public static string i = "DelayAfterClose";

		public static string dnl = "DelayAfterOpen";

		public static string K = "IncludeLineItems";

		public static string L = "IncludeLinkedTxns";

		public static string r = "PreserveAggregateWhitespace";

		public static string n = "QBXMLVersion";

		public static string M = "SimplifyAggregates";

		public static string u = "UseDefaultAddress";

		public static string f = "UseRDS";

		public static string c = "WriteToFile";

		public static string s = "XML";
	}
}
