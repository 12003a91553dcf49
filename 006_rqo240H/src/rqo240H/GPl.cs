namespace rqo240H {

	
	
	// **********************************
	// * Holds a start and an end char
	// * index.
	// **********************************
	sealed class GPl {
		/// <summary>
		/// q holds the start index and i holds the end index, in that order, as passed to the
		/// constructor.
		/// </summary>
		public int q;
		public int i;
		public GPl(int start, int end) {
			this.q = start;
			this.i = end;
		}
	}
}
