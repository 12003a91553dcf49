/*
 * Wraps a UDP socket so that socket callbacks reach an optional event handler, and adds one
 * setting that reads or changes the connected state. Extra socket options are applied after the
 * socket is created and again before it closes, but only when flags or a time-to-live are set.
 */
using System;

using nsoftware.core;

namespace Codec {

/// <summary>
///   UDP socket binding that forwards socket notifications to the registered event handler.
/// </summary>
internal class UdpPortBinding : UdpSocket { 

    private ProtocolHandler.ConnectionState connection;
    internal Boolean isActive;
    internal ISyslogEvents syslogEvents;

    /// <summary>
    /// A handler that does not implement IUdpportEvents is ignored, so every callback below does
    /// nothing.
    /// </summary>
    internal UdpPortBinding(object e, object p) :base(p) {

        if (e is IUdpportEvents)  {
            connection.UdpEvents = (IUdpportEvents)e ;
        }
    }

    protected override string GetAddressFamilyName() {
        string name = StringDecoder.Decode(857408696, 'Æ', 7);
        return name;
    }

    protected override void CreateSocket() {
        base.CreateSocket();
        if (socketFlags != 0 || timeToLive != 0)
            ColumnWidthHelper.ApplySocketOptions(null, socket, ref handle, socketFlags, ref reserved, timeToLive);
    }

    protected override void CloseSocket() {
        // Options are applied before the base close, while the socket still exists.
        if (socketFlags != 0 || timeToLive != 0)
            ColumnWidthHelper.ApplySocketOptions(socket, null, ref handle, socketFlags, ref reserved, timeToLive);
        base.CloseSocket();
    }

    protected internal override string ReadSettings(IndexTable e) {
        if (!e.NameEquals(BlockHelper.Decode(null, 1, 1432107179, 11)))
            return base.ReadSettings(e);
        // A query returns the formatted connected state; otherwise the value, read as a boolean,
        // sets it.
        if (e.IsQuery())
            return ResourceLookup.Format<object, object>(StringDecoder.Decode(857408695, 'È', 8), (object)IsConnected(), '͖', '̷');
        SetConnected(e.ToBool());
        return StringDecoder.Decode(857408702, 'Ø', 1);
    }

    public override void OnDataReceived(byte[] e, string p, int count) {
        // Data and ready notifications are dropped while a data sink is set.
        if (connection.UdpEvents == null || dataSink != null)
            return;
        connection.UdpEvents.FireDataIn(e, p, count);
    }

    public override void OnError(int e, string p) {
        if (connection.UdpEvents != null)
            connection.UdpEvents.FireError(e, p);
    }

    public override void OnConnected() {
        if (connection.UdpEvents == null || dataSink != null)
            return;
        connection.UdpEvents.FireReadyToSend();
    }
} /* end class UdpPortBinding */

} /* end namespace Codec */
