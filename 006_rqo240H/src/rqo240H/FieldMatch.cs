namespace rqo240H {

	
	
	// **********************************
	// * Holds a start and an end char
	// * index.
	// **********************************
	sealed class FieldMatch {
		/// <summary>
		/// q holds the start index and i holds the end index, in that order, as passed to the
		/// constructor.
		/// </summary>
		public int index;
		public int kind;
		public FieldMatch(int start, int end) {
			this.index = start;
			this.kind = end;
		}
	}
}
