namespace rqo240H {
  /// <summary>Makes the attribute bags (operation inputs and rows).</summary>
  internal static class RowFactory {
    public static AttributeBag NewRow() {
      return new ReceivedRow();
    }
  }
}
