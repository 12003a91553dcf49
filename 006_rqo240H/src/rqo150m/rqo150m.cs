/*
 * Two exception types that pass a code and message, or only a message, on to TBz constructors.
 */
namespace rqo150m {
  internal class CodedException : TBz {
    public CodedException(
      int code, 
      string message
    ) : base(code, message) {
    }
  }
  internal class GeneralException : TBz {
    /// <summary>
    /// Passes only code zero to the base.
    /// </summary>
    public GeneralException() : base(0) {
    }
    public GeneralException(
      int code, 
      string message
    ) : base(code, message) {
    }
    public GeneralException(string message) : base(message) {
    }
  }
}
