/*
 * Defines an exception type with a message and optional inner exception, plus static helpers that
 * read a symmetric algorithm's feedback size, show a string in a message box, set two grid flags
 * together and return a packet's address.
 */
using System;
using System.Net;
using System.Net.Sockets;
using System.Security.Cryptography;
using System.Windows.Forms;

namespace Ciphers
{
	internal sealed class InteropException2 : Exception
	{
		public InteropException2(string message)
			: this(null, message)
		{
		}

		public InteropException2(Exception innerException, string message)
			: base(message, innerException)
		{
		}

		/// <summary>
		/// Runs once, before the first instance or static member use, so registration precedes
		/// every helper call.
		/// </summary>
		static InteropException2()
		{
			Session.RegisterResourceResolver();
		}

		internal static int GetFeedbackSize<T0>(T0 p0, char p1, short p2) where T0 : SymmetricAlgorithm
		{
			return p0.FeedbackSize;
		}

		internal static DialogResult ShowError<T0>(T0 p0, short p1, short p2) where T0 : class
		{
			return MessageBox.Show((string)(object)p0);
		}

		internal static void ConfigureGrid<T0>(T0 p0, bool p1, char p2, short p3) where T0 : DataGridView
		{
			p0.AllowUserToResizeRows = p1;
			p0.RowHeadersVisible = p1;
		}

		internal static IPAddress GetPacketAddress(ref IPPacketInformation p0, char p1, int p2)
		{
			return p0.Address;
		}
	}
}
