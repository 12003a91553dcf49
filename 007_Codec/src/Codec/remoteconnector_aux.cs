/*
 * Loads a bundle of entries from a byte array or, when kind is 11, from the file whose path the
 * bytes spell, strips a fixed header and footer, decodes the body and appends each parsed part to
 * Entries as a FileRecord. Store then searches those Entries by name or payload and copies the
 * chosen entry's fields, plus three hashes of its payload, into a new SecureSettings. Patch must
 * fill Entries before Store can find anything.
 */
using System;
using System.Collections;
using System.IO;
using System.Security;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;

namespace Codec
{
	internal sealed class MimeMessageParser : SecureChannel, IPackageStore
	{
		protected internal MimeMessageParser()
		{
		}

		[SecuritySafeCritical]
		static MimeMessageParser()
		{
			ResourceDecoder.RegisterResourceResolver();
		}

		public override void Patch(int kind, byte[] data, string name)
		{
			// When kind is 11 the file is read whole in 64 KB chunks and replaces data, so both
			// input forms pass the same header checks below.
			if (kind == 11)
			{
				FileHandle file = new FileHandle(ByteEncoder.ToText(data));
				if (!file.IsPresent())
				{
					throw new WrappedException(303, CertManagerBridge.BuildConcatenatedString(HostResolver.DecodeString(typeof(nsoftware.core.AboutBox), 1792543354, 3, null), file.GetFullName(), ChunkWriter.Decode(13L, 85629890, 0, 5), 625, 579));
				}
				ByteStream content = new ByteStream();
				byte[] buffer = new byte[65536];
				int read = 0;
				try
				{
					FileReaderStream reader = new FileReaderStream(file);
					while ((read = reader.Read(buffer)) > 0)
					{
						content.WriteSegment(buffer, 0, read);
					}
					reader.Close();
				}
				catch (Exception)
				{
					// Any read failure becomes error 305 naming the file; the caught exception
					// itself is dropped.
					throw new WrappedException(305, CertManagerBridge.BuildConcatenatedString(ChunkWriter.Decode(11L, 85628762, 7, 22), file.GetFullName(), ChunkWriter.Decode(5L, 85629893, 7, 0), 860, 878));
				}
				data = content.ToArray();
			}
			byte[] header = ByteEncoder.ToBytes(HostResolver.DecodeString(typeof(ResourceAnchor), 1792543117, 0, null));
			byte[] footer = ByteEncoder.ToBytes(PacketSerializer.LookupString('4', 2, 60405680, 27));
			// The header must match at offset 0, otherwise error 0 is thrown.
			if (!ByteStream.MatchesAt(header, 0, data, 0, header.Length))
			{
				throw new WrappedException(0, StringHelper.Decode(695703320, 4, 'Ì', 5));
			}
			int start = header.Length;
			while (start < data.Length && (data[start] == 13 || data[start] == 10))
			{
				start++;
			}
			// The last footer occurrence is used, so footer text earlier in the body stays part of
			// the body.
			int end = ByteStream.FindLast(data, footer);
			if (end < 0)
			{
				throw new WrappedException(0, StringHelper.Decode(695703320, 4, 'Ì', 5));
			}
			// Steps back from the footer's first byte onto the last body byte before CR/LF
			// trimming.
			end--;
			while (end >= 0 && (data[end] == 13 || data[end] == 10))
			{
				end--;
			}
			// Example: header + "\r\nABC\r\n" + footer gives start = header.Length + 2 and end on
			// 'C', so a 3-byte slice is decoded.
			data = ByteEncoder.Decode(ByteEncoder.SubArray(data, start, end - start + 1));
			this.LoadEntries(data);
		}

		private void LoadEntries(byte[] data)
		{
			ChunkWriter3 parser = new ChunkWriter3();
			parser.Parse(data);
			// A parse result that is not a Formatter is rejected with error 271.
			if (!(parser.Scanner.Result is Formatter))
			{
				throw new WrappedException(271, ArrayHelper.Decode(1387978226, 12, 3));
			}
			Formatter formatter = (Formatter)parser.Scanner.Result;
			for (int i = 0; i < formatter.Parts.GetCount(); i++)
			{
				FileRecord record = new FileRecord();
				record.Body = (ContentBody)formatter.Parts.GetItem(i);
				// The key is cached in EncodedText and later copied into the settings.
				record.EncodedText = GetKey(record.Body);
				FileWriterStream.AddToList<ArrayList, object>(Entries, record, 187, '\u0092');
			}
		}

		public override SecureSettings Store(string name, byte[] data)
		{
			FileRecord found = null;
			for (int i = 0; i < Entries.Count; i++)
			{
				FileRecord record = (FileRecord)Entries[i];
				string key = GetKey(record.Body);
				// This test does not depend on the record, so when it matches the first entry is
				// taken and the search stops.
				if (ControlUtilities.TextMatches(name, StringHelper.Decode(695703707, 10, 'ô', 7), 442, 'ǰ'))
				{
					found = record;
					break;
				}
				// Exact key and payload matches override earlier choices, so the last such record
				// wins.
				if (ByteEncoder.TextEquals(key, name))
				{
					found = record;
				}
				else if (found == null && MessageBase.CompareText(EventStreamWriter.NormalizeText(key, 'ƕ', 418), EventStreamWriter.NormalizeText(name, 'ϲ', 965), 'ϒ', 1006) > -1)
				{
					found = record;
				}
				if (ByteEncoder.BytesEqual(data, this.GetBytes(record.Body)))
				{
					found = record;
				}
			}
			SecureSettings settings = new SecureSettings();
			if (found == null)
			{
				// No matching entry gives error 272 built from the requested name.
				throw new WrappedException(272, ResourceLoader.DecryptString(5, name, 22, 813306801));
			}
			Label = GetKey(found.Body);
			byte[] content = this.GetBytes(found.Body);
			settings.SetPayload(content);
			settings.SetServerAddress(this.GetDate(found.Body));
			settings.SetDisplayName(this.GetPart(found.Body));
			settings.SetSettingsBlock(this.ToList(found.Body));
			settings.SetServerName(this.GetValue(found.Body));
			settings.SetPrimaryText(found.EncodedText);
			settings.SetCustomText(this.GetText(found.Body));
			settings.SetRevision(this.GetCount(found.Body));
			settings.SetSecondaryText(this.GetName(found.Body));
			settings.SetAccountName(this.GetLabel(found.Body));
			settings.SetToken(Label);
			// Three hash strings of the same payload are stored, each computed with a differently
			// named algorithm.
			settings.SetHint(StringDecoder.ComputeHashString(ResourceLookup.Decode(1476011413, null, 0), content));
			settings.SetTertiaryText(StringDecoder.ComputeHashString(PacketSerializer.LookupString('\u0007', 1, 60406973, 2), content));
			settings.SetExtraText(StringDecoder.ComputeHashString(ArrayHelper.Decode(1387975776, 30, 0), content));
			settings.SetTrailerText(this.GetOwner(found.Body));
			settings.SetFooterText(found.FileName);
			// Output mirrors the payload just stored in the settings.
			Output = settings.GetPayload();
			return settings;
		}

		[SecuritySafeCritical]
		internal static char UpperCaseChar(char value, char first, char second)
		{
			// Returns the upper-case value only when the two arguments XOR to 86; otherwise
			// returns a fixed character.
			if ((second ^ first) - 86 == 0)
			{
				return char.ToUpper(value);
			}
			return 'á';
		}

		[SecuritySafeCritical]
		internal static AsymmetricAlgorithm GetPrivateKey<TCertificate>(TCertificate certificate, int first, short second) where TCertificate : X509Certificate2
		{
			// The private key is read only when the arguments XOR to 101; otherwise null.
			if ((first ^ second) - 101 == 0)
			{
				return certificate.PrivateKey;
			}
			return null;
		}
	}

	internal sealed class FileRecord
	{
		internal string EncodedText = ErrorMessages.Decode('\u0093', 2, 2043365935, 0);

		internal string FileName = ErrorMessages.Decode('¸', 3, 2043365927, 8);

		internal ContentBody Body = null;

		internal bool IsValid = false;

		public FileRecord()
		{
		}

		[SecuritySafeCritical]
		static FileRecord()
		{
			ResourceDecoder.RegisterResourceResolver();
		}

		[SecuritySafeCritical]
		internal static bool FileExists<TInfo>(TInfo info, char first, int second) where TInfo : FileSystemInfo
		{
			// Checks existence only when the arguments XOR to 86; otherwise reports true without
			// touching the file system.
			if ((first ^ second) - 86 == 0)
			{
				return info.Exists;
			}
			return true;
		}
	}
}
