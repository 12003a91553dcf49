/*
 * Forwards UDP channel callbacks to an optional event sink and applies extra socket options around
 * opening and shutdown. Data and ready notifications are dropped once Failure is set; errors still
 * pass.
 */
using System;

using nsoftware.core;

#pragma warning disable 1591
namespace Codec
{
	internal class UdpPortAdapter : UdpChannel
	{

		private nsoftware.core.IUdpportEvents events;

		internal bool isActive;
		internal bool isReady;

#region Constructor

		/// <summary>
		/// Without an IUdpportEvents sink, events stays null and every callback does nothing.
		/// </summary>
		internal UdpPortAdapter(Object epe, Object pp) : base(pp)
		{
			if (epe is nsoftware.core.IUdpportEvents)
			{
				events = (nsoftware.core.IUdpportEvents) epe;
			}
		}

		#endregion

		protected override System.String GetAddressText()
		{
			return (string)Resources.Lookup(1631142469, null, 1);
		}

		protected override void OpenSocket()
		{
			base.OpenSocket();
			// Runs after the base opens the socket, and only when PacketType or Options is
			// nonzero.
			if (PacketType != 0 || Options != 0)
				SocketInterop.ApplyOptions(null, UdpSocket, ref Handle, PacketType, ref Extra, Options);
		}

		protected override void ShutdownSocket()
		{
			// Runs before the base shutdown, while the socket still exists.
			if (PacketType != 0 || Options != 0)
				SocketInterop.ApplyOptions(UdpSocket, null, ref Handle, PacketType, ref Extra, Options);
			base.ShutdownSocket();
		}

		protected internal override string ReadString(SettingsValidator settings)
		{
			// Unmatched keys go to the base; a matched key reports the don't-route value when
			// enabled, otherwise sets it.
			if (!settings.MatchesKey(nsoftware.core.GenCertDlg.LookupString(988552400, 7, 5)))
				return base.ReadString(settings);
			else if (settings.IsEnabled())
				return Formatter.Format<object, object>(Resources.Lookup(1631142469, null, 1), GetDontRoute(), '\u0098', 'è') as string;
			else
			{
				SetDontRoute(settings.Validate());
				return Resources.Lookup(1631142476, null, 8) as string;
			}
		}

		public override void OnReceive(byte[] data, string sourceAddress, int sourcePort)
		{
			if (events != null && Failure == null)
				events.FireDataIn(data, sourceAddress, sourcePort);
		}

		public override void Record(int code, string description)
		{
			if (events != null)
				events.FireError(code, description);
		}

		public override void OnOpened()
		{
			if (events != null && Failure == null)
				events.FireReadyToSend();
		}

	} /* End of the Class*/
} /* End of the Namespace*/
#pragma warning restore 1591
