using System;
using System.Globalization;

namespace rqo240H {

  // The parts of lSy (ClassSchema.cs) that work on one entity's component wrapper; they come into the build with
  // those wrappers.
  internal partial class lSy {

    protected internal void UpdateInvoiceLineFields(llT item, lZx invoice) {
      int count = item.Wa("ItemCustomFields");
      for(int n = 0; n < count && n < invoice.bH(); n++) {
        lTq<string[]> fields = ParseNameValuePairs(item.ag("ItemCustomFields", n), "ItemCustomFields", "CustomField");
        string lineId = invoice.Wx(n);
        if(Hg() == 1) {
          lineId = item.ag("itemlineid", n);
        }
        SendDataExt(item, invoice.bX(), invoice.bl(), "Invoice", true, fields, invoice.bM(), lineId);
      }
    }

    protected internal void UpdateCreditCardChargeLineFields(llT item, lMj charge) {
      int count = item.Wa("ItemCustomFields");
      for(int n = 0; n < count && n < charge.x(); n++) {
        lTq<string[]> fields = ParseNameValuePairs(item.ag("ItemCustomFields", n), "ItemCustomFields", "CustomField");
        string lineId = charge.qR(n);
        if(Hg() == 1) {
          lineId = item.ag("itemlineid", n);
        }
        SendDataExt(item, charge.Mw(), charge.MM(), "CreditCardCharge", true, fields, charge.Ma(), lineId);
      }
    }

    protected internal void UpdateCreditCardCreditLineFields(llT item, lMy credit) {
      int count = item.Wa("ItemCustomFields");
      for(int n = 0; n < count && n < credit.b(); n++) {
        lTq<string[]> fields = ParseNameValuePairs(item.ag("ItemCustomFields", n), "ItemCustomFields", "CustomField");
        string lineId = credit.VF(n);
        if(Hg() == 1) {
          lineId = item.ag("itemlineid", n);
        }
        SendDataExt(item, credit.Rs(), credit.RG(), "CreditCardCredit", true, fields, credit.RD(), lineId);
      }
    }

    protected internal void UpdateBillLineFields(llT item, lqM bill) {
      int count = item.Wa("ItemCustomFields");
      for(int n = 0; n < count && n < bill.G(); n++) {
        lTq<string[]> fields = ParseNameValuePairs(item.ag("ItemCustomFields", n), "ItemCustomFields", "CustomField");
        string lineId = bill.Mk(n);
        if(Hg() == 1) {
          lineId = item.ag("itemlineid", n);
        }
        SendDataExt(item, bill.DD(), bill.Dj(), "Bill", true, fields, bill.Dy(), lineId);
      }
    }

    protected internal void UpdateCheckLineFields(llT item, lMu check) {
      int count = item.Wa("ItemCustomFields");
      for(int n = 0; n < count && n < check.D(); n++) {
        lTq<string[]> fields = ParseNameValuePairs(item.ag("ItemCustomFields", n), "ItemCustomFields", "CustomField");
        string lineId = check.pL(n);
        if(Hg() == 1) {
          lineId = item.ag("itemlineid", n);
        }
        SendDataExt(item, check.aC(), check.ae(), "Check", true, fields, check.ai(), lineId);
      }
    }

    protected internal void UpdateCreditMemoLineFields(llT item, lMe memo) {
      int count = item.Wa("ItemCustomFields");
      for(int n = 0; n < count && n < memo.ww(); n++) {
        lTq<string[]> fields = ParseNameValuePairs(item.ag("ItemCustomFields", n), "ItemCustomFields", "CustomField");
        string lineId = memo.PO(n);
        if(Hg() == 1) {
          lineId = item.ag("itemlineid", n);
        }
        SendDataExt(item, memo.wc(), memo.wt(), "CreditMemo", true, fields, memo.wP(), lineId);
      }
    }

    protected internal void UpdateEstimateLineFields(llT item, lPl estimate) {
      int count = item.Wa("ItemCustomFields");
      for(int n = 0; n < count && n < estimate.Q(); n++) {
        lTq<string[]> fields = ParseNameValuePairs(item.ag("ItemCustomFields", n), "ItemCustomFields", "CustomField");
        string lineId = estimate.WT(n);
        if(Hg() == 1) {
          lineId = item.ag("itemlineid", n);
        }
        SendDataExt(item, estimate.r(), estimate.w(), "Estimate", true, fields, estimate.N(), lineId);
      }
    }

    protected internal void UpdateItemReceiptLineFields(llT item, lZF receipt) {
      int count = item.Wa("ItemCustomFields");
      for(int n = 0; n < count && n < receipt.i(); n++) {
        lTq<string[]> fields = ParseNameValuePairs(item.ag("ItemCustomFields", n), "ItemCustomFields", "CustomField");
        string lineId = receipt.iJ(n);
        if(Hg() == 1) {
          lineId = item.ag("itemlineid", n);
        }
        SendDataExt(item, receipt.x(), receipt.p(), "ItemReceipt", true, fields, receipt.kD(), lineId);
      }
    }

    protected internal void UpdatePurchaseOrderLineFields(llT item, GoT order) {
      int count = item.Wa("ItemCustomFields");
      for(int n = 0; n < count && n < order.N(); n++) {
        lTq<string[]> fields = ParseNameValuePairs(item.ag("ItemCustomFields", n), "ItemCustomFields", "CustomField");
        string lineId = order.ec(n);
        if(Hg() == 1) {
          lineId = item.ag("itemlineid", n);
        }
        SendDataExt(item, order.wm(), order.ww(), "PurchaseOrder", true, fields, order.wd(), lineId);
      }
    }

    protected internal void UpdateSalesOrderLineFields(llT item, GjD order) {
      int count = item.Wa("ItemCustomFields");
      for(int n = 0; n < count && n < order.e(); n++) {
        lTq<string[]> fields = ParseNameValuePairs(item.ag("ItemCustomFields", n), "ItemCustomFields", "CustomField");
        string lineId = order.rt(n);
        if(Hg() == 1) {
          lineId = item.ag("itemlineid", n);
        }
        SendDataExt(item, order.DA(), order.DH(), "SalesOrder", true, fields, order.DB(), lineId);
      }
    }

    protected internal void UpdateSalesReceiptLineFields(llT item, GjF receipt) {
      int count = item.Wa("ItemCustomFields");
      for(int n = 0; n < count && n < receipt.z(); n++) {
        lTq<string[]> fields = ParseNameValuePairs(item.ag("ItemCustomFields", n), "ItemCustomFields", "CustomField");
        string lineId = receipt.Cp(n);
        if(Hg() == 1) {
          lineId = item.ag("itemlineid", n);
        }
        SendDataExt(item, receipt.Ak(), receipt.AS(), "SalesReceipt", true, fields, receipt.Aq(), lineId);
      }
    }

    protected internal void UpdateVendorCreditLineFields(llT item, Guh credit) {
      int count = item.Wa("ItemCustomFields");
      for(int n = 0; n < count && n < credit.h(); n++) {
        lTq<string[]> fields = ParseNameValuePairs(item.ag("ItemCustomFields", n), "ItemCustomFields", "CustomField");
        string lineId = credit.AB(n);
        if(Hg() == 1) {
          lineId = item.ag("itemlineid", n);
        }
        SendDataExt(item, credit.xs(), credit.xx(), "VendorCredit", true, fields, credit.xG(), lineId);
      }
    }

    private void SendDataExt(llT item, string version, string connection, string type, bool isTxn, lTq<string[]> fields, string ownerId, string lineId) {
      for(int n = 0; n < fields.i(); n++) {
        string[] field = fields.K(n);
        if(Hg() == 0) {
          string request = string.Format("<?xml version=\"1.0\" ?>\r\n<?qbxml version=\"{0}\"?>\r\n{1}", version, BuildDataExtRequest("Add", isTxn, type, ownerId, lineId, field[0], field[1]));
          r(item, "DataExtAdd", request);
          string response = SendRaw(item, request, connection);
          b(item, "DataExtAdd", response);
        } else if(Hg() == 1) {
          if(Ro.bo(field[1])) {
            string request = string.Format("<?xml version=\"1.0\" ?>\r\n<?qbxml version=\"{0}\"?>\r\n{1}", version, BuildDataExtRequest("Del", isTxn, type, ownerId, lineId, field[0], field[1]));
            r(item, "DataExtDel", request);
            string response = SendRaw(item, request, connection);
            b(item, "DataExtDel", response);
          } else {
            string request = string.Format("<?xml version=\"1.0\" ?>\r\n<?qbxml version=\"{0}\"?>\r\n{1}", version, BuildDataExtRequest("Mod", isTxn, type, ownerId, lineId, field[0], field[1]));
            r(item, "DataExtMod", request);
            string response = SendRaw(item, request, connection);
            b(item, "DataExtMod", response);
          }
        }
      }
    }

    protected internal bool ApplyLineItem(lTF groups, int index, llT item, int row) {
      string lineId = item.ag("itemlineid", row);
      string itemName = item.ag("itemname", row);
      string itemId = item.ag("itemid", row);
      string description = item.ag("itemdescription", row);
      string quantity = item.ag("itemquantity", row);
      string unit = item.ag("itemunitofmeasure", row);
      string cost = item.ag("itemcost", row);
      string amount = item.ag("itemamount", row);
      string customer = item.ag("itemcustomer", row);
      string customerId = item.ag("itemcustomerid", row);
      string className = item.ag("itemclass", row);
      string classId = item.ag("itemclassid", row);
      string taxCode = item.ag("itemtaxcode", row);
      string taxCodeId = item.ag("itemtaxcodeid", row);
      string billableStatus = item.ag("itembillablestatus", row);
      string overrideAccount = item.ag("itemoverrideaccount", row);
      string overrideAccountId = item.ag("itemoverrideaccountid", row);
      string groupName = item.ag("itemgroup", row);
      string groupId = item.ag("itemgroupid", row);
      string other1 = item.ag("itemother1", row);
      string other2 = item.ag("itemother2", row);
      string priceLevel = item.ag("itempricelevel", row);
      string priceLevelId = item.ag("itempricelevelid", row);
      string rate = item.ag("itemrate", row);
      string ratePercent = item.ag("itemratepercent", row);
      string serviceDate = item.ag("itemservicedate", row);
      string manuallyClosed = item.ag("itemmanuallyclosed", row);
      string behavior = item.ag("item_behavior", row);
      string connection = item.Wo("");
      int line = -1;
      BKi group = null;
      for(int n = 0; n < groups.h(); n++) {
        BKi candidate = (BKi) groups.p(n);
        bool groupMatch = (!Ro.bo(groupId) && candidate.M().Equals(groupId)) || (!Ro.bo(groupName) && candidate.w().Equals(groupName));
        if(groupMatch && behavior.ToUpper().Equals("ADD")
            || !Ro.bo(lineId) && candidate.i().Equals(lineId) && (behavior.ToUpper().Equals("UPDATE") || behavior.ToUpper().Equals("DELETE"))) {
          group = candidate;
          break;
        }
      }
      if(behavior.ToUpper().Equals("ADD")) {
        lineId = "-1";
        if(group == null) {
          if(Ro.bo(groupName) && Ro.bo(groupId)) {
            return false;
          }
          group = new BKi();
          group.i(index);
          group.l(lineId);
          group.YC(connection);
          if(!Ro.bo(groupId)) {
            group.e(groupId);
          }
          if(!Ro.bo(groupName)) {
            group.C(groupName);
          }
          groups.Add(group);
        }
        if(!Ro.bo(itemName) || !Ro.bo(itemId)) {
          group.s();
          line = group.p() - 1;
        } else {
          if(!Ro.bo(quantity)) {
            group.Yi(quantity);
          }
          if(!Ro.bo(unit)) {
            group.Yl(unit);
          }
          return true;
        }
      } else if(behavior.ToUpper().Equals("UPDATE")) {
        if(group == null) {
          for(int n = 0; n < groups.h() && group == null; n++) {
            BKi candidate = (BKi) groups.p(n);
            for(int entry = 0; entry < candidate.p(); entry++) {
              if(candidate.ai(entry).Equals(lineId)) {
                group = candidate;
                line = entry;
                break;
              }
            }
          }
        } else {
          if(!Ro.bo(quantity)) {
            group.Yi(quantity);
          }
          if(w(unit)) {
            group.Yl(unit);
          }
          return true;
        }
      } else if(behavior.ToUpper().Equals("DELETE")) {
        if(group != null) {
          groups.Remove(group);
          return false;
        }
        for(int n = 0; n < groups.h() && group == null; n++) {
          BKi candidate = (BKi) groups.p(n);
          for(int entry = 0; entry < candidate.p(); entry++) {
            if(candidate.ai(entry).Equals(lineId)) {
              group = candidate;
              line = entry;
              break;
            }
          }
        }
        if(group != null && line != -1) {
          group.w(line);
          return true;
        }
        return false;
      }
      if(group == null || line == -1) {
        return false;
      }
      group.l(line, lineId);
      if(!Ro.bo(quantity)) {
        group.HF(line, quantity);
      }
      if(w(unit)) {
        group.HK(line, unit);
      }
      if(!Ro.bo(itemName)) {
        group.b(line, itemName);
      }
      if(!Ro.bo(itemId)) {
        group.K(line, itemId);
      }
      if(w(description)) {
        group.y(line, description);
      }
      if(!Ro.bo(cost)) {
        group.p(line, cost);
      }
      if(!Ro.bo(amount)) {
        group.T(line, amount);
      }
      if(w(customer)) {
        group.u(line, customer);
      }
      if(w(customerId)) {
        group.e(line, customerId);
      }
      if(w(className)) {
        group.r(line, className);
      }
      if(w(classId)) {
        group.F(line, classId);
      }
      if(w(taxCode)) {
        group.Hy(line, taxCode);
      }
      if(w(taxCodeId)) {
        group.Hu(line, taxCodeId);
      }
      if(w(other1)) {
        group.A(line, other1);
      }
      if(w(other2)) {
        group.z(line, other2);
      }
      if(w(serviceDate)) {
        group.He(line, y(serviceDate));
      }
      if(!Ro.bo(billableStatus)) {
        group.x(line, GoV.Sn(billableStatus));
      }
      if(w(overrideAccount)) {
        group.Hq(line, overrideAccount);
      }
      if(w(overrideAccountId)) {
        group.HT(line, overrideAccountId);
      }
      if(w(manuallyClosed)) {
        if(GuD.b(manuallyClosed)) {
          group.M(line, 1);
        } else {
          group.M(line, 2);
        }
      }
      if(!Ro.bo(rate)) {
        group.Hr(line, rate);
      } else if(!Ro.bo(ratePercent)) {
        group.Hp(line, ratePercent);
      } else if(!Ro.bo(priceLevel)) {
        group.Hx(line, priceLevel);
      } else if(!Ro.bo(priceLevelId)) {
        group.Hg(line, priceLevelId);
      }
      if(behavior.ToUpper().Equals("UPDATE") && Ro.bo(amount)) {
        double quantityValue = Q(group.D(line));
        double extra = Q(group.@as(line));
        double rateValue = Q(group.ab(line));
        if(quantityValue >= 0 && rateValue >= 0) {
          group.T(line, FormatAmount((quantityValue + extra) * rateValue, 2));
        }
      }
      return true;
    }

  }
}
