/*
 * Forwards written bytes to a target with the final flag false; finishing sends a zero-length
 * final write, wraps its failures in GKa, then closes the target if the constructor asked.
 */
using System;

namespace rqo240H {
	internal sealed class ForwardingOutputStream : uGF {
		private BcG target;
		private bool closeTargetOnFinish = false;
		public ForwardingOutputStream(BcG target, bool closeTargetOnFinish) {
			this.target = target;
			this.closeTargetOnFinish = closeTargetOnFinish;
		}
		public override void ZP(int value) {
			this.YY(new byte[] { (byte)value }, 0, 1);
		}
		public override void YY(byte[] buffer, int offset, int count) {
			this.target.V(buffer, offset, count, false);
		}
		public override void UUB() {
			try {
				try {
					this.target.V(GTD.t, 0, 0, true);
				} catch (Exception ex) {
					throw new GKa(ex);
				}
			} finally {
				// Runs even when the final write threw.
				if (this.closeTargetOnFinish) {
					this.target.iP();
				}
			}
		}
	}
}
