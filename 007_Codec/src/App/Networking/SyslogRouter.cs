/*
 * Carries syslog text over connections on behalf of the channel in context.J. SetControl starts or
 * stops listening through context.k and keeps context.J's local address and port in step with it.
 * SendLogMessage frames outgoing text. WriteToConnection writes it to the entry of
 * context.k.GetConnections() whose remote endpoint matches, or else through context.H. Bytes from
 * either route go to ProcessIncoming, which buffers them per sender in context.u and passes each
 * whole frame to context.J.OnDataReceived. The remaining callbacks turn connection and TLS notices
 * into packetSink events and do nothing while packetSink is null.
 */
namespace App.Networking {
	internal sealed class SyslogRouter : ChannelBase, IChannelListener, IDataEvents, IStatusEvents {
		private ISyslogEvents packetSink;

		private ControlContext context;

		public void SetLogging(bool enabled) {
			context.H.DisposeCore(enabled);
			context.k.DisposeCore(enabled);
		}

		public bool IsActive() {
			return context.Q;
		}

		public void SetControl(bool active) {
			// Activating twice throws error 104, while deactivating an inactive control is
			// allowed.
			if (IsActive() && active) {
				throw new CryptoException(104, "Control is already Active.");
			}

			if (active) {
				context.k.SetLocalHost(context.J.GetLocalAddressText());
				context.k.SetLocalPort(context.J.GetLocalPort());
				context.k.SetListening(true);
				// After listening starts, a zero port on context.J is replaced by the port
				// context.k reports, and an empty local address is filled the same way, so
				// context.J shows the endpoint actually in use.
				if (context.J.GetLocalPort() == 0) {
					context.J.SetLocalPort(context.k.GetLocalPort());
				}

				if (ByteUtil.IsEmptyText(context.J.GetLocalAddressText())) {
					context.J.SetLocalHost(context.k.GetLocalHost());
				}
			} else {
				context.k.SetListening(false);
				SetConnectionActive(false);
			}

			context.Q = active;
			// Each change of state replaces context.u, which discards any partial frames buffered
			// per sender.
			context.u = new System.Collections.Hashtable();
		}

		public void SendLogMessage(byte[] message, int delimiter) {
			if (message.Length == 0)
				return;
			// Delimiters 1 to 4 append CR, LF, CR LF or a single zero byte. Any other value uses a
			// length prefix, so a 5-byte message goes out as "5 " followed by the message.
			if (delimiter > 0 && delimiter <= 4) {
				context.d.Clear();
				context.d.Append(message);
				if (delimiter == 1)
					context.d.Append(SecurityProvider.CarriageReturnByte);
				else if (delimiter == 2)
					context.d.Append(SecurityProvider.LineFeedByte);
				else if (delimiter == 3)
					context.d.Append(SecurityProvider.CrLfBytes);
				else if (delimiter == 4)
					context.d.Append(new byte[1]);
			} else {
				context.d.Clear();
				context.d.Append(ByteUtil.EncodeUtf8(message.Length + " "));
				context.d.Append(message);
			}

			// context.d is cleared and reused on each call, so only its first GetLength bytes are
			// sent.
			WriteToConnection(context.d.GetBuffer(), context.d.GetLength());
		}

		public void WriteToConnection(byte[] buffer, int length) {
			if (buffer == null || length == 0)
				return;
			string remoteHost = context.J.GetRemoteHost();
			int remotePort = context.J.GetRemotePort();
			// The first entry whose remote port and host name equal context.J's target gets the
			// data, and the call ends there.
			System.Collections.IDictionary connections = (System.Collections.IDictionary)context.k.GetConnections();
			System.Collections.IEnumerator keys = NetworkHelpers.GetDictionaryKeyEnumerator(connections);
			while (keys.MoveNext()) {
				PacketWriter connection = (PacketWriter)NetworkHelpers.GetDictionaryValue(connections, keys.Current);
				if (connection != null && connection.GetRemotePort() == remotePort && connection.GetRemoteHostName().Equals(remoteHost)) {
					connection.Send(buffer, 0, length);
					return;
				}
			}

			// Otherwise context.H is used. It is reconnected when it points at another endpoint,
			// or given context.J's local and remote endpoint and connected when it is not
			// connected.
			if (context.H.IsConnected()) {
				if (!(context.H.GetRemoteHostName().Equals(remoteHost) && context.H.GetRemotePort() == remotePort)) {
					SetConnectionActive(false);
					context.H.SetRemoteHostName(remoteHost);
					context.H.SetRemotePort(remotePort);
					SetConnectionActive(true);
				}
			} else {
				context.H.SetLocalHost(context.J.GetLocalAddressText());
				context.H.SetLocalPort(context.J.GetLocalPort());
				context.H.SetRemoteHostName(remoteHost);
				context.H.SetRemotePort(remotePort);
				SetConnectionActive(true);
			}

			context.H.Send(buffer, 0, length);
		}

		public string GetConfigValue(ConfigProperty property) {
			return "";
		}

		public void SetLogLevel(int level) {
			context.H.WaitForMilliseconds(level);
		}

		private void SetConnectionActive(bool active) {
			// The timeout is set to 60 only while the connection state changes, then set back from
			// context.J.GetMultibyteFlag().
			context.H.SetTimeoutMs(60);
			context.H.SetConnectionActive(active);
			context.H.SetTimeoutMs(context.J.GetMultibyteFlag());
		}

		private void ProcessIncoming(byte[] data, string host, int port) {
			// Bytes are buffered per host:port key, so a frame split across reads is joined before
			// it is parsed.
			string key = host + ":" + port;
			ByteBuffer2 pending;
			if (!context.u.ContainsKey(key)) {
				pending = new ByteBuffer2();
				NetworkHelpers.SetDictionaryValue(context.u, key, pending);
			} else {
				pending = (ByteBuffer2)NetworkHelpers.GetDictionaryValue(context.u, key);
			}

			pending.Append(data);
			byte[] buffer = pending.GetBuffer();
			int length = pending.GetLength();
			int start = 0;
			while (start < length) {
				int pos;
				// A frame starting with a digit 1 to 9 is read as a decimal byte count ended by a
				// space. For example, "10 <134>hello" yields the 10 bytes after the space. A
				// leading 0 or any other byte selects line mode instead.
				if (buffer[start] >= 49 && buffer[start] <= 57) {
					int count = 0;
					pos = start;
					while (pos < length) {
						// The bound check refuses a digit that would overflow int. Such a digit
						// goes to the error branch, like any byte that is neither a digit nor a
						// space.
						if (buffer[pos] >= 48 && buffer[pos] <= 57 && count <= (int.MaxValue - (buffer[pos] - 48)) / 10) {
							count = count * 10 + (buffer[pos] - 48);
						} else if (buffer[pos] == 32) {
							pos++;
							break;
						} else {
							// On a bad count the error text cites the whole buffer, and all
							// pending bytes for this sender are dropped.
							FireErrorEvent(-1,
							            "Received invalid log message '" + ByteUtil.Latin1Range(buffer, 0, length) + "', ignore it.");
							pending.Reset();
							return;
						}

						pos++;
					}

					// If no space has arrived yet, or fewer than count bytes follow it, consumed
					// frames are trimmed and the rest waits for more data.
					if (pos >= length || length - pos < count) {
						if (start > 0)
							pending.RemoveRange(0, start);
						return;
					}

					context.J.OnDataReceived(ByteUtil.CopyRange(buffer, pos, count), host, port);
					start = pos + count;
				} else {
					pos = start;
					// In line mode LF, CR or a zero byte ends the frame.
					while (pos < length && buffer[pos] != 10 && buffer[pos] != 13 && buffer[pos] != 0) {
						pos++;
					}

					// A line with no terminator yet stays in the buffer.
					if (pos >= length) {
						if (start > 0)
							pending.RemoveRange(0, start);
						return;
					}

					// An empty line (a terminator at the start) is consumed without yielding a
					// frame.
					if (pos - start <= 0) {
						start = pos + 1;
						continue;
					}

					context.J.OnDataReceived(ByteUtil.CopyRange(buffer, start, pos - start), host, port);
					// CR followed by LF is consumed as one terminator, so it does not yield an
					// extra empty line.
					if (buffer[pos] == 13 && pos + 1 < length && buffer[pos + 1] == 10)
						pos++;
					start = pos + 1;
				}
			}

			// Only fully consumed frames are cut from the front, which keeps any trailing partial
			// frame for the next read.
			if (start > 0)
				pending.RemoveRange(0, start);
		}

		public void ReportEvent(string connectionId, int code, string description) {
			PacketWriter connection = (PacketWriter)context.k.GetConnection(connectionId);
			if (connection != null) {
				FireConnected(connection.GetRemoteAddress(), connection.GetRemotePort(), code, description);
			}
		}

		public void OnNoOp(string connectionId, int code, bool[] accept) {
		}

		public void ReceiveConnectionData(string connectionId, byte[] data, bool endOfLine) {
			PacketWriter connection = (PacketWriter)context.k.GetConnection(connectionId);
			ProcessIncoming(data, connection.GetRemoteHostName(), connection.GetRemotePort());
		}

		public void ReportConnectionError(string connectionId, int code, string description) {
			PacketWriter connection = (PacketWriter)context.k.GetConnection(connectionId);
			if (connection != null) {
				FireDisconnected(connection.GetRemoteAddress(), connection.GetRemotePort(), code, description);
			}
		}

		public void ReportConnectionInfo(string connectionId, int code, string description) {
			// Connection notices become error events whose text starts with the connection id.
			FireErrorEvent(code, "Connection[" + connectionId + "]: " + description);
		}

		public void OnReserved(string value) {
		}

		public void ReportError(int code, string description) {
			FireConnected(context.H.GetRemoteAddress(), context.H.GetRemotePort(), code, description);
		}

		public void ReportStatus(string host, int port, string message) {
			FireConnectionStatus(host, port, message);
		}

		public void ReceiveData(byte[] data, bool endOfLine) {
			ProcessIncoming(data, context.H.GetRemoteHostName(), context.H.GetRemotePort());
		}

		public void ReportLogError(int code, string description) {
			FireDisconnected(context.H.GetRemoteAddress(), context.H.GetRemotePort(), code, description);
		}

		public void ReportMessage(int code, string description) {
			FireErrorEvent(code, description);
		}

		public void OnHeartbeat() {
		}

		public void ReportDebug(string message) {
			FireSSLStatus(context.H.GetRemoteAddress(), context.H.GetRemotePort(), message);
		}

		public void OnSslRequest(string host, string issuer, string subject, int[] codes, string[] names, string[] values, string[] extra) {
		}

		public void ReceiveSslData(byte[] certificate, string issuer, string subject, string status, bool[] accept) {
			FireSSLServerAuthentication(context.H.GetRemoteHostName(), context.H.GetRemotePort(), certificate, issuer, subject, status, accept);
		}

		public void ReceiveSslClientData(string connectionId, byte[] certificate, string issuer, string subject, string status, bool[] accept) {
			PacketWriter connection = (PacketWriter)context.k.GetConnection(connectionId);
			if (connection != null) {
				FireSSLClientAuthentication(connection.GetRemoteAddress(), connection.GetRemotePort(), certificate, issuer, subject, status, accept);
			}
		}

		public void ReportStatusText(string connectionId, string message) {
			PacketWriter connection = (PacketWriter)context.k.GetConnection(connectionId);
			if (connection != null) {
				FireSSLStatus(connection.GetRemoteAddress(), connection.GetRemotePort(), message);
			}
		}

		public void FireConnected(string host, int port, int code, string description) {
			if (packetSink != null) {
				packetSink.FireConnected(host, port, code, description);
			}
		}

		public void FireDisconnected(string host, int port, int code, string description) {
			if (packetSink != null) {
				packetSink.FireDisconnected(host, port, code, description);
			}
		}

		public void FireConnectionStatus(string host, int port, string message) {
			if (packetSink != null) {
				packetSink.FireConnectionStatus(host, port, message);
			}
		}

		public void FireSSLClientAuthentication(string host, int port, byte[] certificate, string issuer, string subject, string status, bool[] accept) {
			if (packetSink != null) {
				packetSink.FireSSLClientAuthentication(host, port, certificate, issuer, subject, status, accept);
			}
		}

		public void FireSSLServerAuthentication(string host, int port, byte[] certificate, string issuer, string subject, string status, bool[] accept) {
			if (packetSink != null) {
				packetSink.FireSSLServerAuthentication(host, port, certificate, issuer, subject, status, accept);
			}
		}

		public void FireSSLStatus(string host, int port, string message) {
			if (packetSink != null) {
				packetSink.FireSSLStatus(host, port, message);
			}
		}

		public void FireErrorEvent(int code, string description) {
			if (packetSink != null) {
				packetSink.FireError(code, description);
			}
		}

		internal sealed class ConnectionState {
			internal BigNumber Channel;

			internal int Length;

			internal bool[] Buffers;

			internal ConnectionState() {
			}
		}
	}
}
