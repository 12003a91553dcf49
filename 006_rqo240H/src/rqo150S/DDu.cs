namespace rqo150S
{
  using System;
  using System.Web;

  using sqYK = rst.sqYK;
  using value = rst.value;
  using aDC = rsb.aDC;
  using xTI = rsb.xTI;

  internal class DDu : DDV, aMs, aDM
  {

    public void Ct(aLH context)
    {
      // The context and input are kept in fields because V reads them after the call returns.
      R = context;
      p = context.eu();
      aEr.UU(context.ej(), p, false);
      DDF.c(context, p);
      DDF.K(context, p);

      string operation = context.eA("operationname");

      this.u.Clear();
      ((aLE)context).DO(DDV.U.c(operation), p, this);

      // Title rows are pushed unless the input sets pushtitlecolumns explicitly; a value that does
      // not parse falls back to true.
      bool pushTitleColumns = true;
      if (!aEr.Mh(p.GetAttr("pushtitlecolumns")))
        pushTitleColumns = aEr.QN(p.GetAttr("pushtitlecolumns"), true);
      V(pushTitleColumns);

    }

    public void V(bool pushTitleColumns)
    {
      // The ids are 1-based positions in the result list, so a skipped title row leaves a gap:
      // rows 0 and 1 with row 0 skipped give the single id "2".
      for (int i = 0; i < this.u.q(); i++)
      {
        aoB row = (aoB)this.u.Y(i);
        string rowType = row.o("qb:rowtype");
        if (rowType.Equals("TitleData") && !pushTitleColumns)
          continue;

        R.tj("id", "" + (i + 1));
        R.tj("rowtype", rowType);

        // Column outputs are numbered from 1, matching the 1-based index passed to h.
        for (int column = 0; column < row.Y("column_value"); column++)
        {
          R.tj("ColumnValue" + (column + 1), row.h("qb:column_value", column + 1));
        }
        R.ei();
      }
    }

    public string QX()
    {
      atD info = new atD();
      info.OL("<rsb:info                     desc='Executes a stored procedure.'>");
      info.OL("<input name='operationname'   desc='The name of the operation being executed.' required='true' />");
      info.OL("<input name='*'               desc='Inputs may vary for various operations.' />");
      info.OL("<output name='id'             desc='Id of the returned entity.' />");
      info.OL("<output name='*'              desc='Entities may be returned with many values.' />");
      info.OL("</rsb:info>");
      String result = info.ToString();
      return result;
    }

    public void CQ(aVu item)
    {
      aoB row = ((aVZ)item).G();
      this.u.Add(row);
    }

  }
}
