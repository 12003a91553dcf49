using System.IO;
using rqo240H;

namespace App.QuickBooks.CreditCardCredit {
  /// <summary>
  /// Base of the credit card add operations: moves the inputs into the request, sends it and writes
  /// the result row. Inputs and outputs go by the names the driver's operations use.
  /// </summary>
  internal abstract class ConnectorBase {
    /// <summary>The description fragment of the common outputs; its text is not in the tree.</summary>
    internal static readonly string CommonOutputs = "";

    protected internal abstract int GetPriority();

    /// <summary>The connection ("conn", as laS builds it), the account and the payee.</summary>
    protected void AddHeaderFields(llT b, RequestBuilder c) {
      GqS request = c.Component;
      request.Hj("EnforceMaxLength=False");
      if (!Ro.bo(b.Wo("conn"))) request.hl(b.Wo("conn"));
      if (!Ro.bo(b.Wo("accountid"))) request.y(b.Wo("accountid"));
      if (!Ro.bo(b.Wo("accountname"))) request.e(b.Wo("accountname"));
      if (!Ro.bo(b.Wo("payeeid"))) request.M(b.Wo("payeeid"));
      if (!Ro.bo(b.Wo("payeename"))) request.i(b.Wo("payeename"));
    }

    /// <summary>Date, reference number and memo.</summary>
    protected void AddBodyFields(llT b, RequestBuilder c) {
      Gqy request = c.Component;
      if (!Ro.bo(b.Wo("date"))) request.A(b.Wo("date"));
      if (!Ro.bo(b.Wo("referencenumber"))) request.O(b.Wo("referencenumber"));
      if (!Ro.bo(b.Wo("memo"))) request.M(b.Wo("memo"));
    }

    /// <summary>One expense line for each value of expenseaccount, with its expenseamount and expensememo.</summary>
    protected void AddLineItems(llT b, RequestBuilder c) {
      GqB lines = (GqB)((Gqh)c.Component).V;
      for (int i = 0; i < b.Wa("expenseaccount"); i++) {
        GMM line = new GMM();
        line.b(b.ag("expenseaccount", i));
        if (!Ro.bo(b.ag("expenseamount", i))) line.p(b.ag("expenseamount", i));
        if (!Ro.bo(b.ag("expensememo", i))) line.s(b.ag("expensememo", i));
        lines.T.Add(line);
      }
    }

    /// <summary>Sends the add request in the session Complete opened, then closes it.</summary>
    protected void Execute(llT b, RequestBuilder c) {
      try {
        c.Component.Zn();
      } finally {
        c.Component.NK();
      }
    }

    /// <summary>One row with the transaction QuickBooks returned.</summary>
    protected void WriteResults(llT b, RequestBuilder c) {
      GqS request = c.Component;
      Gqy txn = request;
      b.aZ("id", txn.l());
      b.aZ("editsequence", txn.a.r());
      b.aZ("date", txn.G());
      b.aZ("referencenumber", txn.T());
      b.aZ("memo", txn.u());
      b.aZ("accountname", request.u());
      b.aZ("payeename", request.l());
      b.SY();
    }

    /// <summary>Writes the request to the file the writetofile input names.</summary>
    protected void WriteRequestToFile(llT b, string request) {
      File.WriteAllText(b.Wo("writetofile"), request);
    }

    /// <summary>The description fragment of the operation's extra inputs; its text is not in the tree.</summary>
    protected string GetExtraInputs() {
      return "";
    }
  }
}
