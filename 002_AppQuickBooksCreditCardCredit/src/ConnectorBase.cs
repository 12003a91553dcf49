using System.IO;
using rqo240H;

namespace App.QuickBooks.CreditCardCredit {
  /// <summary>
  /// Base of the check add operation: moves the inputs into the
  /// request's component by its field names, sends it and writes the result row. Inputs and
  /// outputs are named as in the driver's other add operations (payeename, referencenumber, memo,
  /// date, id); the account goes as accountname/accountid.
  /// </summary>
  internal abstract class ConnectorBase {
    /// <summary>The description fragment of the common outputs; its text is not in the tree.</summary>
    internal static readonly string CommonOutputs = "";

    protected internal abstract int GetPriority();

    /// <summary>The connection ("conn", as ConnectionAttributes builds it), account, payee, date, reference number and memo.</summary>
    protected void AddHeaderFields(llT b, RequestBuilder c) {
      c.Component.Config("EnforceMaxLength=False");
      if (!Ro.bo(b.Wo("conn"))) c.Component.SetConnectionString(b.Wo("conn"));
      SetField(b, c, "accountid", "AccountId");
      SetField(b, c, "accountname", "AccountName");
      SetField(b, c, "payeeid", "PayeeId");
      SetField(b, c, "payeename", "PayeeName");
      SetField(b, c, "date", "TransactionDate");
      SetField(b, c, "referencenumber", "RefNumber");
      SetField(b, c, "memo", "Memo");
    }

    private static void SetField(llT b, RequestBuilder c, string input, string field) {
      if (!Ro.bo(b.Wo(input))) c.Component.Config(field + "=" + b.Wo(input));
    }

    /// <summary>One item line for each value of itemname, with its itemquantity, itemamount and itemdescription.</summary>
    protected void AddBodyFields(llT b, RequestBuilder c) {
      GqB lines = (GqB)c.Component.fields[c.Component.UfB()];
      for (int i = 0; i < b.Wa("itemname"); i++) {
        Gql line = new Gql();
        line.o.M(b.ag("itemname", i));
        if (!Ro.bo(b.ag("itemquantity", i))) line.faf.b(b.ag("itemquantity", i));
        if (!Ro.bo(b.ag("itemamount", i))) line.fan.x(b.ag("itemamount", i));
        if (!Ro.bo(b.ag("itemdescription", i))) line.fak.gW(b.ag("itemdescription", i));
        lines.T.Add(line);
      }
    }

    /// <summary>One expense line for each value of expenseaccount, with its expenseamount and expensememo.</summary>
    protected void AddLineItems(llT b, RequestBuilder c) {
      GqB lines = (GqB)c.Component.fields[c.Component.Ufd()];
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
        c.Component.Add();
      } finally {
        c.Component.CloseConnection();
      }
    }

    /// <summary>One row with the transaction QuickBooks returned.</summary>
    protected void WriteResults(llT b, RequestBuilder c) {
      b.aZ("id", c.Component.Config("Id"));
      b.aZ("editsequence", c.Component.Config("EditSequence"));
      b.aZ("date", c.Component.Config("TransactionDate"));
      b.aZ("referencenumber", c.Component.Config("RefNumber"));
      b.aZ("memo", c.Component.Config("Memo"));
      b.aZ("accountname", c.Component.Config("AccountName"));
      b.aZ("payeename", c.Component.Config("PayeeName"));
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
