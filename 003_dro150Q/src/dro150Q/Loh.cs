using dro48q;

namespace dro150Q {
	/// <summary>
	/// the wrapper to the packet object that is used in communication between sides of 'remoting'
	/// </summary>
	internal class Loh {
		/// <summary>
		/// the packet
		/// </summary>
		public Lop x;
		/// <summary>
		/// additional raw data
		/// </summary>
		public byte[] e;

		/// <summary>
		/// default constructor
		/// </summary>
		public Loh() : this(new Lop()) {}

		/// <summary>
		/// constructor
		/// </summary>
		/// <param name="packet">packet</param>
		public Loh(Lop packet) {
			// The packet is stored as given, with no null check; p() then throws when it reads
			// x.N.
			x = packet;
		}

		/// <summary>
		/// checks if the flag is set in the packet
		/// </summary>
		public bool p() {
			// The test is "greater than zero", not "not zero": it holds only if N and cnw share a
			// bit and the masked result is positive.
			bool result = (x.N & LoV.cnw) > 0;
			return result;
		}
	}
}
