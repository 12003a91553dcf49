/*
 * Decoder that keeps all base behaviour, plus two static helpers that touch a Process or a
 * ListControl only when the XOR of their key arguments equals a fixed constant; otherwise
 * GetExitCode returns fallback.
 */
using System.Diagnostics;

namespace Codec{
	class ProcessHelper : DecoderBase {

		public ProcessHelper() {
		}

		[System.Security.SecuritySafeCritical]
		static ProcessHelper() {
			ResourceDecoder.RegisterResourceResolver();
		}

		[System.Security.SecuritySafeCritical]
		internal static int GetExitCode<T0>(T0 process, int fallback, short key) where T0 : System.Diagnostics.Process {
			if (((key ^ fallback) - 54) == 0) {
				return process.ExitCode;
			}
			return fallback;
		}

		[System.Security.SecuritySafeCritical]
		internal static void SetFormattingEnabled<T0>(T0 control, bool enabled, int key, short salt) where T0 : System.Windows.Forms.ListControl {
			if (((key ^ salt) - 33) == 0) {
				control.FormattingEnabled = enabled;
			}
		}
	}
}
