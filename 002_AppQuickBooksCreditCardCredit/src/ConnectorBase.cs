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
    protected void AddHeaderFields(OperationContext b, RequestBuilder c) {
      c.Component.Config("EnforceMaxLength=False");
      if (!TextHelper.IsEmpty(b.GetInput("conn"))) c.Component.SetConnectionString(b.GetInput("conn"));
      SetField(b, c, "accountid", "AccountId");
      SetField(b, c, "accountname", "AccountName");
      SetField(b, c, "payeeid", "PayeeId");
      SetField(b, c, "payeename", "PayeeName");
      SetField(b, c, "date", "TransactionDate");
      SetField(b, c, "referencenumber", "RefNumber");
      SetField(b, c, "memo", "Memo");
    }

    private static void SetField(OperationContext b, RequestBuilder c, string input, string field) {
      if (!TextHelper.IsEmpty(b.GetInput(input))) c.Component.Config(field + "=" + b.GetInput(input));
    }

    /// <summary>One item line for each value of itemname, with its itemquantity, itemamount and itemdescription.</summary>
    protected void AddBodyFields(OperationContext b, RequestBuilder c) {
      LineList lines = (LineList)c.Component.fields[c.Component.GetItemLinesIndex()];
      for (int i = 0; i < b.InputCount("itemname"); i++) {
        ItemLine line = new ItemLine();
        line.itemRef.SetFullName(b.GetInputAt("itemname", i));
        if (!TextHelper.IsEmpty(b.GetInputAt("itemquantity", i))) line.quantity.ChangeValue(b.GetInputAt("itemquantity", i));
        if (!TextHelper.IsEmpty(b.GetInputAt("itemamount", i))) line.amount.ChangeValue(b.GetInputAt("itemamount", i));
        if (!TextHelper.IsEmpty(b.GetInputAt("itemdescription", i))) line.desc.ChangeValue(b.GetInputAt("itemdescription", i));
        lines.T.Add(line);
      }
    }

    /// <summary>One expense line for each value of expenseaccount, with its expenseamount and expensememo.</summary>
    protected void AddLineItems(OperationContext b, RequestBuilder c) {
      LineList lines = (LineList)c.Component.fields[c.Component.GetAccountLinesIndex()];
      for (int i = 0; i < b.InputCount("expenseaccount"); i++) {
        ExpenseLine line = new ExpenseLine();
        line.b(b.GetInputAt("expenseaccount", i));
        if (!TextHelper.IsEmpty(b.GetInputAt("expenseamount", i))) line.SetAmount(b.GetInputAt("expenseamount", i));
        if (!TextHelper.IsEmpty(b.GetInputAt("expensememo", i))) line.s(b.GetInputAt("expensememo", i));
        lines.T.Add(line);
      }
    }

    /// <summary>Sends the add request in the session Complete opened, then closes it.</summary>
    protected void Execute(OperationContext b, RequestBuilder c) {
      try {
        c.Component.Add();
      } finally {
        c.Component.CloseConnection();
      }
    }

    /// <summary>One row with the transaction QuickBooks returned.</summary>
    protected void WriteResults(OperationContext b, RequestBuilder c) {
      b.SetValue("id", c.Component.Config("Id"));
      b.SetValue("editsequence", c.Component.Config("EditSequence"));
      b.SetValue("date", c.Component.Config("TransactionDate"));
      b.SetValue("referencenumber", c.Component.Config("RefNumber"));
      b.SetValue("memo", c.Component.Config("Memo"));
      b.SetValue("accountname", c.Component.Config("AccountName"));
      b.SetValue("payeename", c.Component.Config("PayeeName"));
      b.EndRow();
    }

    /// <summary>Writes the request to the file the writetofile input names.</summary>
    protected void WriteRequestToFile(OperationContext b, string request) {
      File.WriteAllText(b.GetInput("writetofile"), request);
    }

    /// <summary>The description fragment of the operation's extra inputs; its text is not in the tree.</summary>
    protected string GetExtraInputs() {
      return "";
    }
  }
}
