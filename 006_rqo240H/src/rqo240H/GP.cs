namespace rqo240H {
	/// <summary>What IRowReceiver calls back when it has read a response: Uc with the operation's context (the mapped values in
	/// its SL()), US with the rows it read.</summary>
	internal interface GP {
		void Uc(OperationContext context);

		void US(WalkableList<AttributeBag> rows);
	}
}
