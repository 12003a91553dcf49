using rqo240H;

namespace App.QuickBooks.CreditCardCredit {
  /// <summary>
  /// The request of the check add operation: the driver's Check (Check) component with the steps the operation calls on it.
  /// </summary>
  internal class RequestBuilder {
    internal readonly LineTransactionBase Component;

    internal RequestBuilder(LineTransactionBase component) {
      Component = component;
    }

    /// <summary>A config setting of the component, such as "FullRequest=True".</summary>
    internal void AddAttribute(string setting) {
      Component.Config(setting);
    }

    /// <summary>Opens the QuickBooks session the request is sent in.</summary>
    internal void Complete() {
      Component.OpenConnection();
    }

    /// <summary>The add request as it would be sent; built in async mode, so nothing is sent.</summary>
    internal string GetRequest() {
      Component.SetRequestMode(1);
      Component.Add();
      return Component.GetLastRequest();
    }
  }
}
