using System;
using System.IO;
using System.Net;
using System.Net.Security;
using System.Security.Cryptography.X509Certificates;
using System.Text;

namespace rqo240H
{
	/// <summary>
	/// The HTTP client of the session: posts (Post) or gets (Get) a URL through HttpWebRequest with the
	/// user and password (Basic), the timeout, user agent, Accept, content type and other header
	/// lines, through a firewall tunnel or a proxy, bound to a local host and port when set. The
	/// owner decides on a server certificate that does not validate. A reply with an error status
	/// throws ComponentException with "status reason: body"; the body stays readable through GetResponseBody().
	/// </summary>
	internal sealed class HttpComponent : ConfigurableComponent
	{
		/// <summary>Firewall settings: host, password, port, type (0 none, 1 tunnel, 2 SOCKS4, 3 SOCKS5), user.</summary>
		internal sealed class Firewall
		{
			internal string host = "", password = "", user = "";
			internal int port, type;

			public void SetHost(string value) { host = value; }
			public void SetPassword(string value) { password = value; }
			public void SetPort(int value) { port = value; }
			public void SetType(int value) { type = value; }
			public void SetUser(string value) { user = value; }
		}

		/// <summary>Proxy settings: authorization, password, port, SSL mode, server, user.</summary>
		internal sealed class Proxy
		{
			internal string authorization = "", password = "", server = "", user = "";
			internal int port, ssl;

			public void SetAuthorization(string value) { authorization = value; }
			public void SetPassword(string value) { password = value; }
			public void SetPort(int value) { port = value; }
			public void SetSsl(int value) { ssl = value; }
			public void SetServer(string value) { server = value; }
			public void SetUser(string value) { user = value; }
		}

		private readonly TransportEvents owner;
		private readonly Firewall firewall = new Firewall();
		private readonly Proxy proxy = new Proxy();
		private string accept = "";
		private string user = "";
		private string password = "";
		private string userAgent = "";
		private string otherHeaders = "";
		private string contentType = "";
		private string localHost = "";
		private int localPort;
		private int timeout = 60;
		private long startByte;
		private byte[] postData = new byte[0];
		private byte[] responseBody = new byte[0];

		public HttpComponent(TransportEvents owner, object sync)
			: base(sync)
		{
			this.owner = owner;
		}

		public void SetAccept(string value) { accept = value; }
		public void SetUser(string value) { user = value; }
		public void SetPassword(string value) { password = value; }
		public void SetTimeout(int seconds) { timeout = seconds; }
		public void SetUserAgent(string value) { userAgent = value; }
		public void SetOtherHeaders(string value) { otherHeaders = value; }
		public void SetContentType(string value) { contentType = value; }
		public void SetLocalHost(string value) { localHost = value; }
		public void SetLocalPort(int value) { localPort = value; }
		public void SetPostData(byte[] value) { postData = value; }
		public void SetStartByte(long value) { startByte = value; }
		public Firewall GetFirewall() { return firewall; }
		public Proxy GetProxy() { return proxy; }
		public byte[] GetResponseBody() { return responseBody; }

		public void Post(string url)
		{
			Send("POST", url);
		}

		public void Get(string url)
		{
			Send("GET", url);
		}

		private void Send(string method, string url)
		{
			responseBody = new byte[0];
			HttpWebRequest request = (HttpWebRequest) WebRequest.Create(url);
			request.Method = method;
			request.Timeout = request.ReadWriteTimeout = timeout > 0 ? timeout * 1000 : System.Threading.Timeout.Infinite;
			if (accept.Length > 0) request.Accept = accept;
			if (userAgent.Length > 0) request.UserAgent = userAgent;
			if (contentType.Length > 0) request.ContentType = contentType;
			if (startByte > 0) request.AddRange(startByte);
			if (user.Length > 0)
			{
				request.Headers["Authorization"] = "Basic " + Convert.ToBase64String(Encoding.UTF8.GetBytes(user + ":" + password));
			}
			foreach (string line in otherHeaders.Split(new[] { "\r\n", "\n" }, StringSplitOptions.RemoveEmptyEntries))
			{
				int colon = line.IndexOf(':');
				if (colon > 0)
				{
					request.Headers[line.Substring(0, colon).Trim()] = line.Substring(colon + 1).Trim();
				}
			}
			if (firewall.type == 2 || firewall.type == 3)
			{
				throw new ComponentException(301, "SOCKS firewalls are not supported by this HTTP client.");
			}
			if (firewall.type == 1 && firewall.host.Length > 0)
			{
				request.Proxy = NewProxy(firewall.host, firewall.port, firewall.user, firewall.password);
			}
			else if (proxy.server.Length > 0)
			{
				request.Proxy = NewProxy(proxy.server, proxy.port, proxy.user, proxy.password);
				if (proxy.authorization.Length > 0) request.Headers["Proxy-Authorization"] = proxy.authorization;
			}
			if (localHost.Length > 0 || localPort > 0)
			{
				IPAddress address = localHost.Length > 0 ? IPAddress.Parse(localHost) : IPAddress.Any;
				request.ServicePoint.BindIPEndPointDelegate = (point, remote, retry) => new IPEndPoint(address, localPort);
			}
			request.ServerCertificateValidationCallback = AcceptCertificate;
			Record(method + " " + url + "\r\n" + request.Headers + Encoding.UTF8.GetString(postData));
			HttpWebResponse response;
			try
			{
				if (method == "POST")
				{
					request.ContentLength = postData.Length;
					using (Stream body = request.GetRequestStream())
					{
						body.Write(postData, 0, postData.Length);
					}
				}
				response = (HttpWebResponse) request.GetResponse();
			}
			catch (WebException ex)
			{
				response = ex.Response as HttpWebResponse;
				if (response == null)
				{
					throw new ComponentException(ex, 301, ConnectFailure(ex));
				}
				int status = (int) response.StatusCode;
				string reason = status + " " + response.StatusDescription;
				responseBody = ReadAll(response);
				Record(Encoding.UTF8.GetString(responseBody));
				throw new ComponentException(status, reason + ": " + Encoding.UTF8.GetString(responseBody).Trim());
			}
			responseBody = ReadAll(response);
			Record(Encoding.UTF8.GetString(responseBody));
		}

		/// <summary>
		/// The transport's text for a connection that could not be made, "Connection failed: " and the
		/// socket error's text, as the connection tests (GGj, CompanyFileStatus, the POS LUc) read it.
		/// </summary>
		private static string ConnectFailure(WebException ex)
		{
			System.Net.Sockets.SocketException socket = ex.InnerException as System.Net.Sockets.SocketException;
			if (socket == null)
			{
				return ex.Message;
			}
			switch (socket.SocketErrorCode)
			{
				case System.Net.Sockets.SocketError.ConnectionRefused:
					return "Connection failed: No connection could be made because the target machine actively refused it";
				case System.Net.Sockets.SocketError.TimedOut:
					return "Connection failed: A connection attempt failed because the connected party did not properly respond after a period of time";
				default:
					return "Connection failed: " + socket.Message;
			}
		}

		private static WebProxy NewProxy(string host, int port, string user, string password)
		{
			WebProxy result = new WebProxy(host, port > 0 ? port : 80);
			if (user.Length > 0)
			{
				result.Credentials = new NetworkCredential(user, password);
			}
			return result;
		}

		private static byte[] ReadAll(HttpWebResponse response)
		{
			using (response)
			using (Stream body = response.GetResponseStream())
			using (MemoryStream copy = new MemoryStream())
			{
				body.CopyTo(copy);
				return copy.ToArray();
			}
		}

		/// <summary>A certificate that does not validate is shown to the owner, which may accept it.</summary>
		private bool AcceptCertificate(object sender, X509Certificate certificate, X509Chain chain, SslPolicyErrors errors)
		{
			if (errors == SslPolicyErrors.None)
			{
				return true;
			}
			bool[] accept = new bool[] { false };
			if (owner != null && certificate != null)
			{
				owner.OnServerCertificate(certificate.GetRawCertData(), certificate.Subject, certificate.Issuer, errors.ToString(), accept);
			}
			return accept[0];
		}

		/// <summary>With RecordToFile set, each request and reply is appended to that file.</summary>
		private void Record(string text)
		{
			if (recordFile.Length > 0)
			{
				File.AppendAllText(recordFile, text + "\r\n");
			}
		}
	}
}
