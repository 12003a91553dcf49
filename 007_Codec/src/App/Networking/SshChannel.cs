/*
 * Holds one channel's bookkeeping for an SshTransport: ids, window counters, offsets, payload and
 * EOF and close state, kept partly in inherited members and partly in a ChannelState. Incoming
 * bytes are buffered in Parameters and handed back to the transport as length-prefixed packets.
 * Outgoing data, EOF and close messages go out through the transport. After SendChannelClose
 * detaches the transport, SendBuffer and SendPacket drop whatever they are given.
 */
using System;
using App.Networking;

namespace App.Networking
{
	internal class SshChannel: CertificateBase
	{
		private SshTransport transport=null;
		private int localWindow=0;
		private int sequenceNumber=0;
		private byte[] payload=SecurityProvider.EmptyBytes;
		private int bufferedCount=0;
		private int eofState=0;
		public bool Drained=false;
		internal string Label=null;
		private ChannelState state=new ChannelState();

		public long GetWindowSize()
		{
			return Size;
		}

		public void SetWindowSize(long size)
		{
			Size=size;
		}

		public int GetNewLine()
		{
			return state.I;
		}

		public void SetChannelId(int id)
		{
			state.I=id;
		}

		/// <summary>
		/// IsExportable is true only while this runs and is reset even if the transport throws.
		/// </summary>
		public void ProcessIncomingData(byte[] data)
		{
			IsExportable=true;
			try
			{
                if (data != null && data.Length > 0)
                {
                    Parameters.Append(data);
                }

                PacketBuffer packet = new PacketBuffer();

                // With bufferedCount 0 everything buffered leaves as one chunk. With a positive
                // count only full chunks leave and a shorter tail waits for the next call.
                // Example: bufferedCount 4 with 10 buffered bytes gives two chunks and leaves 2.
                // Without a transport, chunks are still removed and lost.
                while(Parameters.GetLength() >= bufferedCount && Parameters.GetLength() > 0)
				{
					if(bufferedCount > 0)
					{
						data = Parameters.GetRange(0, bufferedCount);
						Parameters = Parameters.RemoveRange(0, bufferedCount);
					}
					else
					{
						data = Parameters.ToArray();
						Parameters.Reset();
					}

					// The same PacketBuffer is reset for each chunk, so its contents change once
					// OnChannelRequest returns.
					packet.Reset();
					packet.WriteLengthPrefixed(data);
					packet.Rewind();
					if(transport != null)
					{
						transport.OnChannelRequest(this, packet);
					}
				}
			}
			finally
			{
				IsExportable=false;
			}
		}

		public int GetBufferedCount()
		{
			return bufferedCount;
		}

        /// <summary>
        /// Every field is reset before owner, name and type are stored, so a new channel starts
        /// with zero windows and offsets and IsReadOnly true.
        /// </summary>
        internal SshChannel(SshTransport owner, string channelName, string channelType)
        {
            transport = null;
            state.M = null;
            state.w = "";
            state.f = 0;
            localWindow = 0;
            Version = 0;
            state.L = 0;
            state.h = 0L;
            sequenceNumber = 0;
            IsActive = false;
            IsTemporary = false;
            payload = SecurityProvider.EmptyBytes;
            IsReadOnly = true;
            bufferedCount = 0;
            Parameters = new ByteBuffer2();
            IsExportable = false;
            state.I = 0;
            Size = 0L;
            eofState = 0;
            state.V = 0;
            Drained = false;

            transport = owner;
            state.M = channelName;
            state.w = channelType;
        }

		public void InitializeWindow(int requestCount, int window, int available)
		{
			state.f=requestCount;
			Version=available;
			localWindow=window;
		}

	    /// <summary>
	    /// label is the number written into the close and EOF messages; offset and sequence feed
	    /// ComputeWriteSize.
	    /// </summary>
	    public void SetPacketParameters(int label,long offset,int sequence)
		{
			state.L=label;
			sequenceNumber=sequence;
			state.h=offset;
		}

		public byte[] GetPayload()
		{
			return payload;
		}

		public void SetPayload(byte[] data, int offset, int length)
		{
			payload=ByteUtil.CopyRange(data, offset, length);
		}

		public string GetChannelType()
		{
			return state.w;
		}

		public int GetRequestCount()
		{
			return state.f;
		}

		public int GetLocalWindow()
		{
			return localWindow;
		}

		public int GetAvailableBytes()
		{
			return Version;
		}

		public int GetExitCode()
		{
			return state.V;
		}

		public int GetLabel()
		{
			return state.L;
		}

		public long GetOffset()
		{
			return state.h;
		}

		public int GetSequenceNumber()
		{
			return sequenceNumber;
		}

		/// <summary>
		/// There is no bounds check, so localWindow can go negative, and SetActive treats that as a
		/// reason to send a window adjustment.
		/// </summary>
		public void ConsumeWindow(int count)
		{
			localWindow-=count;
		}

		public void ReduceOffset(int count)
		{
			state.h-=count;
		}

		public void ExpandWindow(int count)
		{
			localWindow+=count;
		}

		public void AdvanceOffset(int count)
		{
			state.h+=count;
		}

		public void NotifySession()
		{
			transport.SendWindowAdjust(this);
		}

		/// <summary>
		/// Does nothing when the value is unchanged, the channel is detached or key exchange is
		/// incomplete; a change asked for too early is dropped, not deferred. Turning on with a
		/// used-up window sends a window adjustment at once.
		/// </summary>
		public void SetActive(bool active)
		{
			if(IsReadOnly == active)
			{
				return;
			}
            if (transport == null)
            {
                return;
            }
            if(transport.IsKeyExchangeComplete())
			{
				IsReadOnly=active;
				if(IsReadOnly && GetLocalWindow() <= 0)
				{
					NotifySession();
				}
			}
		}

		public bool IsActive2()
		{
			return IsReadOnly;
		}

		public void SendData(byte[] data)
		{
			SendBuffer(data, 0, data.Length);
		}

		/// <summary>
		/// A positive multibyte flag on the transport selects its windowed send; otherwise the data
		/// is sent at once.
		/// </summary>
		public void SendBuffer(byte[] data, int offset, int length)
		{
			if(transport != null)
			{
				if(transport.GetMultibyteFlag() > 0)
				{
					transport.SendChannelDataWindowed(this, data, offset, length);
				}
				else
				{
					transport.SendChannelDataNow(this, data, offset, length);
				}
			}
		}

		public bool IsInitialState()
		{
			return eofState == 0;
		}

		public void SetExitCode(int code)
		{
			state.V=code;
		}

		public int GetEofState()
		{
			return eofState;
		}

		public void SetEofState(int value)
		{
			eofState=value;
		}

		public bool IsClosed()
		{
			return IsTemporary;
		}

		/// <summary>
		/// The transport is cleared and IsTemporary set before sending, so a second call and any
		/// later sends through this channel do nothing. Message 97 goes out only if the owner is
		/// still connected.
		/// </summary>
		public void SendChannelClose()
		{
			if(IsTemporary == true || transport == null)
			{
				return;
			}

			SshTransport owner=transport;
			transport=null;
			IsTemporary=true;

			PacketBuffer packet=ChannelRequestFormats.CreateByteWriter(97);
			packet.WriteInt32(state.L);

            if (owner.IsConnected())
            {
                owner.SendPacket(packet);
            }
		}

		/// <summary>
		/// IsActive is set even when nothing was sent, so EOF is attempted at most once.
		/// </summary>
		public void SendEof()
		{
			if(!IsActive && transport != null)
			{
				PacketBuffer packet=ChannelRequestFormats.CreateByteWriter(96);
				packet.WriteInt32(state.L);

	            if (transport.IsConnected())
	            {
	                transport.SendPacket(packet);
	            }
			}
            IsActive=true;
		}

		public void SendPacket(PacketBuffer packet)
		{
			if(transport != null)
			{
				transport.SendPacket(packet);
			}
		}

		public override object Clone()
		{
			throw new CryptoException(702, "Clone is not supported by SSHChannel.");
		}

		/// <summary>
		/// Takes the smallest of requested, sequenceNumber - 48 (defaultPacketSize - 48 when that
		/// is negative) and GetOffset. Example: sequence 32768, requested 40000 and offset 10000
		/// give a limit of 32720, then 32720, then 10000.
		/// </summary>
		public int ComputeWriteSize(int requested, int defaultPacketSize)
		{
			long size=0L;
			long limit=GetSequenceNumber()-48;
			if(limit < 0)
			{
				limit=defaultPacketSize-48;
			}
			size=(requested < limit)?requested:limit;
			size=(size < GetOffset())?size:GetOffset();
			return (int)size;
		}

		protected internal virtual void OnPacket(PacketBuffer packet)
		{
		}
	}
}
