using rqo240H;

namespace App.QuickBooks.CreditCardCredit {
  /// <summary>
  /// The request of the credit card credit operation: the driver's CreditCardCredit component (GqS)
  /// with the steps the operation calls on it.
  /// </summary>
  internal class RequestBuilder {
    internal readonly GqS Component = new GqS(null, new object());

    /// <summary>A config setting of the component, such as "FullRequest=True".</summary>
    internal void AddAttribute(string setting) {
      Component.Hj(setting);
    }

    /// <summary>Opens the QuickBooks session the request is sent in.</summary>
    internal void Complete() {
      Component.Lr();
    }

    /// <summary>The add request as it would be sent; built in async mode, so nothing is sent.</summary>
    internal string GetRequest() {
      Component.y(1);
      Component.Zn();
      return Component.M();
    }
  }
}
