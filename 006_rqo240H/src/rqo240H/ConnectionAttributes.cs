/*
 * Turns the settings of the context's connection into attributes on an operation's input bag. Add
 * first rejects conflicting settings. It then builds one space-separated string of name="value"
 * pairs from the connection, firewall and proxy settings and stores it under "conn". After that it
 * copies paging, line-item, culture and other options as separate keys. AppendOption and
 * AppendOptionOrDefault write pairs into the shared builder, and the static fields hold the
 * setting names read from the connection. The two-argument Add is the same as passing 0 as e,
 * which helps decide whether a local connection is used.
 */
using System;
using System.Globalization;

namespace rqo240H
{
	internal class ConnectionAttributes
	{
		// Methods
		public static void Add(OperationContext b, AttributeBag d)
		{
			ConnectionAttributes.Add(b, d, 0);
		}

		/// <summary>
		/// Throws a 500 coded error before anything is written to d when both url and company file
		/// are set, or when direct connection is on while the version setting is QBDEFAULT in any
		/// case.
		/// </summary>
		public static void Add(OperationContext b, AttributeBag d, int e)
		{
			OperationConnection connection = (OperationConnection)b.GetObject("connection");
			if (!TextHelper.IsEmpty(connection.GetSetting("url")) && !TextHelper.IsEmpty(connection.GetSetting(ConnectionAttributes.CompanyFileSetting)))
			{
				throw CodedErrors.Create("500", "You may specify only a URL or a company file. If you are using the RemoteConnector, the Company File parameter will be ignored. Set the company file in the Remote Connector.", new object[0]);
			}
			bool noUrl = TextHelper.IsEmpty(connection.GetSetting("url"));
			bool connectDirectly = connection.GetBoolSetting(ConnectionAttributes.ConnectDirectlySetting, false);
			if (connectDirectly && TextHelper.EqualsIgnoreCase(connection.GetSetting(ConnectionAttributes.QbxmlVersionSetting), "QBDEFAULT"))
			{
				throw CodedErrors.Create("500", "QBXMLVersion Property needs to be set to a value other than the default value (QBDEFAULT) when ConnectDirectly property is set to True.", new object[0]);
			}
			// A connection with no URL goes through the permission check unless the input's
			// provideroperation equals the hosted operations value, ignoring case; a URL
			// connection skips the check.
			if (noUrl && !TextHelper.EqualsIgnoreCase(d.Get("provideroperation"), "reckonaccountshostedadoops"))
			{
				OperationConnection currentConnection = (OperationConnection)b.GetObject("connection");
				currentConnection.CheckPermission(Pl.bkt, "Connection");
			}
			TextAppender options = new TextAppender();
			// Local mode is chosen only with no URL, direct connection off and e equal to 0. For
			// example, no URL with e = 1 writes url, user and password pairs instead, each only if
			// non-empty, so that case may write none of them.
			if (noUrl && !connectDirectly && e == 0)
			{
				options.Append("UseLocalConnection=\"true\" ");
			}
			else
			{
				ConnectionAttributes.AppendOption(options, connection, "url");
				ConnectionAttributes.AppendOption(options, connection, "user");
				ConnectionAttributes.AppendOption(options, connection, "password");
			}
			ConnectionAttributes.AppendOption(options, connection, ConnectionAttributes.ApplicationNameSetting);
			ConnectionAttributes.AppendOption(options, connection, ConnectionAttributes.CompanyFileSetting);
			ConnectionAttributes.AppendOption(options, connection, ConnectionAttributes.UseRdsSetting);
			// Timeout is written whatever its value, unlike most pairs: a value of "0" becomes
			// Timeout="99999", and any other value is copied as is.
			ConnectionAttributes.AppendOptionOrDefault(options, connection, "Timeout", "0", "99999");
			ConnectionAttributes.AppendOption(options, connection, ConnectionAttributes.DelayAfterCloseSetting);
			ConnectionAttributes.AppendOption(options, connection, "FirewallServer");
			ConnectionAttributes.AppendOption(options, connection, "FirewallPassword");
			ConnectionAttributes.AppendOption(options, connection, "FirewallUser");
			ConnectionAttributes.AppendOption(options, connection, "FirewallPort");
			// The match is on the upper-cased value, so "socks5" gives FirewallType="3";
			// unrecognised type names add nothing.
			if (!TextHelper.IsEmpty(connection.GetSetting("FirewallType")))
			{
				string firewallType = connection.GetSetting("FirewallType").ToUpper();
				if (firewallType.Equals("TUNNEL"))
				{
					options.Append("FirewallType=\"" + 1 + "\" ");
				}
				else
				{
					if (firewallType.Equals("SOCKS4"))
					{
						options.Append("FirewallType=\"" + 2 + "\" ");
					}
					else
					{
						if (firewallType.Equals("SOCKS5"))
						{
							options.Append("FirewallType=\"" + 3 + "\" ");
						}
					}
				}
			}
			// BASIC, DIGEST, PROPRIETARY, NONE and NTLM map to 0 through 4 in that order, after
			// upper-casing; any other scheme is dropped.
			if (!TextHelper.IsEmpty(connection.GetSetting("ProxyAuthScheme")))
			{
				string authScheme = connection.GetSetting("ProxyAuthScheme").ToUpper();
				if (authScheme.Equals("BASIC"))
				{
					options.Append("ProxyAuthorization=\"" + 0 + "\" ");
				}
				else
				{
					if (authScheme.Equals("DIGEST"))
					{
						options.Append("ProxyAuthorization=\"" + 1 + "\" ");
					}
					else
					{
						if (authScheme.Equals("PROPRIETARY"))
						{
							options.Append("ProxyAuthorization=\"" + 2 + "\" ");
						}
						else
						{
							if (authScheme.Equals("NONE"))
							{
								options.Append("ProxyAuthorization=\"" + 3 + "\" ");
							}
							else
							{
								if (authScheme.Equals("NTLM"))
								{
									options.Append("ProxyAuthorization=\"" + 4 + "\" ");
								}
							}
						}
					}
				}
			}
			// AUTO, ALWAYS, NEVER and TUNNEL map to 0 through 3; other values add nothing.
			if (!TextHelper.IsEmpty(connection.GetSetting("ProxySSLType")))
			{
				string sslType = connection.GetSetting("ProxySSLType").ToUpper();
				if (sslType.Equals("AUTO"))
				{
					options.Append("ProxySSL=\"" + 0 + "\" ");
				}
				else
				{
					if (sslType.Equals("ALWAYS"))
					{
						options.Append("ProxySSL=\"" + 1 + "\" ");
					}
					else
					{
						if (sslType.Equals("NEVER"))
						{
							options.Append("ProxySSL=\"" + 2 + "\" ");
						}
						else
						{
							if (sslType.Equals("TUNNEL"))
							{
								options.Append("ProxySSL=\"" + 3 + "\" ");
							}
						}
					}
				}
			}
			ConnectionAttributes.AppendOption(options, connection, "ProxyServer");
			ConnectionAttributes.AppendOption(options, connection, "ProxyPort");
			ConnectionAttributes.AppendOption(options, connection, "ProxyUser");
			ConnectionAttributes.AppendOption(options, connection, "ProxyPassword");
			// The finished pair string is stored before qB.ApplyOtherSetting is called with the
			// same bag and connection.
			d.Set("conn", options.ToString());
			qB.ApplyOtherSetting(d, connection);
			if (!TextHelper.IsEmpty(connection.GetSetting("SSLServerCert")))
			{
				d.Set("SSLServerCert", connection.GetSetting("SSLServerCert"));
			}
			// Page size defaults to the text "500"; any other non-empty setting is passed through
			// with no numeric check.
			string pageSize = "500";
			if (!TextHelper.IsEmpty(connection.GetSetting("PageSize")))
			{
				pageSize = connection.GetSetting("PageSize");
			}
			d.Set("pagesize", pageSize);
			// The line item and linked transaction flags are copied, lower-cased, only when the
			// bag has no such value yet and no id key. An explicit input value wins, and bags
			// carrying an id get neither flag.
			if (!TextHelper.IsEmpty(connection.GetSetting(ConnectionAttributes.IncludeLineItemsSetting)) && TextHelper.IsEmpty(d.Get(ConnectionAttributes.IncludeLineItemsSetting)) && TextHelper.IsEmpty(d.Get("id")))
			{
				d.Set("includelineitems", connection.GetSetting(ConnectionAttributes.IncludeLineItemsSetting).ToLower());
			}
			if (!TextHelper.IsEmpty(connection.GetSetting(ConnectionAttributes.IncludeLinkedTxnsSetting)) && TextHelper.IsEmpty(d.Get(ConnectionAttributes.IncludeLinkedTxnsSetting)) && TextHelper.IsEmpty(d.Get("id")))
			{
				d.Set("includelinkedtxns", connection.GetSetting(ConnectionAttributes.IncludeLinkedTxnsSetting).ToLower());
			}
			if (!TextHelper.IsEmpty(connection.GetSetting(ConnectionAttributes.WriteToFileSetting)))
			{
				d.Set("writetofile", connection.GetSetting(ConnectionAttributes.WriteToFileSetting));
			}
			if (!TextHelper.IsEmpty(connection.GetSetting(ConnectionAttributes.DelayAfterOpenSetting)))
			{
				d.Set("delayafteropen", connection.GetSetting(ConnectionAttributes.DelayAfterOpenSetting));
			}
			if (!TextHelper.IsEmpty(connection.GetSetting(ConnectionAttributes.UseDefaultAddressSetting)))
			{
				d.Set("UseDefaultAddress", connection.GetSetting("UseDefaultAddress"));
			}
			if (!TextHelper.IsEmpty(connection.GetSetting(ConnectionAttributes.SimplifyAggregatesSetting)))
			{
				d.Set("SimplifyAggregates", connection.GetSetting(ConnectionAttributes.SimplifyAggregatesSetting));
			}
			// With no culture setting, nothing is passed as rcculture; the connection's formats
			// are set to the thread's current culture instead.
			if (!TextHelper.IsEmpty(connection.GetSetting("culture")))
			{
				d.Set("rcculture", connection.GetSetting("culture"));
			}
			else
			{
				connection.GetFormats().SetCulture(CultureInfo.CurrentCulture);
			}
			if (!TextHelper.IsEmpty(connection.GetSetting("Location")))
			{
				d.Set("location", connection.GetLocation());
			}
			if (!TextHelper.IsEmpty(connection.GetSetting(ConnectionAttributes.PreserveAggregateWhitespaceSetting)))
			{
				d.Set("PreserveAggregateWhitespace", connection.GetSetting(ConnectionAttributes.PreserveAggregateWhitespaceSetting));
			}
			if (!TextHelper.IsEmpty(connection.GetSetting("_userconnection")))
			{
				d.Set("connectionId", connection.GetSetting("_userconnection"));
			}
			if (!TextHelper.IsEmpty(connection.GetSetting("")))
			{
				d.Set("__httptestfile", connection.GetSetting(""));
			}
		}

		// Method
		private static void AppendOption(TextAppender options, OperationConnection connection, string name)
		{
			// Empty settings produce no pair, and values go between the quotes unchanged. For
			// example, user "admin" gives user="admin" followed by a space.
			if (!TextHelper.IsEmpty(connection.GetSetting(name)))
			{
				options.Append(name).Append("=\"").Append(connection.GetSetting(name)).Append("\" ");
			}
		}

		// Method
		private static void AppendOptionOrDefault(TextAppender options, OperationConnection connection, string name, string match, string replacement)
		{
			// Writes a pair in every case; only a value equal to match, ignoring case, is swapped
			// for replacement.
			if (TextHelper.EqualsIgnoreCase(connection.GetSetting(name), match))
			{
				options.Append(name).Append("=\"").Append(replacement).Append("\" ");
				return;
			}
			options.Append(name).Append("=\"").Append(connection.GetSetting(name)).Append("\" ");
		}

		// Fields
		public static string ApplicationNameSetting = "ApplicationName";

		/// <summary>
		/// Setting names looked up on the connection, several of which double as keys on the
		/// attribute bag. They are public static and not readonly, so a change anywhere alters
		/// every later Add.
		/// </summary>
		public static string CompanyFileSetting = "CompanyFile";

		public static string ConnectDirectlySetting = "ConnectDirectly";

		public static string CustomFieldModeSetting = "CustomFieldMode";

		public static string DelayAfterCloseSetting = "DelayAfterClose";

		public static string DelayAfterOpenSetting = "DelayAfterOpen";

		public static string IncludeLineItemsSetting = "IncludeLineItems";

		public static string IncludeLinkedTxnsSetting = "IncludeLinkedTxns";

		public static string PreserveAggregateWhitespaceSetting = "PreserveAggregateWhitespace";

		public static string QbxmlVersionSetting = "QBXMLVersion";

		public static string SimplifyAggregatesSetting = "SimplifyAggregates";

		public static string UseDefaultAddressSetting = "UseDefaultAddress";

		public static string UseRdsSetting = "UseRDS";

		public static string WriteToFileSetting = "WriteToFile";

		public static string XmlSetting = "XML";
	}
}
