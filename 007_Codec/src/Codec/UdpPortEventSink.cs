/*
 * Passes UDP port activity to a listener object and applies QoS relaying around the base dispatch.
 * The constructor keeps the listener only if it implements IUdpportEvents. The Raise methods
 * forward data, error and ready-to-send notifications to it, and data and ready-to-send are
 * dropped while suspendToken is set. Describe handles one named filter itself and passes every
 * other filter to the base.
 */
using System;
using System.Text;
using System.Drawing;

using nsoftware.core;

namespace Codec
{
	internal class UdpPortEventSink : UdpPortBase
	{
		QosNative.EventsHolder events;
		internal ISyslogEvents SyslogEvents;

		internal UdpPortEventSink(object e, object p): base (p)
		{
			if (e is IUdpportEvents)
				events.Events = e as IUdpportEvents;
		}

		protected override string GetLabel()
		{
			return (StringDecoder.Decode('\u0089', 13, 2043365927, 8) as string);
		}

		protected override void DispatchIncoming()
		{
			base.DispatchIncoming();
			// Relaying runs only when a priority or flag is set; incoming relays after base
			// dispatch, outgoing before it.
			if (qosPriority != 0 || qosFlags != 0)
				SocketHelpers.RelaySocket(null, socket, ref qosHandle, qosPriority, ref flowId, qosFlags);
		}

		protected override void DispatchOutgoing()
		{
			if (qosPriority != 0 || qosFlags != 0)
				SocketHelpers.RelaySocket(socket, null, ref qosHandle, qosPriority, ref flowId, qosFlags);
			base.DispatchOutgoing();
		}

		protected internal override string Describe(FileFilterReader e)
		{
			object ret;
			if (e.MatchesName (KeyFactory.GetString(6, 766307935, null)))
			{
				if (e.GetFlag())
					ret = CodeFormatter.FormatValue<object>(this.GetFilterDescription(), 'Ľ', 'ī');
				else
				{
					this.SetFilterAccepted (e.HasValidExtension());
					ret = StringDecoder.Decode('ô', 7, 2043365931, 4);
				}
			}
			else
				ret = base.Describe(e);

			return (string) ret;
		}

		public override void RaiseDataIn (byte[] e, String p, int @as)
		{
			if ((events.Events != null) && (suspendToken == null))
				events.Events.FireDataIn(e, p, @as);
		}

		public override void RaiseError (int e, String p)
		{
			// Errors are forwarded even while suspended, unlike data and ready-to-send.
			if (events.Events != null)
				events.Events.FireError(e, p);
		}

		public override void RaiseReadyToSend ()
		{
			if ((events.Events != null) && (suspendToken == null))
				events.Events.FireReadyToSend();
		}


		[System.Security.SecuritySafeCritical]
		static UdpPortEventSink() { ResourceDecoder.RegisterResourceResolver(); }
		[System.Security.SecuritySafeCritical]
		internal static Color ResolveColor(int e, char p)
		{
			// Only a pair whose XOR equals 118 yields HighlightText; any other gives the empty
			// default Color.
			if ((e ^ p) - 118 == 0)
				return SystemColors.HighlightText;
			return default(Color);
		}
	}
}
