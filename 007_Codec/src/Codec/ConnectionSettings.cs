/*
 * Splits a string into tokens separated by any character in a delimiter set, and exposes them
 * through the HasNext/NextItem cursor contract. MoveNext skips delimiters and caches the token
 * start in newPosition. NextToken reuses that cached start, and ScanToken then advances to the
 * next delimiter. When returnDelimiters is true, delimiters are not skipped, and each one is
 * returned as a one-character token.
 */
using System;
using System.Windows.Forms;

namespace Codec
{
	internal sealed class ConnectionSettings : ArrayListCursor
	{
		/// <summary>
		/// Caches the highest delimiter character so that scans can reject larger characters
		/// without searching the delimiter string. For example, delimiters ",;" give ';'.
		/// </summary>
		private void SetMaxDelimiter()
		{
			if (this.delimiters == null)
			{
				this.maxDelimiter = '\0';
				return;
			}
			char max = '\0';
			for (int i = 0; i < this.delimiters.Length; i++)
			{
				char c = this.delimiters[i];
				if (max < c)
				{
					max = c;
				}
			}
			this.maxDelimiter = max;
		}

		internal ConnectionSettings(string text, string delimiters, bool returnDelimiters)
		{
			this.position = 0;
			// A value of -1 means no start position from MoveNext is cached.
			this.newPosition = -1;
			this.delimitersChanged = false;
			if (text == null)
			{
				text = StringPool.Ⴅ(21, 1902181541, 8);
			}
			this.source = text;
			base.length = text.Length;
			this.delimiters = delimiters;
			this.returnDelimiters = returnDelimiters;
			this.SetMaxDelimiter();
		}

		internal ConnectionSettings(string text, string delimiters) : this(text, delimiters, false)
		{
		}

		private int SkipDelimiters(int startPosition)
		{
			if (this.delimiters == null)
			{
				throw new NullReferenceException();
			}
			int i = startPosition;
			while (!this.returnDelimiters && i < base.length)
			{
				char c = this.source[i];
				// A character above maxDelimiter cannot be a delimiter, so the IndexOf search is
				// skipped.
				if (c > this.maxDelimiter || this.delimiters.IndexOf(c) < 0)
				{
					break;
				}
				i++;
			}
			return i;
		}

		private int ScanToken(int startPosition)
		{
			int i = startPosition;
			while (i < base.length)
			{
				char c = this.source[i];
				if (c <= this.maxDelimiter && this.delimiters.IndexOf(c) >= 0)
				{
					break;
				}
				i++;
			}
			// An empty scan means the start position is itself a delimiter, and in
			// returnDelimiters mode it becomes a one-character token.
			if (this.returnDelimiters && startPosition == i)
			{
				char c = this.source[i];
				if (c <= this.maxDelimiter && this.delimiters.IndexOf(c) >= 0)
				{
					i++;
				}
			}
			return i;
		}

		internal bool MoveNext()
		{
			this.newPosition = this.SkipDelimiters(this.position);
			return this.newPosition < base.length;
		}

		internal string NextToken()
		{
			// The position cached by MoveNext is reused only if the delimiters have not changed.
			// Otherwise delimiters are skipped again from the current position.
			this.position = (this.newPosition >= 0 && !this.delimitersChanged) ? this.newPosition : this.SkipDelimiters(this.position);
			this.delimitersChanged = false;
			this.newPosition = -1;
			if (this.position >= base.length)
			{
				// Reached when only delimiters remain, or the text is exhausted.
				throw new Exception();
			}
			int start = this.position;
			this.position = this.ScanToken(this.position);
			return this.source.Substring(start, this.position - start);
		}

		public override bool HasNext()
		{
			return this.MoveNext();
		}

		public override object NextItem()
		{
			return this.NextToken();
		}

		static ConnectionSettings()
		{
			nsoftware.ZenviRio.EditUser.EnsureInitialized();
		}

		internal static void ConfigureListView<T>(T listView, bool allowColumnReorder, int unused1, short unused2) where T : ListView
		{
			listView.AllowColumnReorder = allowColumnReorder;
		}

		internal static void ConfigureWindow<T>(T form, FormWindowState windowState, int unused1, char unused2) where T : Form
		{
			form.WindowState = windowState;
		}

		private string source;

		private int position;

		private int newPosition;

		private bool delimitersChanged;

		private string delimiters;

		private bool returnDelimiters;

		private char maxDelimiter;
	}
}
