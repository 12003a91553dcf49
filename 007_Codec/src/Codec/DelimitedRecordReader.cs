/*
 * Splits a text into fields, where any character of a delimiter set separates fields. The
 * constructor stores the text, its bound and the delimiter set, then records the highest delimiter
 * character so scans can reject larger characters without searching the set. HasNextField skips
 * leading delimiters and caches where the next field starts. ReadField reuses that start, scans to
 * the next delimiter and returns the span between, and MoveNext and ReadCurrent route the base
 * class calls to this pair.
 */
using System;
using System.Runtime.InteropServices;
using System.Windows.Forms;

namespace Codec
{
	internal sealed class DelimitedRecordReader : RecordReader
	{
		
		[StructLayout(LayoutKind.Auto)]
		internal struct EventSubscription
		{
			
			internal nsoftware.core.IDataEvents Events;
		}
		
		private bool delimitersChanged;
		
		private ValueHolder.LabelInfo delimiterInfo = new ValueHolder.LabelInfo();
		
		/// <summary>
		/// Keeps the highest character value seen over the set. A scan treats any source character
		/// above it as a non-delimiter: if the maximum is ';' (59), then 'a' (97) stops a skip at
		/// once. A null set gives '\0'.
		/// </summary>
		private void UpdateMaxDelimiter()
		{
			if (this.delimiterInfo.Label == null)
			{
				this.delimiter = '\0';
				return;
			}
			char max = '\0';
			for (int i = 0; i < ParameterKeyImporter.MeasureText<string>(this.delimiterInfo.Label, 'ώ', 987); i++)
			{
				char c = CharAccess.Ⴐ<string>(this.delimiterInfo.Label, i, 110, 'e');
				if (max < c)
				{
					max = c;
				}
			}
			this.delimiter = max;
		}
		
		/// <summary>
		/// returnDelimiters lands in ignoreEmpty; when it is true, delimiters are not skipped, and
		/// each one is read back as its own one-character field.
		/// </summary>
		internal DelimitedRecordReader(string text, string delimiters, bool returnDelimiters)
		{
			this.index = 0;
			this.cachedIndex = -1;
			this.delimitersChanged = false;
			if (text == null)
			{
				// A null text is replaced with the string StringDecoder.Ⴅ returns before Count is
				// taken from it.
				text = StringDecoder.Ⴅ('±', 7, 2043365931, 4);
			}
			this.source = text;
			base.Count = ParameterKeyImporter.MeasureText<string>(text, 'œ', 326);
			this.delimiterInfo.Label = delimiters;
			this.ignoreEmpty = returnDelimiters;
			this.UpdateMaxDelimiter();
		}
		
		internal DelimitedRecordReader(string text, string delimiters) : this(text, delimiters, false)
		{
		}
		
		/// <summary>
		/// Returns the first non-delimiter position at or after start, or Count. With ignoreEmpty
		/// set, start comes back unchanged.
		/// </summary>
		private int SkipDelimiters(int start)
		{
			if (this.delimiterInfo.Label == null)
			{
				throw new NullReferenceException();
			}
			int position = start;
			while (!this.ignoreEmpty && position < base.Count)
			{
				char c = CharAccess.Ⴐ<string>(this.source, position, 155, '\u0090');
				if (c > this.delimiter || PacketDecoder.Ⴐ<string>(this.delimiterInfo.Label, c, 766, 753) < 0)
				{
					break;
				}
				position++;
			}
			return position;
		}
		
		/// <summary>
		/// Returns the first delimiter position at or after start, or Count. With ignoreEmpty set,
		/// a zero-length span consumes that delimiter, so "a,,b" split on ',' reads "a", ",", ",",
		/// "b" rather than "a", "b".
		/// </summary>
		private int ScanToken(int start)
		{
			int position = start;
			while (position < base.Count)
			{
				char c = CharAccess.Ⴐ<string>(this.source, position, 57, '2');
				if (c <= this.delimiter && PacketDecoder.Ⴐ<string>(this.delimiterInfo.Label, c, 516, 523) >= 0)
				{
					break;
				}
				position++;
			}
			if (this.ignoreEmpty && start == position)
			{
				char c = CharAccess.Ⴐ<string>(this.source, position, 813, '̦');
				if (c <= this.delimiter && PacketDecoder.Ⴐ<string>(this.delimiterInfo.Label, c, 161, 174) >= 0)
				{
					position++;
				}
			}
			return position;
		}
		
		internal bool HasNextField()
		{
			// Caches the start so the next ReadField need not rescan.
			this.cachedIndex = this.SkipDelimiters(this.index);
			return this.cachedIndex < base.Count;
		}
		
		internal string ReadField()
		{
			// The cached start is used only if delimitersChanged is unset, and it is cleared
			// either way, so it serves one read.
			this.index = (this.cachedIndex >= 0 && !this.delimitersChanged) ? this.cachedIndex : this.SkipDelimiters(this.index);
			this.delimitersChanged = false;
			this.cachedIndex = -1;
			if (this.index >= base.Count)
			{
				// Reading past the last field throws.
				throw new Exception();
			}
			int start = this.index;
			this.index = this.ScanToken(this.index);
			// The length passed is index - start, the span ScanToken covered.
			return nsoftware.core.LoadCertificateForm.Ⴓ<string>(this.source, start, this.index - start, 165, 147) as string;
		}
		
		public override bool MoveNext()
		{
			return this.HasNextField();
		}
		
		public override object ReadCurrent()
		{
			return this.ReadField();
		}
		
		[System.Security.SecuritySafeCritical]
		static DelimitedRecordReader()
		{
			ResourceDecoder.RegisterResourceResolver();
		}
		
		[System.Security.SecuritySafeCritical]
		internal static void SetColumnText<T0, T1>(T0 column, T1 text, short key1, char key2) where T0 : System.Windows.Forms.ColumnHeader where T1 : class
		{
			column.Text = (string)(object)text;
		}
		
		[System.Security.SecuritySafeCritical]
		internal static string GetSelectedFileName<T0>(T0 dialog, short key1, char key2) where T0 : System.Windows.Forms.FileDialog
		{
			return dialog.FileName;
		}
	}
}
