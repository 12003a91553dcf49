namespace rqo240H {
  /// <summary>
  /// Receives the rows of an operation run through OperationContext.jc, one call a row.
  /// </summary>
  internal interface RowReceiver {
    void ReceiveRow(AttributeBag row);
  }
}
