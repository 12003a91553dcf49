/*
 * Shows an OK message box, then starts a process, retrying through Process.Start with a name and
 * an argument string if that first launch throws Win32Exception.
 */
using System.Diagnostics;
using System.Security.Cryptography;
using System.Security.Principal;
using System.Windows.Forms;

namespace nsoftware.core {
	public class AboutBox {
		public static void Show() {
			Hashing.MiscHelpers.ShowMessage<string, string>(Hashing.ExceptionText.Ⴍ(typeof(Hashing.ႥႤႣ), 15L, 2089790435, 7), Hashing.AlgorithmInitializer.Ⴍ(1728600387, typeof(Hashing.ႳႣႣ), null, 2), MessageBoxButtons.OK, 'ľ', 280);
			try {
				Hashing.ExecStage.StartProcess<string>(Hashing.NativeHandle.DecodeString(1883256762, null, 5), 683, 'ʙ');
			}
			catch (System.ComponentModel.Win32Exception) {
				// Runs only when the first launch fails with Win32Exception; any other exception
				// type still propagates out of Show.
				Process.Start(Hashing.BlobReaderBase.Ⴈ(1284320486, 5, null), Hashing.NativeHandle.DecodeString(1883256763, null, 4));
			}
		}
		static AboutBox() {
			Hashing.ControlPropertySetters.HookResourceResolve();
		}
		internal static ProcessModule GetMainModule<TProcess>(TProcess process, short key, char salt) where TProcess : Process {
			// Returns null unless key XOR salt is 25, e.g. key 24 with salt 1; ExportRsaParameters
			// gates on 44 the same way and returns a default structure otherwise.
			if (((key ^ salt) - 25) != 0)
				return null;
			return process.MainModule;
		}
		internal static RSAParameters ExportRsaParameters<TRsa>(TRsa rsa, bool includePrivateParameters, int key, int salt) where TRsa : RSA {
			if (((key ^ salt) - 44) != 0)
				return default(RSAParameters);
			return rsa.ExportParameters(includePrivateParameters);
		}
	}
}
