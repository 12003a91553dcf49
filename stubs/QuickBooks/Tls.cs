// Part of the QuickBooks stand-in (Program.cs): https, as the Remote Connector serves it when the connector's saved settings
// enable SSL (SSLEnabled; SSLCertType pfx, SSLCertStore the PFX file, SSLCertPassword its password). The port then takes TLS
// connections with that certificate (SslStream over a TcpListener) and hands their HTTP on to the stand-in's HttpListener,
// which listens on a free loopback port of its own.
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Security;
using System.Net.Sockets;
using System.Security.Authentication;
using System.Security.Cryptography.X509Certificates;
using System.Threading;

namespace QuickBooksStandIn
{
	public static partial class Program
	{
		/// <summary>The SSL settings read from the connector's config text or registry (SSLEnabled, SSLCertType…).</summary>
		static readonly Dictionary<string, string> SslSettings = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);

		static string Scheme { get { return SslOn ? "https" : "http"; } }

		static bool SslOn
		{
			get
			{
				string on;
				return SslSettings.TryGetValue("SSLEnabled", out on) && (on.Equals("true", StringComparison.OrdinalIgnoreCase) || on == "1");
			}
		}

		/// <summary>Keeps a setting of [options] that names SSL (the rest are not the stand-in's).</summary>
		static void SslSetting(string key, object value)
		{
			if (key.StartsWith("SSL", StringComparison.OrdinalIgnoreCase) && value != null) SslSettings[key] = Convert.ToString(value);
		}

		/// <summary>
		/// Starts the listener: on the given port without SSL; with SSL on a free loopback port, while the given port serves
		/// TLS with the saved certificate and passes each connection on to it.
		/// </summary>
		static void Listen(HttpListener listener, int port)
		{
			if (!SslOn)
			{
				listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
				listener.Start();
				return;
			}
			string type, store, password;
			SslSettings.TryGetValue("SSLCertType", out type);
			SslSettings.TryGetValue("SSLCertStore", out store);
			SslSettings.TryGetValue("SSLCertPassword", out password);
			if (!string.IsNullOrEmpty(type) && !type.Equals("pfx", StringComparison.OrdinalIgnoreCase))
				throw new NotSupportedException("The stand-in serves SSL from a PFX file only, not from the store type " + type + ".");
			X509Certificate2 certificate;
			try { certificate = new X509Certificate2(store ?? "", password ?? ""); }
			catch (System.Security.Cryptography.CryptographicException ex) { throw new InvalidOperationException("The SSL certificate \"" + store + "\" can't be read: " + ex.Message, ex); }
			if (!certificate.HasPrivateKey) throw new InvalidOperationException("The SSL certificate \"" + store + "\" has no private key.");
			var outer = new TcpListener(IPAddress.Loopback, port);
			outer.Start();
			var inner = new TcpListener(IPAddress.Loopback, 0);
			inner.Start();
			int innerPort = ((IPEndPoint)inner.LocalEndpoint).Port;
			inner.Stop();
			listener.Prefixes.Add("http://127.0.0.1:" + innerPort + "/");
			listener.Start();
			new Thread(() =>
			{
				while (true)
				{
					TcpClient client = outer.AcceptTcpClient();
					new Thread(() => Relay(client, certificate, innerPort)) { IsBackground = true }.Start();
				}
			}) { IsBackground = true }.Start();
		}

		/// <summary>One TLS connection: the handshake with the certificate, then the bytes both ways to the HttpListener.</summary>
		static void Relay(TcpClient client, X509Certificate2 certificate, int innerPort)
		{
			using (client)
			{
				try
				{
					var tls = new SslStream(client.GetStream());
					tls.AuthenticateAsServer(certificate, false, SslProtocols.Tls | SslProtocols.Tls11 | SslProtocols.Tls12, false);
					using (var http = new TcpClient("127.0.0.1", innerPort))
					{
						NetworkStream plain = http.GetStream();
						var back = new Thread(() => { try { plain.CopyTo(tls); } catch (Exception) { } try { tls.Close(); } catch (Exception) { } });
						back.Start();
						try { tls.CopyTo(plain); } catch (Exception) { }
						try { http.Client.Shutdown(SocketShutdown.Send); } catch (Exception) { }
						back.Join();
					}
				}
				catch (Exception ex)
				{
					// A client that closes the connection (or refuses the certificate) is no fault of the server's.
					if (!(ex is System.IO.IOException)) Console.Error.WriteLine("TLS: " + ex.Message);
				}
			}
		}
	}
}
