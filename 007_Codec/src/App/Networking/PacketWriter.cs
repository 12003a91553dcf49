using System;
using System.Collections;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;

namespace App.Networking
{
	/// <summary>
	/// The TCP client the stream components build on (SshTransport, TransferChannel, the stream
	/// side of SyslogRouter). A reader thread takes what the socket receives; in single-line mode
	/// (SetSingleLineMode) it is cut into lines at the EOL bytes (SetEol) for ReadLine to read, otherwise, while AcceptData
	/// (SetAcceptData) is on, it goes to OnDataReceived under SyncRoot. Connecting and disconnecting (ChangeConnection, SetConnectionActive,
	/// SetConnected) report through HandleDisconnect / FireDisconnected and the owner's IDataEvents.
	/// </summary>
	internal class PacketWriter : ExpectSession
	{
		protected internal int InMacLength;
		protected internal int DefaultChannelIdleTimeout;
		internal object DispatchLock;

		private string remoteHost = "";
		private int remotePort;
		private string localHost = "";
		private int localPort;
		private int inBufferSize = 65536;
		private bool acceptData = true;
		private bool linger = true;
		private bool singleLineMode;
		private byte[] eol = SecurityProvider.EmptyBytes;
		private bool maskSensitive = true;

		private Socket socket;
		private Thread reader;
		private volatile bool connected;
		private readonly ByteBuffer2 pending = new ByteBuffer2();
		private readonly Queue lines = new Queue();
		private IDataEvents events;

		internal PacketWriter(object owner) : base(owner)
		{
			DispatchLock = SyncRoot;
			if (owner is IDataEvents) events = (IDataEvents)owner;
		}

		/// <summary>Over a socket that is connected already (an accepted connection); options are the owner's settings.</summary>
		internal PacketWriter(object owner, Socket socket, object options) : this(owner)
		{
			if (socket == null) return;
			this.socket = socket;
			connected = true;
			reader = new Thread(ReadLoop);
			reader.IsBackground = UseDaemonThreads;
			reader.Start(socket);
		}

		public virtual void SetEventHandlers(object handler)
		{
			if (handler is IDataEvents) events = (IDataEvents)handler;
		}

		public virtual void ClearEventHandlers()
		{
			events = null;
		}

		// connection settings
		internal void SetRemoteHostName(string host) { remoteHost = host ?? ""; }
		internal string GetRemoteHostName() { return remoteHost; }
		internal void SetRemotePort(int port) { remotePort = port; }
		internal int GetRemotePort() { return remotePort; }
		internal string GetRemoteAddress()
		{
			Socket s = socket;
			try { return s != null && s.RemoteEndPoint != null ? ((IPEndPoint)s.RemoteEndPoint).Address.ToString() : remoteHost; }
			catch (ObjectDisposedException) { return remoteHost; }
		}
		internal void SetLocalHost(string host) { localHost = host ?? ""; }
		internal void SetLocalPort(int port) { localPort = port; }
		internal void SetInBufferSize(int size) { inBufferSize = size; }
		internal void SetLinger(bool value) { linger = value; }
		internal bool IsMaskSensitive() { return maskSensitive; }

		internal bool IsConnected() { return connected; }

		/// <summary>Turns delivery of received data on or off; turning it on delivers what was held back.</summary>
		internal void SetAcceptData(bool value)
		{
			lock (SyncRoot)
			{
				acceptData = value;
				if (value) Deliver();
			}
		}

		internal void SetEol(byte[] delimiter) { eol = delimiter ?? SecurityProvider.EmptyBytes; }

		internal void SetSingleLineMode(bool value)
		{
			lock (SyncRoot)
			{
				singleLineMode = value;
				if (!value)
				{
					// Lines not read yet go back in front of what is held.
					ByteBuffer2 rest = new ByteBuffer2();
					while (lines.Count > 0) { rest.Append(ByteUtil.EncodeLatin1((string)lines.Dequeue())); rest.Append(eol); }
					rest.Append(pending.ToArray());
					pending.Assign(rest.ToArray(), 0, rest.GetLength());
				}
				Deliver();
			}
		}

		internal bool IsSingleLineMode() { return singleLineMode; }

		/// <summary>Waits for the next line in single-line mode (at most maxLength characters are kept).</summary>
		internal object ReadLine(int maxLength)
		{
			lock (SyncRoot)
			{
				ResetState();
				while (lines.Count == 0)
				{
					if (!connected) throw new CryptoException(1001, "Connection closed while waiting for a line.");
					WaitRemaining();
				}
				string line = (string)lines.Dequeue();
				return line.Length > maxLength ? line.Substring(0, maxLength) : line;
			}
		}

		// connecting
		internal void SetConnectionActive(bool active) { SetConnected(active); }
		/// <summary>Closes the connection (a SecureChannel aborting its session).</summary>
		internal void CloseConnection() { SetConnected(false); }

		public virtual void SetConnected(bool active)
		{
			if (active) ChangeConnection(true, true);
			else ChangeConnection(false, false);
		}

		/// <summary>Connects (connect true) or closes the connection; wait is kept for the callers that pass it.</summary>
		internal void ChangeConnection(bool connect, bool wait)
		{
			if (connect)
			{
				lock (SyncRoot)
				{
					if (connected) throw new CryptoException(104, "Already connected.");
					if (ByteUtil.IsEmptyText(remoteHost)) throw new CryptoException(101, "No remote host is specified.");
					ResetState();
				}
				Socket s = null;
				try
				{
					IPAddress[] addresses = Dns.GetHostAddresses(remoteHost);
					if (addresses.Length == 0) throw new CryptoException(102, "Could not resolve host \"" + remoteHost + "\".");
					s = new Socket(addresses[0].AddressFamily, SocketType.Stream, ProtocolType.Tcp);
					if (localPort != 0 || !ByteUtil.IsEmptyText(localHost))
						s.Bind(new IPEndPoint(ByteUtil.IsEmptyText(localHost) ? (addresses[0].AddressFamily == AddressFamily.InterNetworkV6 ? IPAddress.IPv6Any : IPAddress.Any) : IPAddress.Parse(localHost), localPort));
					s.ReceiveBufferSize = inBufferSize > 0 ? inBufferSize : s.ReceiveBufferSize;
					s.NoDelay = true;
					s.LingerState = new LingerOption(linger, 0);
					IAsyncResult result = s.BeginConnect(addresses[0], remotePort, null, null);
					int timeout = TimeoutMs == 0 ? Timeout.Infinite : TimeoutMs * TimeoutInMilliseconds;
					if (!result.AsyncWaitHandle.WaitOne(timeout)) { s.Close(); throw new CryptoException(201, "Timeout."); }
					s.EndConnect(result);
				}
				catch (SocketException ex)
				{
					if (s != null) s.Close();
					throw new CryptoException(ex.ErrorCode, "Could not connect to " + remoteHost + ":" + remotePort + ": " + ex.Message);
				}
				lock (SyncRoot)
				{
					socket = s;
					connected = true;
					pending.Reset();
					lines.Clear();
					reader = new Thread(ReadLoop);
					reader.IsBackground = UseDaemonThreads;
					reader.Start(s);
				}
				if (events != null) events.ReportError(0, "Connected.");
			}
			else
			{
				Close(0, "Disconnected.", true);
			}
		}

		private void Close(int code, string description, bool local)
		{
			Socket s;
			lock (SyncRoot)
			{
				if (!connected) return;
				if (local) OnDisconnecting();
				connected = false;
				s = socket;
				socket = null;
				NetworkHelpers.PulseAllWaiters(SyncRoot);
			}
			try { s.Shutdown(SocketShutdown.Both); } catch (Exception) { }
			s.Close();
			HandleDisconnect(code, description);
			FireDisconnected(code, description);
		}

		private void ReadLoop(object state)
		{
			Socket s = (Socket)state;
			byte[] buffer = new byte[Math.Max(inBufferSize, 4096)];
			long lastTick = ArrayUtil.TickMilliseconds();
			try
			{
				while (true)
				{
					if (!s.Poll(1000000, SelectMode.SelectRead))
					{
						long now = ArrayUtil.TickMilliseconds();
						CheckChannelTimeouts((int)(now - lastTick));
						lastTick = now;
						continue;
					}
					int count = s.Receive(buffer);
					if (count == 0) break;
					lock (SyncRoot)
					{
						pending.Append(buffer, 0, count);
						try { Deliver(); }
						catch (Exception ex) { SetError(ex); }
						NetworkHelpers.PulseAllWaiters(SyncRoot);
					}
				}
				Close(0, "Remote host closed the connection.", false);
			}
			catch (Exception ex)
			{
				if (socket == s) Close(ex is SocketException ? ((SocketException)ex).ErrorCode : 1, ex.Message, false);
			}
		}

		/// <summary>Under SyncRoot: cuts lines in single-line mode, else hands held data to OnDataReceived while accepting.</summary>
		private void Deliver()
		{
			if (singleLineMode)
			{
				if (eol.Length == 0) return;
				while (true)
				{
					byte[] held = pending.ToArray();
					int at = IndexOf(held, eol);
					if (at < 0) break;
					lines.Enqueue(ByteUtil.GetString(held, 0, at));
					pending.RemoveRange(0, at + eol.Length);
					if (events != null) events.ReceiveData(ByteUtil.CopyRange(held, 0, at), true);
				}
				return;
			}
			if (!acceptData || pending.GetLength() == 0) return;
			byte[] data = pending.ToArray();
			pending.Reset();
			OnDataReceived(data, false);
		}

		private static int IndexOf(byte[] data, byte[] pattern)
		{
			for (int i = 0; i + pattern.Length <= data.Length; i++)
				if (ByteBuffer2.MatchesAt(data, i, pattern, 0, pattern.Length)) return i;
			return -1;
		}

		// sending
		internal void Send(byte[] data, int offset, int count) { SendBytes(data, offset, count, 0); }

		internal void SendBytes(byte[] data, int offset, int count, int mode)
		{
			Socket s = socket;
			if (s == null || !connected) throw new CryptoException(1001, "Not connected.");
			try
			{
				int sent = 0;
				while (sent < count) sent += s.Send(data, offset + sent, count - sent, SocketFlags.None);
			}
			catch (SocketException ex)
			{
				throw new CryptoException(ex.ErrorCode, "Send failed: " + ex.Message);
			}
		}

		internal void SendAll(byte[] data, int mode) { SendBytes(data, 0, data.Length, mode); }

		/// <summary>Bytes of the last interrupted send that went out; sends here complete or throw, so none.</summary>
		internal int InterruptedSendCount() { return 0; }

		internal void SendLine(string line)
		{
			byte[] data = ByteUtil.EncodeLatin1(line + "\r\n");
			SendBytes(data, 0, data.Length, 1);
		}

		internal void WriteLog(int level, string message, string category)
		{
			if (events != null) events.ReportStatus(category, level, message);
			OnAuthFailure(level, message, category);
		}

		public virtual void OnAuthFailure(int level, string message, string category) { }

		// hooks for the subclasses
		public virtual void OnDataReceived(byte[] data, bool endOfLine)
		{
			if (events != null) events.ReceiveData(data, endOfLine);
		}

		public virtual void OnDisconnecting() { }

		public virtual void HandleDisconnect(int code, string description) { }

		public virtual void FireDisconnected(int code, string description)
		{
			if (events != null) events.ReportLogError(code, description);
		}

		public override void FireError(int code, string description)
		{
			if (events != null) events.ReportMessage(code, description);
		}

		internal virtual void FlushOutput() { }

		internal virtual void CheckChannelTimeouts(int elapsed) { }

		public virtual void ResetConnection()
		{
			lock (SyncRoot)
			{
				pending.Reset();
				lines.Clear();
			}
		}

		protected internal virtual string ApplyConfigOption(ConfigProperty option)
		{
			return ReadProperty(option);
		}

		// notifications PendingCallback dispatches
		internal virtual void OnMessage(string message) { if (events != null) events.ReportDebug(message); }
		internal virtual void j(byte[] certificate, string subject, string issuer, string status, bool[] accept) { if (events != null) events.ReceiveSslData(certificate, subject, issuer, status, accept); }
		internal virtual void R(CryptoException error, object first, object second) { ReportError(error); }
		internal virtual void OnFatalError(CryptoException error) { ReportError(error); }
		internal virtual void OnFailure(CryptoException error) { ReportError(error); }
		internal virtual void OnCancellation(CryptoException error) { ReportError(error); }
		internal virtual void w(string status, CryptoException error) { if (error != null) ReportError(error); }
	}

	/// <summary>What a PacketWriter tells its owner.</summary>
	internal interface IDataEvents
	{
		void ReportError(int code, string description);
		void ReceiveData(byte[] data, bool endOfLine);
		void ReportLogError(int code, string description);
		void ReportMessage(int code, string description);
		void ReportStatus(string host, int port, string message);
		void ReportDebug(string message);
		void ReceiveSslData(byte[] certificate, string issuer, string subject, string status, bool[] accept);
	}

	/// <summary>What a ConnectionHost tells its owner about each accepted connection.</summary>
	internal interface IStatusEvents
	{
		void ReportEvent(string connectionId, int code, string description);
		void ReceiveConnectionData(string connectionId, byte[] data, bool endOfLine);
		void ReportConnectionError(string connectionId, int code, string description);
		void ReportConnectionInfo(string connectionId, int code, string description);
	}

	/// <summary>The status and server-certificate notices of a secure channel.</summary>
	internal interface IChannelListener
	{
		void ReportSslStatus(string message);
		void ReportSslCertificate(byte[] certificate, string subject, string issuer, string status, bool[] accept);
	}

	/// <summary>Base of the components that listen to channels; the notices are ignored unless overridden.</summary>
	internal abstract class ChannelBase
	{
		public virtual void ReportSslStatus(string message) { }
		public virtual void ReportSslCertificate(byte[] certificate, string subject, string issuer, string status, bool[] accept) { }
	}

	/// <summary>
	/// A TCP listener that keeps one PacketWriter per accepted connection (by id) and reports
	/// their events to its owner's IStatusEvents.
	/// </summary>
	internal sealed class ConnectionHost
	{
		private readonly IStatusEvents owner;
		private readonly object syncRoot;
		private string localHost = "";
		private int localPort;
		private TcpListener listener;
		private readonly Hashtable connections = new Hashtable();
		private int nextId;

		internal ConnectionHost(IStatusEvents owner, object syncRoot)
		{
			this.owner = owner;
			this.syncRoot = syncRoot;
		}

		internal void SetLocalHost(string host) { localHost = host ?? ""; }
		internal void SetLocalPort(int port) { localPort = port; }
		internal int GetLocalPort() { return listener == null ? localPort : ((IPEndPoint)listener.LocalEndpoint).Port; }
		internal string GetLocalHost() { return listener == null ? localHost : ((IPEndPoint)listener.LocalEndpoint).Address.ToString(); }
		internal object GetConnections() { return connections; }
		internal object GetConnection(string id) { return connections[id]; }

		internal void SetListening(bool listening)
		{
			if (listening)
			{
				listener = new TcpListener(ByteUtil.IsEmptyText(localHost) ? IPAddress.Any : IPAddress.Parse(localHost), localPort);
				listener.Start();
				listener.BeginAcceptSocket(OnAccept, listener);
			}
			else if (listener != null)
			{
				listener.Stop();
				listener = null;
			}
		}

		private void OnAccept(IAsyncResult result)
		{
			TcpListener current = (TcpListener)result.AsyncState;
			Socket socket;
			try { socket = current.EndAcceptSocket(result); }
			catch (ObjectDisposedException) { return; }
			catch (SocketException) { return; }
			string id;
			lock (syncRoot) id = (++nextId).ToString();
			Accepted connection = new Accepted(this, id, socket, syncRoot);
			lock (syncRoot) connections[id] = connection;
			owner.ReportEvent(id, 0, "Connected.");
			connection.Start();
			if (listener == current) current.BeginAcceptSocket(OnAccept, current);
		}

		internal void DisposeCore(bool disposing)
		{
			SetListening(false);
			lock (syncRoot)
			{
				foreach (Accepted connection in new ArrayList(connections.Values)) connection.Stop();
				connections.Clear();
			}
		}

		/// <summary>One accepted connection: a PacketWriter over the accepted socket.</summary>
		private sealed class Accepted : PacketWriter
		{
			private readonly ConnectionHost host;
			private readonly string id;
			private readonly Socket socket;

			internal Accepted(ConnectionHost host, string id, Socket socket, object syncRoot) : base(syncRoot)
			{
				this.host = host;
				this.id = id;
				this.socket = socket;
				IPEndPoint remote = (IPEndPoint)socket.RemoteEndPoint;
				SetRemoteHostName(remote.Address.ToString());
				SetRemotePort(remote.Port);
			}

			internal void Start()
			{
				new Thread(() =>
				{
					byte[] buffer = new byte[4096];
					try
					{
						int count;
						while ((count = socket.Receive(buffer)) > 0)
							host.owner.ReceiveConnectionData(id, ByteUtil.CopyRange(buffer, 0, count), false);
						host.owner.ReportConnectionError(id, 0, "Remote host closed the connection.");
					}
					catch (Exception ex)
					{
						host.owner.ReportConnectionInfo(id, 1, ex.Message);
					}
					lock (host.syncRoot) host.connections.Remove(id);
				}) { IsBackground = true }.Start();
			}

			internal void Stop() { socket.Close(); }
		}
	}

	/// <summary>A status sink a component may hold.</summary>
	internal interface IStatusSink
	{
	}

	/// <summary>The owner a session may be given.</summary>
	internal sealed class VK
	{
	}

	/// <summary>Culture, record-file and custom-event-queue settings of an ExpectSession.</summary>
	internal sealed class SettingsBag
	{
		internal bool g;
		internal string t;
		internal string x;
	}

	/// <summary>The parts of a SyslogRouter: the outgoing stream (H), the datagram side (J), the listener (k), the send buffer (d), the active flag (GetConnections) and the per-peer buffers (ChangeConnection).</summary>
	internal struct ControlContext
	{
		internal PacketWriter H;
		internal UdpSocket J;
		internal ConnectionHost k;
		internal ByteBuffer2 d;
		internal bool Q;
		internal Hashtable u;
	}
}
