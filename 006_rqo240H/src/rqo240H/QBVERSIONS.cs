namespace rqo240H {
  /// <summary>
  /// Named add/modify usage values of the field constructors (1 = optional, 2 = not sent).
  /// </summary>
  internal enum QBVERSIONS {
    QBXML1 = 1,
    QBXML2_1 = 2,
    QBXML4_0 = 2
  }

  /// <summary>
  /// Named filter usage values of the field constructors (0 = response only).
  /// </summary>
  internal enum QBSIDES {
    SIDE_OUT = 0,
    SIDE_IN = 1,
    BOTH_SIDES = 2
  }
}
