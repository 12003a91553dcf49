namespace rqo240H {
  /// <summary>Makes the attribute bags (operation inputs and rows).</summary>
  internal static class WVM {
    public static AttributeBag T() {
      return new ReceivedRow();
    }
  }
}
