/*
 * Static wrappers around framework calls: the clock, array copy, stream read, socket connect,
 * long-to-bytes conversion, and Windows Forms control and grid-cell properties. Each wrapper that
 * takes two check arguments makes its call only when those arguments XOR to a fixed constant. If
 * they do not, the wrapper does nothing or returns a default value.
 */
using System;
using System.Drawing;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Windows.Forms;

namespace Codec
{
    internal sealed class ChannelHelpers
    {
        internal static long UnixTimeMilliseconds()
        {
            DateTime timestamp = SessionState.GetTimestamp(1023, 898);
            // Subtracting the tick count of the Unix epoch gives elapsed ticks, and dividing by
            // 10000 turns those 100-nanosecond ticks into milliseconds since the epoch.
            return (FileWriter.ToTicks(ref timestamp, 786, 771) - 621355968000000000L) / 10000;
        }

        internal static void CopyArray(System.Array source, int sourceIndex, System.Array destination, int destinationIndex, int length)
        {
            // A zero or negative length skips the copy entirely.
            if (0 < length)
                nsoftware.ZenviRio.UIBinder.BinderItem.Ⴗ<System.Array, System.Array>(source, sourceIndex, destination, destinationIndex, length, 1014, 968);
        }

        internal static int ReadFromStream<T0>(T0 stream, byte[] buffer, int offset, int count, char check1, char check2) where T0 : Stream
        {
            // When the guard fails, the return value is offset itself, not a count of bytes read.
            int num = offset;
            if ((check1 ^ check2) - 45 == 0)
                num = stream.Read(buffer, offset, count);
            return num;
        }

        internal static void ConnectSocket<T0, T1>(T1 socket, T0 endPoint, int check1, int check2) where T0 : EndPoint where T1 : Socket
        {
            if ((check2 ^ check1) - 77 == 0)
                socket.Connect(endPoint);
        }

        internal static byte[] GetLongBytes(long value, int check1, int check2)
        {
            if ((check2 ^ check1) - 68 == 0)
                return BitConverter.GetBytes(value);
            // A null result means the guard failed and no conversion took place.
            return null;
        }

        internal static bool IsControlVisible<T0>(T0 control, int check1, char check2) where T0 : Control
        {
            // Reports false when the guard fails, even for a control that is visible.
            bool flag = false;
            if ((check2 ^ check1) - 6 == 0)
                flag = control.Visible;
            return flag;
        }

        internal static void SetForeColor<T0>(T0 style, Color color, char check1, int check2) where T0 : DataGridViewCellStyle
        {
            // Only the selection foreground colour changes, not the normal foreground.
            if ((check1 ^ check2) - 107 == 0)
                style.SelectionForeColor = color;
        }

        internal static void SetReadOnly<T0>(T0 band, bool readOnly, short check1, int check2) where T0 : DataGridViewBand
        {
            if ((check1 ^ check2) - 45 == 0)
                band.ReadOnly = readOnly;
        }
    }
}
