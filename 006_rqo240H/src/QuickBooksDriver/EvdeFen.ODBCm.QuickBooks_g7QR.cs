/*
 * Error type whose three constructors pass their arguments unchanged to the base class.
 */
namespace QuickBooksDriver {
internal class DriverError : DriverErrorBase
{
  /// <summary>
  /// Passes only a zero code, with no message.
  /// </summary>
  public DriverError()
    : base(0)
  {
  }
  public DriverError(int code, string message)
    : base(code, message)
  {
  }
  public DriverError(string message)
    : base(message)
  {
  }
}

}
