using System;
using System.Collections;
using System.IO;
using System.Net;
using System.Net.NetworkInformation;
using System.Net.Sockets;
using System.Runtime.InteropServices;
using System.Text;

namespace App.Networking
{
	/// <summary>
	/// A growable byte buffer: Append/AppendInt/AppendByte add bytes, GetBuffer is the backing
	/// array (GetLength bytes of it are used), GetRange/RemoveRange cut it, GetEncodedString
	/// decodes it with the charset given to WithEncoding.
	/// </summary>
	internal sealed class ByteBuffer2
	{
		private byte[] data = new byte[64];
		private int length;
		private string charset = "";

		private void Ensure(int extra)
		{
			if (length + extra <= data.Length) return;
			byte[] larger = new byte[Math.Max(data.Length * 2, length + extra)];
			Array.Copy(data, larger, length);
			data = larger;
		}

		internal void Append(byte[] bytes) { Append(bytes, 0, bytes.Length); }
		internal void Append(byte[] bytes, int offset, int count)
		{
			Ensure(count);
			Array.Copy(bytes, offset, data, length, count);
			length += count;
		}
		internal void AppendInt(int value) { Ensure(1); data[length++] = (byte)value; }
		internal void AppendByte(int value) { AppendInt(value); }
		internal void AppendString(string text) { Append(ByteUtil.EncodeLatin1(text)); }
		internal void Assign(byte[] bytes, int offset, int count) { length = 0; Append(bytes, offset, count); }
		internal void AssignOrAppend(byte[] bytes) { Append(bytes); }
		internal void Reset() { length = 0; }
		internal void Clear() { length = 0; }
		internal void WithEncoding(string name) { charset = name; }

		internal byte[] GetBuffer() { return data; }
		internal int GetLength() { return length; }
		internal byte[] ToArray() { return ByteUtil.CopyRange(data, 0, length); }
		internal byte[] GetRange(int offset, int count) { return ByteUtil.CopyRange(data, offset, count); }
		internal string GetString() { return ByteUtil.GetString(data, 0, length); }
		internal string GetEncodedString() { return ByteUtil.DecodeCharset(ToArray(), charset); }

		internal ByteBuffer2 RemoveRange(int offset, int count)
		{
			Array.Copy(data, offset + count, data, offset, length - offset - count);
			length -= count;
			return this;
		}

		internal int IndexOf(byte[] pattern)
		{
			for (int i = 0; i + pattern.Length <= length; i++)
				if (MatchesAt(data, i, pattern, 0, pattern.Length)) return i;
			return -1;
		}

		internal static bool MatchesAt(byte[] data, int offset, byte[] pattern, int patternOffset, int count)
		{
			if (offset < 0 || offset + count > data.Length || patternOffset + count > pattern.Length) return false;
			for (int i = 0; i < count; i++)
				if (data[offset + i] != pattern[patternOffset + i]) return false;
			return true;
		}

		internal static int LastIndexOf(byte[] data, byte[] pattern)
		{
			for (int i = data.Length - pattern.Length; i >= 0; i--)
				if (MatchesAt(data, i, pattern, 0, pattern.Length)) return i;
			return -1;
		}

		internal static bool ContentEquals(byte[] a, byte[] b) { return ByteUtil.AreEqual(a, b); }
	}

	/// <summary>A file path: Exists exists, GetLength length, LastWriteTicks last-write time, Delete delete, Create create.</summary>
	internal sealed class FileTarget
	{
		private readonly string path;

		internal FileTarget(string path) { this.path = path; }

		internal string GetPath() { return path; }
		internal bool Exists() { return File.Exists(path); }
		internal bool FileExists() { return Exists(); }
		internal long GetLength() { return new FileInfo(path).Length; }
		internal long LastWriteTicks() { return File.GetLastWriteTimeUtc(path).Ticks; }
		internal void Delete() { File.Delete(path); }
		internal void Create() { File.Create(path).Close(); }
	}

	/// <summary>Opens a file stream.</summary>
	internal static class FileOpener
	{
		internal static Stream Open(string path, FileMode mode, FileAccess access, FileShare share) { return File.Open(path, mode, access, share); }
	}

	/// <summary>UTF-8 text: Encode encodes, Decode decodes, CharsetName and EncodingName name the charset.</summary>
	internal static class TextConverter
	{
		internal static string CharsetName() { return "UTF-8"; }
		internal static string EncodingName() { return "UTF-8"; }
		internal static byte[] Encode(string text) { return Encoding.UTF8.GetBytes(text); }
		internal static string Decode(byte[] data) { return Encoding.UTF8.GetString(data); }
	}

	/// <summary>A CryptoAPI call that failed: the Win32 error code and what was being done.</summary>
	internal sealed class LabeledValue : Exception
	{
		internal readonly int Code;

		internal LabeledValue(int code, string message) : base(message + " (Error " + code + ")") { Code = code; }
	}

	/// <summary>The machine's own IP addresses.</summary>
	internal static class AddressHelper
	{
		internal static ArrayList GetLocalAddresses(bool includeIPv6)
		{
			ArrayList addresses = new ArrayList();
			foreach (NetworkInterface nic in NetworkInterface.GetAllNetworkInterfaces())
				foreach (UnicastIPAddressInformation address in nic.GetIPProperties().UnicastAddresses)
					if (includeIPv6 || address.Address.AddressFamily == AddressFamily.InterNetwork)
						addresses.Add(address.Address);
			return addresses;
		}
	}

	/// <summary>The datagram owner's callbacks: d data received, a error, h ready to send.</summary>
	internal interface MessageSink
	{
		void d(byte[] data, string host, int port);
		void a(int code, string description);
		void h();
	}

	/// <summary>A node of a parsed JSON path (the certificate's and RSA key's unused slots hold them).</summary>
	internal sealed class JsonPathNode
	{
	}

	/// <summary>Base of a framing protocol a data decoder may hold.</summary>
	internal abstract class IFrameProtocol
	{
	}

	/// <summary>Data of StringPool's unused PoolBucket.</summary>
	internal sealed class YL
	{
	}
}
