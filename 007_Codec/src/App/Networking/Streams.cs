using System;
using System.IO;
using Org.BouncyCastle.Crypto;
using Org.BouncyCastle.Crypto.Digests;
using Org.BouncyCastle.Crypto.Generators;
using Org.BouncyCastle.Crypto.Parameters;

namespace App.Networking
{
	/// <summary>A StreamWrapper reading from bytes in memory.</summary>
	internal sealed class ByteContent : StreamWrapper
	{
		internal ByteContent(byte[] data) : base(new MemoryStream(data, false)) { }
		internal ByteContent(byte[] data, int offset, int count) : base(new MemoryStream(data, offset, count, false)) { }
	}

	/// <summary>A StreamWrapper reading a file.</summary>
	internal sealed class ByteArraySource : StreamWrapper
	{
		internal ByteArraySource(string path) : base(new FileStream(path, FileMode.Open, FileAccess.Read, FileShare.Read)) { }
	}

	/// <summary>A file stream that creates (or truncates) the file and writes it.</summary>
	internal sealed class FileReadStream : FileStream
	{
		internal FileReadStream(string path) : base(path, FileMode.Create, FileAccess.Write, FileShare.Read) { }
	}

	/// <summary>A buffered stream over another one (BufferedReadStream for writing, Envelope for reading).</summary>
	internal abstract class BufferedOverStream : Stream
	{
		private readonly BufferedStream inner;

		protected BufferedOverStream(Stream stream) { inner = new BufferedStream(stream); }

		public override bool CanRead { get { return inner.CanRead; } }
		public override bool CanSeek { get { return inner.CanSeek; } }
		public override bool CanWrite { get { return inner.CanWrite; } }
		public override long Length { get { return inner.Length; } }
		public override long Position { get { return inner.Position; } set { inner.Position = value; } }
		public override void Flush() { inner.Flush(); }
		public override int Read(byte[] buffer, int offset, int count) { return inner.Read(buffer, offset, count); }
		public override long Seek(long offset, SeekOrigin origin) { return inner.Seek(offset, origin); }
		public override void SetLength(long value) { inner.SetLength(value); }
		public override void Write(byte[] buffer, int offset, int count) { inner.Write(buffer, offset, count); }

		protected override void Dispose(bool disposing)
		{
			if (disposing) inner.Dispose();
			base.Dispose(disposing);
		}
	}

	/// <summary>Buffered writing to a stream (a file being written).</summary>
	internal sealed class BufferedReadStream : BufferedOverStream
	{
		internal BufferedReadStream(Stream stream) : base(stream) { }
	}

	/// <summary>Buffered reading from a stream (a file being read).</summary>
	internal sealed partial class Envelope : BufferedOverStream
	{
		internal Envelope(Stream stream) : base(stream) { }
	}

	/// <summary>Collects bytes: c one byte, w an array, F the first count bytes of an array; m the bytes so far, j clears.</summary>
	internal sealed class BlobTable
	{
		private readonly MemoryStream bytes = new MemoryStream();

		internal void c(byte value) { bytes.WriteByte(value); }
		internal void w(byte[] data) { bytes.Write(data, 0, data.Length); }
		internal void F(byte[] data, int count) { bytes.Write(data, 0, count); }
		internal void j() { bytes.SetLength(0); }
		internal byte[] m() { return bytes.ToArray(); }
	}

	/// <summary>PBKDF2 (PKCS #5 v2) over the named hash: the key of KeySize bits from the password, salt and iteration count.</summary>
	internal sealed class KeyParameterBuilder
	{
		private string hashName = "SHA1";
		private int keySize;
		private byte[] password;
		private byte[] salt;
		private int iterations;

		internal void SetHashAlgorithm(string name) { hashName = name; }
		internal void SetKeySize(int bits) { keySize = bits; }
		internal void SetPassword(byte[] value) { password = value; }
		internal void SetSalt(byte[] value) { salt = value; }
		internal void SetIterationCount(int count) { iterations = count; }

		internal object DeriveKey()
		{
			Pkcs5S2ParametersGenerator generator = new Pkcs5S2ParametersGenerator(NewDigest(hashName));
			generator.Init(password, salt, iterations);
			return ((KeyParameter)generator.GenerateDerivedMacParameters(keySize)).GetKey();
		}

		private static IDigest NewDigest(string name)
		{
			switch (name.ToUpperInvariant().Replace("-", ""))
			{
				case "MD5": return new MD5Digest();
				case "SHA1": return new Sha1Digest();
				case "SHA224": return new Sha224Digest();
				case "SHA256": return new Sha256Digest();
				case "SHA384": return new Sha384Digest();
				case "SHA512": return new Sha512Digest();
			}
			throw new NotSupportedException("Unsupported hash for PBKDF2: " + name);
		}
	}
}
