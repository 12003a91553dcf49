namespace rqo240H {
	/// <summary>
	/// The listener an inventory adjustment wrapper (InventoryAdjustmentWrapperBase) hands its component's events to: error (SB), SSL server
	/// certificate (Lt), status (Uta), log (Uto) and warning (SP).
	/// </summary>
	internal interface InventoryAdjustmentWrapperListener {
		void SB(int code, string message);

		void Lt(byte[] data, string first, string second, string third, bool[] flags);

		void Uta(string text);

		void Uto(string text);

		void SP(int code, string message);
	}
}
