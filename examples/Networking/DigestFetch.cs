using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Security.Cryptography;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using App.Networking;

namespace Networking
{
	/// <summary>
	/// Fetches a page with HTTP Digest authentication through the library's DigestChallenge: a small
	/// local server (HttpListener on 127.0.0.1) answers 401 with a Digest challenge and serves the
	/// page only for a request whose Authorization response it checks (RFC 2617, MD5, qop=auth).
	/// </summary>
	public static class DigestFetch
	{
		const string Realm = "networking-example", Nonce = "dcd98b7102dd2f0e8b11d0f600bfb0c093", Page = "<html><body>digest ok</body></html>";

		public static string Run(string user, string password)
		{
			var probe = new TcpListener(IPAddress.Loopback, 0);
			probe.Start();
			int port = ((IPEndPoint)probe.LocalEndpoint).Port;
			probe.Stop();
			var listener = new HttpListener();
			listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
			listener.Start();
			var server = new Thread(() => Serve(listener, user, password)) { IsBackground = true };
			server.Start();
			try
			{
				string url = "http://127.0.0.1:" + port + "/page";
				string challenge;
				try
				{
					Get(url, null);
					throw new InvalidOperationException("The server sent no challenge.");
				}
				catch (WebException error) when (error.Response != null && ((HttpWebResponse)error.Response).StatusCode == HttpStatusCode.Unauthorized)
				{
					challenge = error.Response.Headers["WWW-Authenticate"];
				}
				var digest = new DigestChallenge();
				digest.SetCredentials(user, password);
				digest.ParseChallenge(challenge);
				digest.SetRequest("GET", "/page", null);
				return Get(url, digest.BuildAuthorizationHeader());
			}
			finally
			{
				listener.Stop();
			}
		}

		static string Get(string url, string authorization)
		{
			var request = (HttpWebRequest)WebRequest.Create(url);
			request.Proxy = null;
			if (authorization != null) request.Headers["Authorization"] = authorization;
			using (var response = request.GetResponse())
			using (var reader = new StreamReader(response.GetResponseStream()))
				return reader.ReadToEnd();
		}

		static void Serve(HttpListener listener, string user, string password)
		{
			try
			{
				while (listener.IsListening)
				{
					HttpListenerContext context = listener.GetContext();
					string header = context.Request.Headers["Authorization"] ?? "";
					bool valid = header.StartsWith("Digest ") && Param(header, "username") == user && Param(header, "response") ==
						Md5(Md5(user + ":" + Realm + ":" + password) + ":" + Nonce + ":" + Param(header, "nc") + ":" + Param(header, "cnonce") + ":auth:" + Md5(context.Request.HttpMethod + ":" + Param(header, "uri")));
					byte[] body = Encoding.UTF8.GetBytes(valid ? Page : "unauthorized");
					context.Response.StatusCode = valid ? 200 : 401;
					if (!valid) context.Response.AddHeader("WWW-Authenticate", "Digest realm=\"" + Realm + "\", qop=\"auth\", nonce=\"" + Nonce + "\", opaque=\"5ccc069c403ebaf9f0171e9517f40e41\"");
					context.Response.OutputStream.Write(body, 0, body.Length);
					context.Response.Close();
				}
			}
			catch (HttpListenerException) { }
			catch (ObjectDisposedException) { }
		}

		static string Param(string header, string name)
		{
			Match match = Regex.Match(header, "[ ,]" + name + "=\"?([^\",]*)");
			return match.Success ? match.Groups[1].Value : "";
		}

		static string Md5(string text)
		{
			using (var md5 = MD5.Create())
				return BitConverter.ToString(md5.ComputeHash(Encoding.UTF8.GetBytes(text))).Replace("-", "").ToLowerInvariant();
		}
	}
}
