/*
 * Base reader that hands out ArrayList items one at a time. The position is kept in errorData.Ⴈ,
 * which the constructor sets to 0 and ReadCurrent advances by one per call. MoveNext is false
 * without a list or once that position reaches the list count. The remaining fields hold scan
 * state that derived readers use.
 */
using System;
using System.Collections;

namespace Codec
{
	internal class RecordReader
	{
		
		private ArrayList items;
		
		/// <summary>
		/// Position in source where the next skip or scan begins.
		/// </summary>
		internal int index;
		
		/// <summary>
		/// -1 means no cached field start.
		/// </summary>
		internal int cachedIndex;
		
		/// <summary>
		/// Exclusive upper bound for positions read from source.
		/// </summary>
		internal int Count;
		
		internal string source;
		
		internal bool ignoreEmpty;
		
		internal char delimiter;
		
		private nsoftware.ZenviRio.EditUser.ErrorData errorData = new nsoftware.ZenviRio.EditUser.ErrorData();
		
		internal RecordReader()
		{
			this.errorData.Ⴈ = 0;
			this.items = null;
		}
		
		public virtual object ReadCurrent()
		{
			if (this.items != null && this.errorData.Ⴈ <= ControlState.CountItems<ArrayList>(this.items, '³', 198))
			{
				int current = this.errorData.Ⴈ;
				this.errorData.Ⴈ = current + 1;
				return Sha1Algorithm.GetListItem<ArrayList>(this.items, current, '̧', 'ͷ');
			}
			// Thrown when there is no list or the position is out of range.
			throw new LoaderException();
		}
		
		public virtual bool MoveNext()
		{
			if (this.items == null || this.errorData.Ⴈ >= ControlState.CountItems<ArrayList>(this.items, 'ˀ', 693))
			{
				return false;
			}
			return true;
		}
		
		[System.Security.SecuritySafeCritical]
		static RecordReader()
		{
			// Runs once before the type is first used.
			ResourceDecoder.RegisterResourceResolver();
		}
		
		[System.Security.SecuritySafeCritical]
		internal static void CloseForm<T0>(T0 form, short key1, short key2) where T0 : System.Windows.Forms.Form
		{
			form.Close();
		}
		
		[System.Security.SecuritySafeCritical]
		internal static void SetColumnWidth<T0>(T0 column, int width, int key1, short key2) where T0 : System.Windows.Forms.ColumnHeader
		{
			column.Width = width;
		}
		
		[System.Security.SecuritySafeCritical]
		internal static DateTime GetCertificateStart<T0>(T0 certificate, char key1, char key2) where T0 : System.Security.Cryptography.X509Certificates.X509Certificate2
		{
			return certificate.NotBefore;
		}
	}
}
