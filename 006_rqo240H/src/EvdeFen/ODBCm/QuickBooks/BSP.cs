namespace EvdeFen.ODBCm.QuickBooks {
	/// <summary>
	/// Nearly every member forwards its arguments unchanged to R, so R sees calls in the order they
	/// arrive here.
	/// </summary>
	internal sealed class BSP : BSS, BSK {
		public void Uoq(bool value) {
			this.R.Uoq(value);
		}
		public void Uog(bool value) {
			this.R.Uog(value);
		}
		/// <summary>
		/// Base cleanup runs before R's.
		/// </summary>
		public override void UUB() {
			base.UUB();
			this.R.UUB();
		}
		public void UoX(BSa item) {
			// A nonzero i marks a pending value: it goes through kzj.b, y.A and R.Utf, then R.C
			// runs and i is cleared before R receives item, so the next call finds nothing
			// pending.
			bool nothingPending = this.i == 0L;
			if (!nothingPending) {
				kzj.b(this.i);
				y.A(this.i);
				this.R.Utf(this.i);
				this.R.C();
				this.i = 0L;
			}
			this.R.UoX(item);
		}
		public void YY(byte[] buffer, int offset, int count) {
			this.R.YY(buffer, offset, count);
		}
		public void ZP(int value) {
			this.R.ZP(value);
		}
		public void UoE(int value) {
			this.R.UoE(value);
		}
		public void UoE() {
			this.R.UoE();
		}
		public void Uoq() {
			this.R.Uoq();
		}
		public void UoZ(string text) {
			this.R.UoZ(text);
		}
		public void Utf(long value) {
			this.R.Utf(value);
		}
	}
}
