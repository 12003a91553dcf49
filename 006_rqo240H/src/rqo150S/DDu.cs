/*
 * Runs a named operation nested inside the current one and re-emits its rows. Run reads the
 * connection, clears u, and calls RunNestedInto with itself as the receiver, so returned rows
 * reach ReceiveRow and are appended to u in arrival order. V then walks u and writes one output
 * row per stored row. u is a field shared by both steps, so it is cleared before each nested run;
 * otherwise rows from an earlier call would be emitted again.
 */
namespace rqo150S
{
  using System;
  using System.Web;
  using rqo240H;


  internal class DDu : ExecutorBase, Operation, RowReceiver
  {

    // The rows the operation returned, in order.
    private SimpleList<AttributeBag> u = new SimpleList<AttributeBag>();

    public void Run(OperationContext context)
    {
      ReadConnection(context);
      AddConnectionSettings(context);

      string operation = context.GetInput("operationname");

      this.u.Clear();
      context.RunNestedInto(ExecutorBase.registry.Create(operation), operationInput, this);

      // Title rows are kept unless the pushtitlecolumns input is non-empty and converts to false.
      bool pushTitleColumns = true;
      if (!TextHelper.IsEmpty(operationInput.Get("pushtitlecolumns")))
        pushTitleColumns = TextHelper.ToBoolean(operationInput.Get("pushtitlecolumns"), true);
      V(pushTitleColumns);

    }

    public void V(bool pushTitleColumns)
    {
      for (int i = 0; i < this.u.Size(); i++)
      {
        AttributeBag row = this.u.Get(i);
        string rowType = row.Get("rowtype");
        if (rowType.Equals("TitleData") && !pushTitleColumns)
          continue;

        // id is the row's 1-based position in u, and skipped title rows still use up their number.
        // With rows [TitleData, data] and pushTitleColumns false, the only emitted row gets id
        // "2".
        operationContext.SetValue("id", "" + (i + 1));
        operationContext.SetValue("rowtype", rowType);

        // Column outputs are numbered from 1; the row's values are read from index 0.
        for (int column = 0; column < row.ValueCount("column_value"); column++)
        {
          operationContext.SetValue("ColumnValue" + (column + 1), row.GetAt("column_value", column));
        }
        operationContext.EndRow();
      }
    }

    public string mj()
    {
      System.Text.StringBuilder info = new System.Text.StringBuilder();
      info.Append("<rsb:info                     desc='Executes a stored procedure.'>");
      info.Append("<input name='operationname'   desc='The name of the operation being executed.' required='true' />");
      info.Append("<input name='*'               desc='Inputs may vary for various operations.' />");
      info.Append("<output name='id'             desc='Id of the returned entity.' />");
      info.Append("<output name='*'              desc='Entities may be returned with many values.' />");
      info.Append("</rsb:info>");
      String result = info.ToString();
      return result;
    }

    public void ReceiveRow(AttributeBag row)
    {
      this.u.Add(row);
    }

  }
}
