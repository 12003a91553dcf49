namespace rqo240H {
  /// <summary>
  /// One operation (stored procedure): Run runs it against the context, reading its inputs and
  /// writing its rows there; mj gives its display text.
  /// </summary>
  internal interface Operation {
    void Run(OperationContext c);
    string mj();
  }
}
