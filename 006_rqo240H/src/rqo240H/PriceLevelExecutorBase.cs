/*
 * Maps a price level between operation rows and a PriceLevelWrapper in both directions. b copies
 * the scalar inputs onto the wrapper and turns the type text into 1 or 2, and i copies the indexed
 * per-item inputs, matching existing items by id or name in edit mode 1. F, y, O, e and C each
 * make one wrapper call and then run ExchangeSteps.AfterExchange. s (or M) then writes the wrapper
 * back out: either one row per item, or a single row holding every item at increasing indexes,
 * with N adding the header values. A subclass picks the edit mode that i reads by overriding
 * EditMode, and j and D describe the accepted inputs and produced outputs.
 */
using System;
using System.Windows.Forms;
using System.Linq;
using System.Data.Odbc;
using System.Transactions;
using System.Web.SessionState;
using System.Security.Principal;
using System.Management;
using System.Security.Permissions;

namespace rqo240H
{
  /// <summary>
  /// Holds no instance state of its own; each method works only on the row and wrapper it is given,
  /// so one wrapper carries the values from b and i through the exchange call to s.
  /// </summary>
  internal class PriceLevelExecutorBase : OperationBase
  {

    // Methods

    protected internal void b(OperationContext row, PriceLevelWrapper priceLevel)
    {
      // Every failure in here, including the coded 500 error for an unknown type, reaches the
      // caller wrapped in OperationFailedException.
      try
      {
        string text;
        // Only null is skipped here, so an empty name is still passed to SetName; isactive below
        // is skipped when empty instead.
        if (row.GetInput("name") != null)
        {
          priceLevel.SetName(row.GetInput("name"));
        }
        if (row.GetInput("priceleveltype") != null)
        {
          // The type is lowered before comparing: "PerItem" or "PERITEM" gives 2, and
          // "FixedPercentage" gives 1. Any other text, including an empty string, throws the 500
          // error.
          text = row.GetInput("priceleveltype").ToLower();
          if (text.Equals("fixedpercentage"))
          {
            priceLevel.SetPriceLevelType(1);
          }
          else
          {
            if (!text.Equals("peritem"))
            {
              throw CodedErrors.Create("500", "Unknown {0}. Please set one of the following: {1}.", new object[]
                {
                  "PriceLevelType", "FixedPercentage, PerItem"
                });
            }
            priceLevel.SetPriceLevelType(2);
          }
        }
        if (!TextHelper.IsEmpty(row.GetInput("isactive")))
        {
          priceLevel.SetActive(InputParser.ToBoolean(row.GetInput("isactive")));
        }
        if (row.GetInput("pricelevelfixedpercentage") != null)
        {
          // The percentage is passed through TrimDecimals with 5 before it is stored.
          priceLevel.SetFixedPercentage(OperationBase.TrimDecimals(row.GetInput("pricelevelfixedpercentage"), 5));
        }
        if (row.GetInput("pricelevelperitemret_currencyref_fullname") != null)
        {
          // The currency name and id are each passed to Sk as a "Key=value" string, and both are
          // passed when both inputs are present.
          priceLevel.Sk("CurrencyName=" + row.GetInput("pricelevelperitemret_currencyref_fullname"));
        }
        if (row.GetInput("pricelevelperitemret_currencyref_listid") != null)
        {
          priceLevel.Sk("CurrencyId=" + row.GetInput("pricelevelperitemret_currencyref_listid"));
        }
      }
      catch (Exception ex)
      {
        throw new OperationFailedException(ex);
      }
    }

    /// <summary>
    /// Sets the number of item lines by edit mode. Mode 1 uses the value count of item_behavior.
    /// Mode 0 takes the largest value count among inputs named pricelevelperitemret_itemref*, so 2
    /// listId values and 3 fullname values give 3 lines. Any other mode gives 0 lines, and nothing
    /// is copied.
    /// </summary>
    protected internal void i(OperationContext row, PriceLevelWrapper priceLevel)
    {
      int num = 0;
      if (this.EditMode() == 1)
      {
        num = row.InputCount("item_behavior");
      }
      else
      {
        if (this.EditMode() == 0)
        {
          AttributeBag rowAttributes = row.Inputs();
          string[] itemRefKeys = rowAttributes.FindNames("pricelevelperitemret_itemref*");
          num = 0;
          for (int i = 0; i < itemRefKeys.Length; i++)
          {
            if (rowAttributes.ValueCount(itemRefKeys[i]) > num)
            {
              num = rowAttributes.ValueCount(itemRefKeys[i]);
            }
          }
        }
      }
      for (int i = 0; i < num; i++)
      {
        string text = row.GetInputAt("pricelevelperitemret_itemref_listId", i);
        string text2 = row.GetInputAt("pricelevelperitemret_itemref_fullname", i);
        string text3 = row.GetInputAt("pricelevelperitemret_customprice", i);
        string text4 = row.GetInputAt("pricelevelperitemret_custompricepercent", i);
        string action = "ADD";
        // num2 starts at the current item count and only changes on a match, so for ADD the
        // setters below write at that index after AddItem is called.
        int num2 = priceLevel.ItemCount();
        for (int j = 0; j < priceLevel.ItemCount(); j++)
        {
          // The id or the full name is compared without regard to case, and the first match wins.
          // An input id "80000-abc" matches a stored "80000-ABC" at index 1, which gives num2 = 1
          // and UPDATE.
          if ((text != null && priceLevel.GetItemId(j).ToLower().Equals(text.ToLower())) || (text2 != null && priceLevel.GetItemName(j).ToLower().Equals(text2.ToLower())))
          {
            num2 = j;
            action = "UPDATE";
            break;
          }
        }
        // In mode 1 an UPDATE fills a missing id or name from the matched item, so both setters
        // below run with values. In mode 0, AddItem is called for every line whatever the match
        // result.
        if (this.EditMode() == 1)
        {
          if (action.ToUpper().Equals("ADD"))
          {
            priceLevel.AddItem();
          }
          else
          {
            if (action.ToUpper().Equals("UPDATE"))
            {
              if (text2 == null)
              {
                text2 = priceLevel.GetItemName(num2);
              }
              if (text == null)
              {
                text = priceLevel.GetItemId(num2);
              }
            }
          }
        }
        else
        {
          if (this.EditMode() == 0)
          {
            priceLevel.AddItem();
          }
        }
        // An id of "-1" is never written to the item.
        if (text != null && text != "-1")
        {
          priceLevel.SetItemId(num2, text);
        }
        if (text2 != null)
        {
          priceLevel.SetItemName(num2, text2);
        }
        // The custom price and the percent are each set only when non-empty, trimmed to 5
        // decimals.
        if (!TextHelper.IsEmpty(text3))
        {
          priceLevel.SetItemCustomPrice(num2, OperationBase.TrimDecimals(text3, 5));
        }
        if (!TextHelper.IsEmpty(text4))
        {
          priceLevel.SetItemCustomPricePercent(num2, OperationBase.TrimDecimals(text4, 5));
        }
      }
    }

    /// <summary>
    /// An empty column list makes N write every header column.
    /// </summary>
    protected internal void M(OperationContext row, PriceLevelWrapper priceLevel, string text)
    {
      this.s(row, priceLevel, text, new SimpleList<string>());
    }

    /// <summary>
    /// The result of HX is logged first. Only an exact, case-sensitive "lineitem" gives one row per
    /// item, and then a level with no items produces no row at all. Otherwise a single row gets all
    /// items plus the header, ended once here.
    /// </summary>
    protected internal void s(OperationContext row, PriceLevelWrapper priceLevel, string text, SimpleList<string> columns)
    {
      this.LogResponse(row, null, priceLevel.HX());
      string text2 = row.GetInput("outputitem");
      if (!TextHelper.IsEmpty(text2) && text2.Equals("lineitem"))
      {
        if (priceLevel.ItemCount() > 0)
        {
          this.T(row, priceLevel, true, text, columns);
        }
      }
      else
      {
        this.T(row, priceLevel, false, "", columns);
        this.N(row, priceLevel, columns);
        row.EndRow();
      }
    }

    /// <summary>
    /// With an empty column list every header column is written; otherwise only the named ones are.
    /// A filtered PriceLevelFixedPercentage is also skipped when it is empty. The timestamps ignore
    /// the filter and depend only on being non-empty, and a type other than 1 or 2 writes no
    /// priceleveltype.
    /// </summary>
    private void N(OperationContext row, PriceLevelWrapper priceLevel, SimpleList<string> columns)
    {
      int num = columns.Size();
      if (num == 0 || columns.Contains("ListID"))
      {
        row.SetValue("id", priceLevel.GetId());
      }
      if (num == 0 || columns.Contains("Name"))
      {
        row.SetValue("name", priceLevel.GetName());
      }
      if (num == 0 || columns.Contains("IsActive"))
      {
        row.SetValue("isactive", priceLevel.IsActive() + "");
      }
      if (num == 0 || columns.Contains("EditSequence"))
      {
        row.SetValue("editsequence", priceLevel.Sk("EditSequence"));
      }
      // With num == 0 the value is written even when it is empty, because the emptiness test
      // applies only to the filtered case.
      if (num == 0 || (columns.Contains("PriceLevelFixedPercentage") && !TextHelper.IsEmpty(priceLevel.GetFixedPercentage())))
      {
        row.SetValue("pricelevelfixedpercentage", priceLevel.GetFixedPercentage());
      }
      if (num == 0 || columns.Contains("CurrencyRef"))
      {
        row.SetValue("pricelevelperitemret_currencyref_fullname", priceLevel.Sk("CurrencyName"));
      }
      if (num == 0 || columns.Contains("Currency.ListId"))
      {
        row.SetValue("pricelevelperitemret_currencyref_listid", priceLevel.Sk("CurrencyId"));
      }
      if (!TextHelper.IsEmpty(priceLevel.Sk("TimeCreated")))
      {
        row.SetValue("timecreated", priceLevel.Sk("TimeCreated"));
      }
      if (!TextHelper.IsEmpty(priceLevel.Sk("TimeModified")))
      {
        row.SetValue("timemodified", priceLevel.Sk("TimeModified"));
      }
      int num2 = priceLevel.GetPriceLevelType();
      if (num2 == 1)
      {
        row.SetValue("priceleveltype", "FixedPercentage");
      }
      else
      {
        if (num2 == 2)
        {
          row.SetValue("priceleveltype", "PerItem");
        }
      }
    }

    /// <summary>
    /// With flag true, each item is written at index 0 and then ended as its own row together with
    /// the header from N. With flag false, the index counts up from -1, so 3 items land at indexes
    /// 0, 1 and 2 of one row that the caller ends.
    /// </summary>
    private void T(OperationContext row, PriceLevelWrapper priceLevel, bool flag, string text, SimpleList<string> columns)
    {
      int num = -1;
      for (int i = 0; i < priceLevel.ItemCount(); i++)
      {
        if (flag)
        {
          num = 0;
        }
        else
        {
          num++;
        }
        row.SetValueAt("pricelevelperitemret_itemref_listId", priceLevel.GetItemId(i), num);
        row.SetValueAt("pricelevelperitemret_itemref_fullname", priceLevel.GetItemName(i), num);
        // The custom price is set only when non-empty, while the percent below is always set.
        if (!TextHelper.IsEmpty(priceLevel.GetItemCustomPrice(i)))
        {
          row.SetValueAt("pricelevelperitemret_customprice", priceLevel.GetItemCustomPrice(i), num);
        }
        row.SetValueAt("pricelevelperitemret_custompricepercent", priceLevel.GetItemCustomPricePercent(i), num);
        if (flag)
        {
          N(row, priceLevel, columns);
          row.EndRow();
        }
      }
    }

    /// <summary>
    /// F, y, O, e and C share one shape: one wrapper call, then AfterExchange with the same row and
    /// a null third argument.
    /// </summary>
    protected internal void F(OperationContext row, PriceLevelWrapper priceLevel)
    {
      priceLevel.Add();
      ExchangeSteps.AfterExchange(priceLevel, row, null);
    }

    /// <summary>
    /// value is passed to Get as the lookup key; O below passes it to GetByName instead.
    /// </summary>
    protected internal void y(OperationContext row, PriceLevelWrapper priceLevel, string value)
    {
      priceLevel.Get(value);
      ExchangeSteps.AfterExchange(priceLevel, row, null);
    }

    protected internal void O(OperationContext row, PriceLevelWrapper priceLevel, string value)
    {
      priceLevel.GetByName(value);
      ExchangeSteps.AfterExchange(priceLevel, row, null);
    }

    protected internal void e(OperationContext row, PriceLevelWrapper priceLevel)
    {
      priceLevel.Delete();
      ExchangeSteps.AfterExchange(priceLevel, row, null);
    }

    protected internal void C(OperationContext row, PriceLevelWrapper priceLevel)
    {
      priceLevel.Update();
      ExchangeSteps.AfterExchange(priceLevel, row, null);
    }

    // Fields

    public static string j = "<input name=name           \t\t                          desc='The name of the PriceLevel.'/><input name=priceleveltype                              desc='The type of the PriceLevel.  Either FixedPercentage or PerItem.'/><input name=isactive                                    desc='This property indicates whether the object is currently enabled for use by QuickBooks.'/><input name=pricelevelfixedpercentage                   desc='A fixed discount percentage for the price level.'/><input name=pricelevelperitemret_itemref_listId#        desc='A fixed discount percentage for the price level.'/><input name=pricelevelperitemret_itemref_fullname#      desc='A reference to the Id of the item. Either the Id or FullName property of the item is required on insertion.'/><input name=pricelevelperitemret_customprice#           desc='A reference to the name of the item. Either the Id or FullName property of the item is required on insertion.'/><input name=pricelevelperitemret_custompricepercent#    desc='A fixed amount for the price.'/><input name=pricelevelperitemret_currencyref_listid     desc='A reference to the list id of the currency.'/><input name=pricelevelperitemret_currencyref_fullname   desc='A reference to the FullName of the currency.'/>";

    /// <summary>
    /// Like j, this holds fixed description text; names ending in # mark the indexed per-item
    /// fields that T writes.
    /// </summary>
    public static string D = "<output name=id           \t\t                           desc='The id of the PriceLevel.'/><output name=name           \t\t                         desc='The name of the PriceLevel.'/><output name=priceleveltype                              desc='The type of the PriceLevel.  Either FixedPercentage or PerItem.'/><output name=isactive                                    desc='This property indicates whether the object is currently enabled for use by QuickBooks.'/><output name=pricelevelfixedpercentage                   desc='A fixed discount percentage for the price level.'/><output name=pricelevelperitemret_itemref_listId#        desc='A reference to the Id of the item. Either the Id or FullName property of the item is required on insertion.'/><output name=pricelevelperitemret_itemref_fullname#      desc='A reference to the name of the item. Either the Id or FullName property of the item is required on insertion.'/><output name=pricelevelperitemret_customprice#           desc='A fixed amount for the price.'/><output name=pricelevelperitemret_custompricepercent#    desc='A fixed discount percentage.'/><output name=pricelevelperitemret_currencyref_fullname   desc='A reference to the FullName of the currency.'/><output name=pricelevelperitemret_currencyref_listid     desc='A reference to the list id of the currency.'/><output name=editsequence                                desc='An identifier for this copy of the object, used for versioning.'/><output name=timecreated                                 desc='The time the PriceLevel was created.'/><output name=timemodified                                desc='The time the PriceLevel was modified.'/>";
  }
}
