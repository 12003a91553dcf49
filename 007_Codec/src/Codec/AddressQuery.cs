/*
 * Builds a list of IP addresses for one address family by making a socket control call, copying
 * its 2048-byte result into a native buffer and walking the entries it lists. QueryAddresses reads
 * an entry count from the start of the buffer. For each entry it follows a pointer and turns the
 * bytes there into an IPAddress. PointerToNative returns a pointer only when its two check
 * arguments agree.
 */
using System;
using System.Collections;
using System.Net;
using System.Net.Sockets;
using System.Runtime.InteropServices;

namespace Codec
{
    internal unsafe sealed class AddressQuery
    {
        internal static ArrayList QueryAddresses(bool ipv6)
        {
            // The native buffer is allocated before the try block, so the finally block frees it
            // even if creating the socket or making the control call throws.
            IntPtr nativeBuffer = Calculator.Ⴈ(2048, '\u0097', '\u0098');
            ArrayList addresses = new ArrayList();
            Socket socket = null;
            try
            {
                if (!ipv6)
                {
                    socket = new
                        Socket(AddressFamily.InterNetwork, SocketType.Stream,
                        ProtocolType.IP);
                }
                else
                {
                    socket = new
                        Socket(AddressFamily.InterNetworkV6, SocketType.Stream,
                        ProtocolType.IP);
                }

                byte[] buffer = new byte[2048];
                PacketWriter.Ⴗ<Socket>(socket, 0x48000016, new byte[0], buffer, 198, '\u00D0');
                BufferCopier.Ⴍ(buffer, 0, nativeBuffer, buffer.Length, 615, 624);

                // A count of zero or less skips the loop, and an empty list is returned.
                int count = SettingEntry.ReadIntAt(nativeBuffer, 0, '\u001B', 'o');
                int index = 0;
                int offset = ControlHelper.Ⴍ(750, 645);

                while (index < count)
                {
                    IntPtr sockaddr = ChunkCodecPair.ReadPointer(
                        new IntPtr(nsoftware.ZenviRio.User.Ⴓ(ref nativeBuffer, 906, 1005) + offset), '!', '=');
                    IPAddress address;

                    if (!ipv6)
                    {
                        // Offsets 4 to 7 of the entry are where an IPv4 socket address keeps its
                        // four address bytes.
                        byte[] bytes = new byte[4];
                        int i = 0;
                        while (i < bytes.Length)
                        {
                            bytes[i] = nsoftware.ZenviRio.UIBinder.Ⴅ(sockaddr, 4 + i, 103, '_');
                            i++;
                        }

                        address = new IPAddress(bytes);
                    }
                    else
                    {
                        // In the IPv6 socket address layout, offsets 8 to 23 hold the 16-byte
                        // address and offset 24 holds the scope identifier, which is passed along
                        // with the new address.
                        byte[] bytes = new byte[16];
                        int i = 0;
                        while (i < bytes.Length)
                        {
                            bytes[i] = nsoftware.ZenviRio.UIBinder.Ⴅ(sockaddr, 8 + i, 515, '\u023B');
                            i++;
                        }

                        address = new IPAddress(bytes);
                        AddressBuilder.ႳႳ<IPAddress>(address,
                            SettingEntry.ReadIntAt(sockaddr, 24, '\u033B', '\u034F'), 923, '\u03F6');
                    }

                    addresses.Add(address);
                    index++;
                    // Each listed entry spans two pointer-sized fields, so in a 64-bit process the
                    // third entry is read at the start offset plus 32 bytes.
                    offset += IntPtr.Size * 2;
                }
            }
            finally
            {
                // The socket is still null when its constructor threw, and this check keeps that
                // case from reaching Close before the buffer is freed.
                if (socket != null)
                {
                    socket.Close();
                }

                Marshal.FreeHGlobal(nativeBuffer);
            }

            return addresses;
        }

        /// <summary>
        /// Casts the raw pointer only when check XOR key equals 0x55 and otherwise returns
        /// IntPtr.Zero. For example, key 0x10 with check 'E' (0x45) gives 0x55 and returns the
        /// pointer.
        /// </summary>
        internal static unsafe IntPtr PointerToNative(void* pointer, short key, char check)
        {
            if (((check ^ key) - 0x55) == 0)
            {
                return (IntPtr)pointer;
            }

            return IntPtr.Zero;
        }
    }
}
