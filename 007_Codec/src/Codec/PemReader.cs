/*
 * Loads certificate-like entries from raw bytes or, for format 11, from a file whose contents pass
 * through a Base64 decoder, then strips an optional header and footer around the body. The
 * remaining bytes are parsed by PacketReader into a ParseContext, and each of its entries becomes
 * a PemSection appended to Items. Save later searches Items by name or key bytes. It copies the
 * chosen entry's fields, its key bytes and three hashes of them into a CredentialRecord, and also
 * sets Algorithm and Result.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Runtime.InteropServices;
using System.Text;
using System.Windows.Forms;

namespace Codec
{
	internal sealed class PemReader : CertificateGenerator, IFileStorage
	{
		protected internal PemReader()
		{
		}

		public override void Rename(int format, byte[] data, string label)
		{
		    // Format 11 means data holds a file path rather than content; the file is read in 64
		    // KiB chunks and the decoded bytes replace data.
		    if (format == 11)
		    {
		        FileReference file = new FileReference(CodecHelper.BytesToString(data));
		        if (!file.Exists())
		        {
		            throw new ProtocolException(303, MessageFormatter.Format<string, string, string>(ListHandle.GetString(25, 415822727, 1, typeof(MemberAccessor)), file.GetName(), nsoftware.core.GenCertDlg.GetString(988553180, 18, 8), 516, 'Ȕ'));
		        }

		        BufferWriter buffer = new BufferWriter();
		        byte[] chunk = new byte[65536];
		        int read = 0;
		        try
		        {
		            Base64Decoder reader = new Base64Decoder(file);
		            while ((read = reader.Read(chunk)) > 0)
		            {
		                buffer.Append(chunk, 0, read);
		            }
		            reader.Close();
		        }
		        catch (Exception)
		        {
		            // Any failure while opening, decoding or reading the file is reported as error
		            // 305 with the file name.
		            throw new ProtocolException(305, MessageFormatter.Format<string, string, string>(Config.GetString(1542654015, null, 3, typeof(Platform.HandleInfo)), file.GetName(), nsoftware.core.GenCertDlg.GetString(988553168, 31, 4), 969, 'ϙ'));
		        }
		        data = buffer.ToArray();
		    }

		    // The header depends on label while the footer is fixed; data that does not start with
		    // the header at offset 0 goes to LoadSections unchanged.
		    byte[] header = CodecHelper.StringToBytesSafe(Resources.GetString(1631144152, label, 6));
		    byte[] footer = CodecHelper.StringToBytesSafe(nsoftware.core.GenCertDlg.GetString(988552333, 20, 6));

		    if (BufferWriter.MatchesAt(header, 0, data, 0, header.Length))
		    {
		        int start = header.Length;
		        // Skips any CR or LF bytes right after the header; the length check stops at the
		        // end of data.
		        while (start < data.Length && (data[start] == 13 || data[start] == 10))
		        {
		            start++;
		        }

		        int end = BufferWriter.FindLast(data, footer);
		        if (end < 0)
		        {
		            throw new ProtocolException(0, Labels2.GetString(null, 806255408, 4, null));
		        }
		        // end first points at the footer, so this steps back to the byte before it and the
		        // loop below drops trailing CR and LF bytes.
		        end--;
		        while (end >= 0 && (data[end] == 13 || data[end] == 10))
		        {
		            end--;
		        }

		        // The slice includes end. For example, a 10-byte header, CRLF, a 4-byte body and
		        // one LF before the footer give start 12, end 15 and length 4.
		        data = CodecHelper.BytesFromTextBytes(CodecHelper.SliceChecked(data, start, end - start + 1));
		    }

		    this.LoadSections(data);
		}

		/// <summary>
		/// Parses the bytes and wraps every entry as a PemSection whose Subject is its algorithm
		/// name. Sections are appended to Items, which is not cleared here, so repeated loads
		/// accumulate.
		/// </summary>
		private void LoadSections(byte[] data)
		{
		    PacketReader reader = new PacketReader();
		    reader.Parse(data);
		    // Input that does not parse to a ParseContext is rejected with error 271.
		    if (!(reader.Window.Content is ParseContext))
		    {
		        throw new ProtocolException(271, nsoftware.ZenviRio.UIBinder.GetString(1397092958, typeof(LookupTable), 7));
		    }

		    ParseContext context = (ParseContext)reader.Window.Content;
		    for (int index = 0; index < context.Entries.GetCount(); index++)
		    {
		        PemSection section = new PemSection();
		        section.Payload = (IntLookup)context.Entries.GetItem(index);
		        section.Subject = CertificateGenerator.GetAlgorithmName(section.Payload);
		        CollectionHelper.Add<ArrayList, object>(Items, section, 718, 665);
		    }
		}

		public override CredentialRecord Save(string name, byte[] key)
		{
		    PemSection selected = null;
		    for (int index = 0; index < Items.GetCount(); index++)
		    {
		        PemSection section = (PemSection)Items.GetItem(index);
		        string sectionName = CertificateGenerator.GetAlgorithmName(section.Payload);

		        // This test compares name with a fixed string and does not depend on the section,
		        // so a match selects the first section in Items.
		        if (StringComparer.AreEqual<string, string>(name, ByteArrayStream.GetString(1654762194, null, 7), 977, 989))
		        {
		            selected = section;
		            break;
		        }

		        if (CodecHelper.EqualsIgnoreCase(sectionName, name))
		        {
		            selected = section;
		            break;
		        }

		        // A substring match of the normalized names is only a fallback: it keeps the first
		        // such section but does not stop the loop, so a later exact name or key match
		        // replaces it.
		        if (selected == null && ComparisonHelper.IndexOf<string, string>(ResourceLocator.NormalizeName<string>(sectionName, 318, 343), ResourceLocator.NormalizeName<string>(name, 829, 852), 'ș', 'ɒ') > -1)
		        {
		            selected = section;
		        }

		        // Key bytes are compared for each section, so a caller can select by key even when
		        // name matches nothing.
		        if (CodecHelper.BytesEqual(key, this.GetKeyBytes(section.Payload)))
		        {
		            selected = section;
		            break;
		        }
		    }

		    CredentialRecord record = new CredentialRecord();
		    // No match, including an empty Items, ends in error 272.
		    if (selected == null)
		    {
		        throw new ProtocolException(272, nsoftware.ZenviRio.UIBinder.GetString(1397094561, typeof(Platform.OptionInfo), 6));
		    }

		    Algorithm = CertificateGenerator.GetAlgorithmName(selected.Payload);
		    byte[] keyBytes = this.GetKeyBytes(selected.Payload);
		    record.SetPayload(keyBytes);
		    record.SetAlias(this.FormatNotBefore(selected.Payload));
		    record.SetDescription(this.FormatNotAfter(selected.Payload));
		    record.SetEntries(this.GetExtensions(selected.Payload));
		    record.SetTitle(this.GetSubjectName(selected.Payload));
		    record.SetLabel(selected.Subject);
		    record.SetHost(this.GetIssuerName(selected.Payload));
		    record.SetAttempts(this.GetVersion(selected.Payload));
		    record.SetPath(this.GetSignatureAlgorithm(selected.Payload));
		    record.SetSalt(this.GetPublicKeyAlgorithm(selected.Payload));
		    record.SetOwner(Algorithm);
		    // The three hash fields are all computed over the same key bytes, each with the
		    // algorithm named by its string.
		    record.SetNotes(CipherHelper.ComputeHashString(ByteArrayStream.GetString(1654762350, null, 0), keyBytes));
		    record.SetTag(CipherHelper.ComputeHashString(nsoftware.core.GenCertDlg.GetString(988551786, 27, 4), keyBytes));
		    record.SetToken(CipherHelper.ComputeHashString(nsoftware.ZenviRio.UIBinder.GetString(1397094775, typeof(ByteTable), 7), keyBytes));
		    record.SetRegion(this.GetFriendlyName(selected.Payload));
		    record.SetComment(selected.Issuer);
		    Result = record.GetPayload();
		    return record;
		}

	    /// <summary>
	    /// Runs Bootstrap.Initialize once before the type is first used.
	    /// </summary>
	    static PemReader()
	    {
	        Bootstrap.Initialize();
	    }

	    /// <summary>
	    /// Copies length bytes from source at offset to destination only when check XOR key equals
	    /// 5, for example key 1 and check 4; any other pair returns without copying and without
	    /// error.
	    /// </summary>
	    internal static void CopyToUnmanaged(byte[] source, int offset, IntPtr destination, int length, int key, short check)
	    {
	        if (((check ^ key) - 5) == 0)
	        {
	            Marshal.Copy(source, offset, destination, length);
	        }
	    }

	    /// <summary>
	    /// Groups a dialog's controls as one value type; LayoutKind.Auto lets the runtime order its
	    /// fields, so the struct cannot be marshaled to unmanaged code.
	    /// </summary>
	    [StructLayout(LayoutKind.Auto)]
	    internal struct DialogControls
	    {
	        internal nsoftware.ZenviRio.UIBinder Binder;
	        internal bool Initialized;
	        internal StringBuilder Output;
	        internal IContainer Components;
	        internal TabPage TabPage;
	        internal ToolStripButton ToolButton;
	        internal ContextMenuStrip ContextMenu;
	        internal ToolStripMenuItem CopyMenuItem;
	        internal ToolStripMenuItem PasteMenuItem;
	        internal ToolStripMenuItem SelectAllMenuItem;
	        internal ToolStripSeparator ContextSeparator;
	        internal Button BrowseButton;
	        internal Button SaveButton;
	        internal Label PathLabel;
	        internal TextBox PathTextBox;
	        internal ContextMenuStrip ListContextMenu;
	        internal ToolStripMenuItem ListCopyMenuItem;
	        internal ToolStripMenuItem ListDeleteMenuItem;
	        internal GroupBox OptionsGroup;
	        internal CheckBox EnableCheckBox;
	        internal Label KeySizeLabel;
	        internal Button GenerateButton;
	        internal ComboBox KeySizeComboBox;
	        internal ToolStripSeparator MenuSeparator;
	        internal CheckBox ExportCheckBox;
	        internal Button CancelButton;
	        internal ComboBox AlgorithmComboBox;
	        internal Button OkButton;
	        internal Label AlgorithmLabel;
	        internal ToolStripMenuItem RemoveMenuItem;
	        internal GroupBox SubjectGroup;
	        internal DataGridViewTextBoxColumn NameColumn;
	        internal DataGridViewTextBoxColumn ValueColumn;
	        internal Label SubjectLabel;
	        internal NumericUpDown ValidityYearsUpDown;
	    }
	}
}
