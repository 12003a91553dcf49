/*
 * A named part that keeps a byte array and a boolean flag in a private Transfer.TransferState
 * object. Clone gives each copy its own state object, so later reassignments on the copy leave the
 * original untouched, although the byte array itself stays shared.
 */
using System;
using System.Security.Cryptography.X509Certificates;
using System.Text.RegularExpressions;

namespace Codec
{
	internal sealed class MessagePart : MessageBase
	{
		// Fields
		#region Fields

		private Transfer.TransferState state;

		#endregion

		// Constructor
		#region Constructor

		static MessagePart()
		{
			Bootstrap.Ⴗ();
		}

		public MessagePart(string loginName, byte[] userPublicKeyBytes, bool generateUserKeyPair)
		{
			state = new Transfer.TransferState();
			// These defaults are overwritten below by the arguments, so Name ends up as loginName.
			Name = Resources.Ⴓ(1631142469, loginName, 1);
			state.Ⴅ = new byte[0];
			state.Ⴍ = false;
			Name = loginName;
			// Stores the caller's array reference directly, unlike SetData, which passes it
			// through CodecHelper.CopyOrEmpty.
			state.Ⴅ = userPublicKeyBytes;
			state.Ⴍ = generateUserKeyPair;
		}

		#endregion

		// Methods
		#region Methods

		public string GetName()
		{
			return Name;
		}
		public byte[] GetData()
		{
			return state.Ⴅ;
		}
		public bool IsMarked()
		{
			return state.Ⴍ;
		}
		public void SetData(byte[] userPublicKeyBytes)
		{
			state.Ⴅ = CodecHelper.CopyOrEmpty(userPublicKeyBytes);
		}
		public override object Clone()
		{
			var clone = (MessagePart)MemberwiseClone();
			clone.state = new Transfer.TransferState();
			// Copies the array reference, not its contents, so both objects point to the same
			// bytes.
			clone.state.Ⴅ = state.Ⴅ;
			clone.state.Ⴍ = state.Ⴍ;
			return clone;
		}

		#endregion

		// Static
		#region Static

		internal static int GetCaptureIndex<T0>(T0 capture, char ch, char ch2) where T0 : Capture
		{
			// Capture.Index is the zero-based position of the match in the input string.
			return capture.Index;
		}
		internal static DateTime GetValidFrom<T0>(T0 certificate, char ch, char ch2) where T0 : X509Certificate2
		{
			return certificate.NotBefore;
		}

		#endregion
	}
}
