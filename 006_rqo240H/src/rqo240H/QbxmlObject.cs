/*
 * Defines purchase-side transaction objects (bill, bill payment, credit card charge and credit,
 * check) as sets of typed field objects. PurchaseTxnBase.BuildFields creates the fields its
 * subclasses share. Each subclass's BuildFields then creates its own fields, allocates the fields
 * array and puts every field in a fixed slot, and the slots returned by GetAccountLinesIndex and
 * GetItemLinesIndex point into that array. Getters and setters delegate to the field objects.
 * Config answers named property requests, including indexed item-line and applied-to requests, and
 * passes unmatched names to the base class. CheckUpdateSupported and SetQbxmlVersion throw
 * QbxmlException when the session version is below a fixed QBXML version, and
 * SubscribedServicesField turns an XML fragment into a list of services.
 */
using System;

namespace rqo240H
{
  /// <summary>
  /// Holds the fields shared by bills, checks and card transactions. It creates most of them
  /// itself, but it leaves fbo and t to subclasses and puts none of them in the fields array, which
  /// each subclass allocates and fills.
  /// </summary>
  internal abstract class PurchaseTxnBase : LineTransactionBase
  {
    internal StringField txnId;
    internal NumberField txnNumber;
    internal StringField timeCreated;
    internal StringField timeModified;
    internal StringField editSequence;
    /// <summary>
    /// Created only by subclass BuildFields methods (VendorTxnBase, CardTxnBase, Check), so G and A
    /// depend on a subclass having run its BuildFields.
    /// </summary>
    internal DateField fbo;
    internal StringField memo;
    /// <summary>
    /// Created by subclasses under different XML names: "AmountDue" in Bill and "Amount" in card
    /// transactions and checks. V() reads it.
    /// </summary>
    internal AmountField t;
    internal StringField refNumber;
    internal BoolField isTaxIncluded;
    internal ReferenceField salesTaxCodeRef;
    /// <summary>
    /// Reached through UfP for the clear-lines logic and indexed by ItemLineAt for Config requests.
    /// </summary>
    internal ItemLineList itemLines;
    /// <summary>
    /// Set to true only by K and i, which also empty the matching list.
    /// </summary>
    internal BoolField clearItemLines;
    internal BoolField clearExpenseLines;
    internal ReferenceField currencyRef;

    #region constructor

    public PurchaseTxnBase(object parent) : base(parent)
    {

    }
    #endregion

    #region methods

    /// <summary>
    /// Builds the shared field objects without placing them in fields. Subclasses must call this
    /// before they assign slots, because their slot assignments read these references; a slot
    /// filled before this runs would hold null.
    /// </summary>
    protected internal override void BuildFields()
    {
      txnId = new StringField(this, "", "Id", "TxnID", 2, 0, 2);
      timeCreated = new StringField(this, "", "TimeCreated", "TimeCreated", 2, 2, 0);
      timeModified = new StringField(this, "", "TimeModified", "TimeModified", 2, 2, 0);
      this.editSequence = new StringField(this, "", "EditSequence", "EditSequence", 2, 0, 2, 16);
      this.txnNumber = new NumberField(this, 0, "TransactionNumber", "TxnNumber", 2, 2, 0);
      refNumber = new StringField(this, "", "RefNumber", "RefNumber", 1, 1, 2, 20);
      itemLines = new ItemLineList(this, "ItemLine", "ItemGroupLine", "ItemLineRet", "ItemGroupLineRet", 1, 1, 2);
      base.expenseLines = new ExpenseLineList(this, "ExpenseLine", "", "ExpenseLineRet", "", 1, 1, 2);
      memo = new StringField(this, "", "Memo", "Memo", 1, 1, 2, 4095);
      this.tax1Total = new AmountField(this, "", "Tax1Total", "Tax1Total", 1, 1, 2);
      base.tax2Total = new AmountField(this, "", "Tax2Total", "Tax2Total", 1, 1, 2);
      // fbb and the DecimalField stored in the inherited V member both use the ExchangeRate names.
      // Each subclass gives them separate slots.
      fbb = new StringField(this, "", "ExchangeRate", "ExchangeRate", 1, 1, 2);
      ((TransactionBase) this).V = new DecimalField(this, "", "ExchangeRate", "ExchangeRate", 1, 1, 2);
      currencyRef = new ReferenceField(this, "", "Currency", "CurrencyRef", 2, 2, 0);
      // The tax totals and fbb get version bounds here: tax1Total's maximum version is 6.0, while
      // tax2Total's and fbb's is CA3.0.
      this.tax1Total.h("CA2.0");
      base.tax2Total.h("CA2.0");
      fbb.h("CA2.0");
      ((QbField) this.tax1Total).SetMaxVersion("6.0");
      ((QbField) base.tax2Total).SetMaxVersion("CA3.0");
      fbb.SetMaxVersion("CA3.0");
      ((QbField) ((TransactionBase) this).V).h("8.0");
      currencyRef.h("8.0");
      isTaxIncluded = new BoolField(this, false, "IsTaxIncluded", "IsTaxIncluded", 1, 1, 2);
      salesTaxCodeRef = new ReferenceField(this, "", "SalesTaxCode", "SalesTaxCodeRef", 1, 1, 2);
      isTaxIncluded.h("6.0");
      salesTaxCodeRef.h("6.0");
      isTaxIncluded.Mark();
      salesTaxCodeRef.Mark();
      currencyRef.Mark();
      // Both clear flags start as false and are included in the layouts of every subclass that has
      // line lists.
      clearItemLines = new BoolField(this, false, "ClearItemLines", "ClearItemLines", 2, 1, 2);
      clearExpenseLines = new BoolField(this, false, "ClearExpenseLines", "ClearExpenseLines", 2, 1, 2);
    }

    public string l()
    {
      string result = txnId.GetValue();
      return result;
    }

    public string G()
    {
      string result = fbo.GetValue();
      return result;
    }

    public string GetMemo()
    {
      string result = memo.GetValue();
      return result;
    }

    public string T()
    {
      string result = refNumber.GetValue();
      return result;
    }

    /// <summary>
    /// Returns the amount held in t, whose XML element name depends on the subclass that created
    /// it.
    /// </summary>
    public string V()
    {
      string result = t.GetValue();
      return result;
    }

    /// <summary>
    /// Supplies the item-line list's items to the base class; y, K and ItemLineAt all go through
    /// it.
    /// </summary>
    public override ItemList UfP()
    {
      ItemList result = itemLines.GetItems();
      return result;
    }

    public bool GetClearItemLines()
    {
      bool result = clearItemLines.GetValue();
      return result;
    }

    public bool GetClearExpenseLines()
    {
      bool result = clearExpenseLines.GetValue();
      return result;
    }

    public void A(string value)
    {
      fbo.V(value);
    }

    public void M(string value)
    {
      memo.V(value);
    }

    public void O(string value)
    {
      refNumber.V(value);
    }

    public void SetClearItemLines(bool value)
    {
      clearItemLines.ChangeValue(value);
    }

    public void SetClearExpenseLines(bool value)
    {
      clearExpenseLines.ChangeValue(value);
    }

    /// <summary>
    /// Reports the clear-item-lines flag only when an item list exists. With no list it returns
    /// false whatever the flag holds.
    /// </summary>
    public bool y()
    {
      bool result;
      if (this.UfP() == null)
      {
        result = false;
      }
      else
      {
        result = this.GetClearItemLines();
      }
      return result;
    }

    /// <summary>
    /// Acts only on true and only when an item list exists: it sets the flag and empties the list.
    /// Passing false changes neither, so this method cannot turn the flag off.
    /// </summary>
    public void K(bool value)
    {
      if (value && this.UfP() != null)
      {
        this.SetClearItemLines(true);
        this.UfP().Clear();
      }
    }

    /// <summary>
    /// Mirrors y for expense lines, checking the base class's l() where y checks UfP().
    /// </summary>
    public bool x()
    {
      bool result;
      if (base.l() == null)
      {
        result = false;
      }
      else
      {
        result = this.GetClearExpenseLines();
      }
      return result;
    }

    /// <summary>
    /// Like K, sets ClearExpenseLines and empties the list returned by base.l(), but only when
    /// value is true and that list exists.
    /// </summary>
    public void i(bool value)
    {
      if (value && base.l() != null)
      {
        this.SetClearExpenseLines(true);
        base.l().Clear();
      }
    }

    /// <summary>
    /// Matches the request name against known properties. On a read it returns the current value as
    /// text; on a write it applies the request value and returns an empty string. Unmatched names
    /// fall through to base.Config, so a subclass that overrides Config must call this one for
    /// these names to keep working.
    /// </summary>
    protected internal override string Config(ConfigLine request)
    {
      if (request.IsNamed("ClearExpenseLinesFlag"))
      {
        if (request.IsRead())
        {
          // Flags are reported as the literal strings "True" and "False"; writes take the
          // request's boolean through GetBool.
          return this.x() ? "True" : "False";
        }
        this.i(request.GetBool());
        return "";
      }
      if (request.IsNamed("ClearItemLinesFlag"))
      {
        if (request.IsRead())
        {
          return this.y() ? "True" : "False";
        }
        this.K(request.GetBool());
        return "";
      }
      // Item-line requests carry an index. When ItemLineAt finds no line there, reads and writes
      // both return an empty string and nothing changes.
      if (request.IsNamed("ItemLineLinkToTxnId"))
      {
        ItemLine line = this.ItemLineAt(request);
        if (line == null)
        {
          return "";
        }
        if (request.IsRead())
        {
          return line.Uft();
        }
        line.Xq(request.GetValue());
        return "";
      }
      if (request.IsNamed("ItemLineLinkToTxnLineId"))
      {
        ItemLine line = this.ItemLineAt(request);
        if (line == null)
        {
          return "";
        }
        if (request.IsRead())
        {
          return line.Ufv();
        }
        line.XX(request.GetValue());
        return "";
      }
      // Site, location, serial and lot properties accept an ItemLine-prefixed name and a
      // LineItems-prefixed name, and both are routed to the same line accessors.
      if (request.IsNamed("ItemLineInventorySiteName") || request.IsNamed("LineItems.InventorySiteName"))
      {
        ItemLine line = this.ItemLineAt(request);
        if (line == null)
        {
          return "";
        }
        if (request.IsRead())
        {
          return line.Ufa();
        }
        line.XH(request.GetValue());
        return "";
      }
      if (request.IsNamed("ItemLineInventorySiteId") || request.IsNamed("LineItems.InventorySiteId"))
      {
        ItemLine line = this.ItemLineAt(request);
        if (line == null)
        {
          return "";
        }
        if (request.IsRead())
        {
          return line.Ufo();
        }
        line.XE(request.GetValue());
        return "";
      }
      if (request.IsNamed("ItemLineInventorySiteLocationName") || request.IsNamed("LineItems.InventorySiteLocationName"))
      {
        ItemLine line = this.ItemLineAt(request);
        if (line == null)
        {
          return "";
        }
        if (request.IsRead())
        {
          return line.GetInventorySiteLocationName();
        }
        line.p(request.GetValue());
        return "";
      }
      if (request.IsNamed("ItemLineInventorySiteLocationId") || request.IsNamed("LineItems.InventorySiteLocationId"))
      {
        ItemLine line = this.ItemLineAt(request);
        if (line == null)
        {
          return "";
        }
        if (request.IsRead())
        {
          return line.GetInventorySiteLocationId();
        }
        line.D(request.GetValue());
        return "";
      }
      if (request.IsNamed("ItemLineSerialNumber") || request.IsNamed("LineItems.SerialNumber"))
      {
        ItemLine line = this.ItemLineAt(request);
        if (line == null)
        {
          return "";
        }
        if (request.IsRead())
        {
          return line.iE();
        }
        line.An(request.GetValue());
        return "";
      }
      if (request.IsNamed("ItemLineLotNumber") || request.IsNamed("LineItems.LotNumber"))
      {
        ItemLine line = this.ItemLineAt(request);
        if (line == null)
        {
          return "";
        }
        if (request.IsRead())
        {
          return line.iW();
        }
        line.Ap(request.GetValue());
        return "";
      }
      return base.Config(request);
    }

    /// <summary>
    /// Maps the request index to an item line and returns null for a negative or too-large index.
    /// With three lines, index 2 gives the last line and index 3 gives null.
    /// </summary>
    private ItemLine ItemLineAt(ConfigLine request)
    {
      int index = request.GetIndex();
      if (index < 0 || index >= this.itemLines.GetItems().Count)
      {
        return null;
      }
      return (ItemLine) this.itemLines.GetItems()[index];
    }
    #endregion
  }

  /// <summary>
  /// Adds the vendor and accounts payable references. It also creates the transaction date field,
  /// once the shared fields exist.
  /// </summary>
  internal abstract class VendorTxnBase : PurchaseTxnBase
  {
    internal ReferenceField vendorRef;
    internal ReferenceField apAccountRef;

    #region constructor

    public VendorTxnBase(object parent) : base(parent)
    {

    }
    #endregion

    #region methods

    protected internal override void BuildFields()
    {
      base.BuildFields();
      this.vendorRef = new ReferenceField(this, "", "Vendor", "VendorRef", 0, 1, 2);
      this.apAccountRef = new ReferenceField(this, "", "APAccount", "APAccountRef", 1, 1, 2);
      // fbo is created here because PurchaseTxnBase leaves it to subclasses.
      this.fbo = new DateField(this, "", "TransactionDate", "TxnDate", 0, 1, 2);
      this.apAccountRef.h("2.0");
    }

    /// <summary>
    /// Each reference getter and setter pair works on the full name or the list id of the same
    /// ReferenceField, so the name and id setters both act on one reference.
    /// </summary>
    public string GetApAccountName()
    {
      string result = apAccountRef.GetFullName();
      return result;
    }

    public string GetApAccountId()
    {
      string result = apAccountRef.GetListId();
      return result;
    }

    public string GetVendorName()
    {
      string result = this.vendorRef.GetFullName();
      return result;
    }

    public string GetVendorId()
    {
      string result = this.vendorRef.GetListId();
      return result;
    }

    public void SetApAccountName(string value)
    {
      this.apAccountRef.SetFullName(value);
    }

    public void SetApAccountId(string value)
    {
      this.apAccountRef.SetListId(value);
    }

    public void SetVendorName(string value)
    {
      this.vendorRef.SetFullName(value);
    }

    public void SetVendorId(string value)
    {
      this.vendorRef.SetListId(value);
    }
    #endregion
  }

  /// <summary>
  /// Adds due date, terms, link, paid flag and linked transactions to the vendor fields and lays
  /// all of them out in 27 slots.
  /// </summary>
  internal sealed class Bill : VendorTxnBase
  {
    internal DateField dueDate;
    internal ReferenceField termsRef;
    internal StringField linkToTxnId;
    internal BoolField isPaid;

    #region constructor

    /// <summary>
    /// Events come only from a BillEvents component; any other component leaves events unset.
    /// BuildFields runs last so the fields exist before anything reads them.
    /// </summary>
    public Bill(object component, object parent) : base(parent)
    {
      if (component is BillEvents)
      {
        this.events = (BillEvents) component;
      }
      this.BuildFields();
    }
    #endregion

    #region methods

    internal override string GetObjectName()
    {
      string result = "Bill";
      return result;
    }

    /// <summary>
    /// Equals the slot given to expenseLines in BuildFields (20). GetItemLinesIndex likewise
    /// matches itemLines at slot 22, so changing the layout means changing these values too.
    /// </summary>
    internal override int GetAccountLinesIndex()
    {
      int result = 20;
      return result;
    }

    internal override int GetItemLinesIndex()
    {
      int result = 22;
      return result;
    }

    /// <summary>
    /// Runs the base chain first so the shared and vendor fields exist, then allocates 27 slots.
    /// The slot assignments are not written in index order: the index, not the statement order,
    /// fixes each field's position, and all of slots 0 to 26 are filled.
    /// </summary>
    protected internal override void BuildFields()
    {
      base.BuildFields();
      this.fields = new QbField[27];
      this.fieldCount = 27;
      this.dueDate = new DateField(this, "", "DueDate", "DueDate", 1, 1, 2);
      base.t = new AmountField(this, "", "Amount", "AmountDue", 2, 2, 0);
      this.linkToTxnId = new StringField(this, "", "LinkToTxnID", "LinkToTxnID", 1, 2, 2);
      this.termsRef = new ReferenceField(this, "", "Terms", "TermsRef", 1, 1, 2);
      this.isPaid = new BoolField(this, false, "IsPaid", "IsPaid", 2, 2, 0);
      this.isTaxIncluded = new BoolField(this, false, "IsTaxIncluded", "IsTaxIncluded", 1, 1, 2);
      this.salesTaxCodeRef = new ReferenceField(this, "", "SalesTaxCode", "SalesTaxCodeRef", 1, 1, 2);
      this.linkedTxns = new LinkedTxnList(this, "LinkedTxn", "", "LinkedTxn", "", 2, 2, 0);
      this.linkToTxnId.h("4.0");
      this.linkToTxnId.Mark();
      this.fields[0] = this.txnId;
      this.fields[1] = timeCreated;
      this.fields[2] = timeModified;
      this.fields[3] = editSequence;
      this.fields[4] = base.txnNumber;
      this.fields[5] = vendorRef;
      this.fields[7] = fbo;
      this.fields[6] = apAccountRef;
      this.fields[8] = dueDate;
      this.fields[9] = base.t;
      this.fields[10] = currencyRef;
      this.fields[18] = linkToTxnId;
      this.fields[11] = refNumber;
      this.fields[12] = this.termsRef;
      this.fields[13] = memo;
      this.fields[14] = isTaxIncluded;
      this.fields[15] = salesTaxCodeRef;
      this.fields[19] = this.clearExpenseLines;
      this.fields[20] = ((LineTransactionBase) this).expenseLines;
      this.fields[21] = clearItemLines;
      this.fields[22] = base.itemLines;
      this.fields[23] = linkedTxns;
      this.fields[17] = isPaid;
      this.fields[24] = this.tax1Total;
      this.fields[25] = ((TransactionBase) this).tax2Total;
      this.fields[26] = fbb;
      this.fields[16] = ((TransactionBase) this).V;
    }

    /// <summary>
    /// Modifying a bill needs QBXML 3.0 or later; below that it throws code 752.
    /// </summary>
    protected internal override void CheckUpdateSupported()
    {
      if (!((QbxmlSession) this).IsVersionAtLeast("3.0"))
      {
        throw new QbxmlException(752, "QBXMLVersion must be 3.0 or higher to modify bills.");
      }
    }

    public string GetDueDate()
    {
      string result = dueDate.GetValue();
      return result;
    }

    public string GetTermsId()
    {
      string result = termsRef.GetListId();
      return result;
    }

    public string GetTermsName()
    {
      string result = termsRef.GetFullName();
      return result;
    }

    public bool IsPaid()
    {
      bool result = isPaid.GetValue();
      return result;
    }

    public string GetLinkToTxnId()
    {
      string result = linkToTxnId.GetValue();
      return result;
    }

    /// <summary>
    /// Returns the linked transaction items, which this class creates with their own list field and
    /// places in slot 23.
    /// </summary>
    public ItemList x()
    {
      ItemList result = linkedTxns.GetItems();
      return result;
    }

    public void s(string value)
    {
      dueDate.V(value);
    }

    public void SetTermsId(string value)
    {
      termsRef.SetListId(value);
    }

    public void SetTermsName(string value)
    {
      termsRef.SetFullName(value);
    }

    public void Q(string value)
    {
      linkToTxnId.V(value);
    }
    #endregion
  }

  /// <summary>
  /// A bill payment made by check (paymentMethod 0) or by credit card (1). The method chooses the
  /// object name, the add modes of the account and print fields, and the checks made in Add and
  /// CheckUpdateSupported.
  /// </summary>
  internal sealed class BillPayment : TransactionBase
  {
    private StringField txnId;
    private StringField timeCreated;
    private StringField timeModified;
    private StringField editSequence;
    private NumberField txnNumber;
    private ReferenceField payeeEntity;
    private ReferenceField apAccount;
    private DateField txnDate;
    private ReferenceField bankAccount;
    private ReferenceField creditCardAccount;
    private AmountField amount;
    private ReferenceField currency;
    private AmountField amountInHomeCurrency;
    private BoolField isToBePrinted;
    private StringField refNumber;
    private StringField memo;
    private AppliedToTxnList appliedToTxn;
    private AddressField address;
    private AddressField addressBlock;

    /// <summary>
    /// 0 selects Check and 1 CreditCard, as GetObjectName shows. Only gi changes it, and gi rejects
    /// any other value.
    /// </summary>
    private int paymentMethod;
    /// <summary>
    /// Slot of isToBePrinted in fields, recorded by BuildFields and compared in GetSpecialUsage. It
    /// stays -1 until BuildFields runs.
    /// </summary>
    private int toBePrintedIndex = -1;
    
    #region constructor

    public BillPayment(object component, object parent) : base(parent)
    {
      if (component is BillPaymentEvents)
      {
        this.events = (BillPaymentEvents) component;
      }
      this.BuildFields();
    }
    #endregion

    #region methods

    /// <summary>
    /// paymentMethod 0 yields "BillPaymentCheck"; any other value yields "BillPaymentCreditCard".
    /// </summary>
    internal override string GetObjectName()
    {
      string result = "BillPayment" + (this.l() == 0 ? "Check" : "CreditCard");
      return result;
    }

    /// <summary>
    /// Both line indexes are -1 because this transaction's fields include no expense or item line
    /// lists.
    /// </summary>
    internal override int GetAccountLinesIndex()
    {
      int result = -1;
      return result;
    }

    internal override int GetItemLinesIndex()
    {
      int result = -1;
      return result;
    }

    /// <summary>
    /// Unlike the purchase classes, slots follow statement order. fieldCount is reset to 0 and used
    /// as a running index, and it ends at 20, which matches the array size.
    /// </summary>
    protected internal override void BuildFields()
    {
      this.fields = new QbField[20];
      this.fieldCount = 20;
      this.txnId = new StringField(this, "", "Id", "TxnID", 2, 0, 0);
      this.timeCreated = new StringField(this, "", "TimeCreated", "TimeCreated", 2, 2, 0);
      this.timeModified = new StringField(this, "", "TimeModified", "TimeModified", 2, 2, 0);
      this.editSequence = new StringField(this, "", "EditSequence", "EditSequence", 2, 0, 0);
      this.txnNumber = new NumberField(this, 0, "TransactionNumber", "TxnNumber", 2, 2, 0);
      this.payeeEntity = new ReferenceField(this, "", "PayeeEntity", "PayeeEntityRef", 0, 2, 2);
      this.apAccount = new ReferenceField(this, "", "APAccount", "APAccountRef", 1, 2, 2);
      this.txnDate = new DateField(this, "", "TxnDate", "TxnDate", 1, 1, 2);
      this.bankAccount = new ReferenceField(this, "", "BankAccount", "BankAccountRef", 0, 1, 0);
      this.creditCardAccount = new ReferenceField(this, "", "CreditCardAccount", "CreditCardAccountRef", 0, 2, 2);
      this.amount = new AmountField(this, "", "Amount", "Amount", 2, 1, 2);
      this.currency = new ReferenceField(this, "", "Currency", "CurrencyRef", 2, 2, 0);
      this.amountInHomeCurrency = new AmountField(this, "", "AmountInHomeCurrency", "AmountInHomeCurrency", 2, 2, 0);
      base.V = new DecimalField(this, "", "ExchangeRate", "ExchangeRate", 1, 1, 2);
      this.isToBePrinted = new BoolField(this, false, "IsToBePrinted", "IsToBePrinted", 1, 3, 2);
      this.refNumber = new StringField(this, "", "RefNumber", "RefNumber", 1, 1, 2);
      this.memo = new StringField(this, "", "Memo", "Memo", 1, 1, 2);
      this.address = new AddressField(this, "", "Address", "Address", 2, 2, 0);
      this.addressBlock = new AddressField(this, "", "AddressBlock", "AddressBlock", 2, 2, 0);
      this.appliedToTxn = new AppliedToTxnList(this, "AppliedToTxn", "", "AppliedToTxnRet", "", 0, 1, 2);
      this.addressBlock.V(true);
      ((QbField) base.V).h("8.0");
      this.currency.h("8.0");
      this.currency.Mark();
      this.amountInHomeCurrency.h("8.0");
      this.fieldCount = 0;
      this.fields[this.fieldCount++] = this.txnId;
      this.fields[this.fieldCount++] = this.timeCreated;
      this.fields[this.fieldCount++] = this.timeModified;
      this.fields[this.fieldCount++] = this.editSequence;
      this.fields[this.fieldCount++] = this.txnNumber;
      this.fields[this.fieldCount++] = this.payeeEntity;
      this.fields[this.fieldCount++] = this.apAccount;
      this.fields[this.fieldCount++] = this.txnDate;
      this.fields[this.fieldCount++] = this.bankAccount;
      this.fields[this.fieldCount++] = this.creditCardAccount;
      this.fields[this.fieldCount++] = this.amount;
      this.fields[this.fieldCount++] = this.currency;
      this.fields[this.fieldCount++] = this.amountInHomeCurrency;
      this.fields[this.fieldCount++] = base.V;
      this.fields[this.fieldCount++] = this.isToBePrinted;
      // fieldCount is 15 right after isToBePrinted is stored, so toBePrintedIndex becomes 14.
      this.toBePrintedIndex = this.fieldCount - 1;
      this.fields[this.fieldCount++] = this.refNumber;
      this.fields[this.fieldCount++] = this.memo;
      this.fields[this.fieldCount++] = this.appliedToTxn;
      this.fields[this.fieldCount++] = this.address;
      this.fields[this.fieldCount++] = this.addressBlock;
      // The payment method (Check at first) outlives the reset after each response.
      this.gi(this.paymentMethod);
    }

    /// <summary>
    /// Modification needs QBXML 6.0 or later (code 752) and the Check method (code 421), so a
    /// credit card payment always fails the second test.
    /// </summary>
    protected internal override void CheckUpdateSupported()
    {
      if (!((QbxmlSession) this).IsVersionAtLeast("6.0"))
      {
        throw new QbxmlException(752, "QBXMLVersion must be 6.0 or higher to modify BillPayments.");
      }
      if (this.l() != 0)
      {
        throw new QbxmlException(421, "Updates are only allowed for the 'Check' PaymentMethod.");
      }
    }

    /// <summary>
    /// Versions below 2.0 throw code 752 before the base class records anything, so the earlier
    /// version stays in place.
    /// </summary>
    public override void SetQbxmlVersion(string version)
    {
      if (!QbxmlSession.IsVersionAtLeast(version, "2.0"))
      {
        throw new QbxmlException(752, "The BillPayment component requires that QBXMLVersion be 2.0 or higher.");
      }
      base.SetQbxmlVersion(version);
    }

    /// <summary>
    /// For check payments, Add throws code 201 before base.Add unless IsToBePrinted or RefNumber
    /// has a value. Credit card payments go straight to base.Add.
    /// </summary>
    public override void Add()
    {
      if (this.l() == 0)
      {
        if (!(this.isToBePrinted.HasValue() || this.refNumber.HasValue()))
        {
          throw new QbxmlException(201, "You must set IsToBePrinted or RefNumber when adding Bill Payment Check transactions.");
        }
      }
      base.Add();
    }

    /// <summary>
    /// Changes the usage reported for the isToBePrinted slot only. In mode 1 with RefNumber set it
    /// returns 2; in mode 1 without RefNumber, or in any other mode, it returns 1. Every other slot
    /// uses the base rule.
    /// </summary>
    protected internal override int GetSpecialUsage(int index, int mode)
    {
      int result;
      if (index == this.toBePrintedIndex)
      {
        if (mode == 1 && this.refNumber.HasValue())
        {
          result = 2;
        }
        else
        {
          result = 1;
        }
      }
      else
      {
        result = base.GetSpecialUsage(index, mode);
      }
      return result;
    }

    public int l()
    {
      int result = this.paymentMethod;
      return result;
    }

    public string GetTxnId()
    {
      string result = this.txnId.GetValue();
      return result;
    }

    public string u()
    {
      string result = this.apAccount.GetListId();
      return result;
    }

    public string T()
    {
      string result = this.apAccount.GetFullName();
      return result;
    }

    public string V()
    {
      string result = this.bankAccount.GetListId();
      return result;
    }

    public string i()
    {
      string result = this.bankAccount.GetFullName();
      return result;
    }

    public string h()
    {
      string result = this.creditCardAccount.GetListId();
      return result;
    }

    public string y()
    {
      string result = this.creditCardAccount.GetFullName();
      return result;
    }

    public bool IsToBePrinted()
    {
      bool result = this.isToBePrinted.GetValue();
      return result;
    }

    public string GetMemo()
    {
      string result = this.memo.GetValue();
      return result;
    }

    public string D()
    {
      string result = this.payeeEntity.GetListId();
      return result;
    }

    public string F()
    {
      string result = this.payeeEntity.GetFullName();
      return result;
    }

    public string M()
    {
      string result = this.refNumber.GetValue();
      return result;
    }

    public string GetTxnDate()
    {
      string result = this.txnDate.GetValue();
      return result;
    }

    public string GetAmount()
    {
      string result = this.amount.GetValue();
      return result;
    }

    public string WG()
    {
      string result = this.address.z();
      return result;
    }

    public string GetAmountInHomeCurrency()
    {
      string result = this.amountInHomeCurrency.GetValue();
      return result;
    }

    public void i(string value)
    {
      this.apAccount.SetListId(value);
    }

    public void J(string value)
    {
      this.apAccount.SetFullName(value);
    }

    public void T(string value)
    {
      this.bankAccount.SetListId(value);
    }

    public void p(string value)
    {
      this.bankAccount.SetFullName(value);
    }

    public void u(string value)
    {
      this.creditCardAccount.SetListId(value);
    }

    public void e(string value)
    {
      this.creditCardAccount.SetFullName(value);
    }

    /// <summary>
    /// For check payments, setting IsToBePrinted also resets RefNumber's text from its own e()
    /// value, so the two fields are updated together.
    /// </summary>
    public void r(bool value)
    {
      this.isToBePrinted.ChangeValue(value);
      if (this.paymentMethod == 0)
      {
        this.refNumber.SetText(this.refNumber.e());
      }
    }

    public void SetMemo(string value)
    {
      this.memo.ChangeValue(value);
    }

    public void y(string value)
    {
      this.payeeEntity.SetListId(value);
    }

    public void V(string value)
    {
      this.payeeEntity.SetFullName(value);
    }

    /// <summary>
    /// For check payments, setting RefNumber also calls h() on isToBePrinted, which pairs with the
    /// update made by r.
    /// </summary>
    public void D(string value)
    {
      this.refNumber.ChangeValue(value);
      if (this.paymentMethod == 0)
      {
        this.isToBePrinted.h();
      }
    }

    public void SetTxnDate(string value)
    {
      this.txnDate.ChangeValue(value);
    }

    /// <summary>
    /// Sets the add modes of the bank account, credit card account, RefNumber and IsToBePrinted to
    /// suit the method; methods 0 and 1 swap the two account fields between modes 0 and 2. Any
    /// other value throws code 104 before paymentMethod is assigned, so the earlier method and its
    /// modes stay in effect.
    /// </summary>
    public void gi(int method)
    {
      switch (method)
      {
      case 0:
        this.bankAccount.SetAddMode(0);
        this.creditCardAccount.SetAddMode(2);
        this.refNumber.SetAddMode(1);
        this.isToBePrinted.SetAddMode(1);
        break;
      case 1:
        this.bankAccount.SetAddMode(2);
        this.creditCardAccount.SetAddMode(0);
        this.refNumber.SetAddMode(0);
        this.isToBePrinted.SetAddMode(2);
        break;
      default:
        throw new QbxmlException(104, "Invalid value for PaymentMethod.");
      }
      this.paymentMethod = method;
    }

    public ItemList WT()
    {
      ItemList result = this.appliedToTxn.GetItems();
      return result;
    }

    /// <summary>
    /// Hands the parser to the applied-to list first and then to the base class's parsing.
    /// </summary>
    protected internal override void ParseOtherElements(ExpandedXmlStreamParser parser)
    {
      this.appliedToTxn.G(parser);
      base.ParseOtherElements(parser);
    }

    /// <summary>
    /// AppliedToAggregate reads or writes the text of one applied-to entry by index. An
    /// out-of-range index returns "" and ignores a write. AmountInHomeCurrency is answered here
    /// only on reads, so a write with that name goes on to base.Config.
    /// </summary>
    protected internal override string Config(ConfigLine request)
    {
      if (request.IsNamed("AppliedToAggregate"))
      {
        int index = request.GetIndex();
        if (index < 0 || index >= this.appliedToTxn.GetItems().Count)
        {
          return "";
        }
        AppliedToTxn applied = (AppliedToTxn) this.appliedToTxn.GetItems()[index];
        if (request.IsRead())
        {
          return applied.GetText();
        }
        applied.N(request.GetValue());
        return "";
      }
      if (request.IsNamed("AmountInHomeCurrency") && request.IsRead())
      {
        return this.GetAmountInHomeCurrency();
      }
      return base.Config(request);
    }
    #endregion
  }

  /// <summary>
  /// Shared layout for credit card charges and credits: 22 slots, with expense lines at 16 and item
  /// lines at 18, matching the two index overrides.
  /// </summary>
  internal abstract class CardTxnBase : PurchaseTxnBase
  {
    internal ReferenceField payeeEntityRef;
    internal ReferenceField accountRef;

    #region constructor

    /// <summary>
    /// BuildFields is called in this base constructor, so CreditCardCharge and CreditCardCredit do
    /// not call it. It runs before their constructor bodies do.
    /// </summary>
    public CardTxnBase(object parent) : base(parent)
    {
      this.BuildFields();
    }
    #endregion

    #region methods

    internal override int GetAccountLinesIndex()
    {
      int result = 16;
      return result;
    }

    internal override int GetItemLinesIndex()
    {
      int result = 18;
      return result;
    }

    /// <summary>
    /// The array is allocated before base.BuildFields, which only creates field objects. The slot
    /// assignments have to come after it because they read the references it sets, and slots 0 to
    /// 21 are all filled.
    /// </summary>
    protected internal override void BuildFields()
    {
      this.fields = new QbField[22];
      this.fieldCount = 22;
      base.BuildFields();
      this.payeeEntityRef = new ReferenceField(this, "", "Payee", "PayeeEntityRef", 1, 1, 2);
      this.accountRef = new ReferenceField(this, "", "Account", "AccountRef", 0, 1, 2);
      this.fbo = new DateField(this, "", "TransactionDate", "TxnDate", 1, 1, 2);
      this.t = new AmountField(this, "", "Amount", "Amount", 2, 2, 0);
      this.fields[0] = this.txnId;
      this.fields[4] = txnNumber;
      this.fields[6] = payeeEntityRef;
      this.fields[5] = this.accountRef;
      this.fields[10] = this.refNumber;
      this.fields[7] = this.fbo;
      this.fields[15] = this.clearExpenseLines;
      this.fields[16] = ((LineTransactionBase) this).expenseLines;
      this.fields[17] = this.clearItemLines;
      this.fields[18] = this.itemLines;
      this.fields[8] = t;
      this.fields[9] = currencyRef;
      this.fields[11] = memo;
      this.fields[12] = this.isTaxIncluded;
      this.fields[13] = this.salesTaxCodeRef;
      this.fields[1] = this.timeCreated;
      this.fields[2] = this.timeModified;
      this.fields[3] = this.editSequence;
      this.fields[19] = this.tax1Total;
      this.fields[20] = ((TransactionBase) this).tax2Total;
      this.fields[21] = this.fbb;
      this.fields[14] = ((TransactionBase) this).V;
    }

    /// <summary>
    /// Modifying a card transaction needs QBXML 6.0 or later; below that it throws code 752.
    /// </summary>
    protected internal override void CheckUpdateSupported()
    {
      if (!((QbxmlSession) this).IsVersionAtLeast("6.0"))
      {
        throw new QbxmlException(752, "QBXMLVersion must be 6.0 or higher to modify Credit Card transactions.");
      }
    }

    public string GetPayeeEntityName()
    {
      string result = this.payeeEntityRef.GetFullName();
      return result;
    }

    public string GetPayeeEntityId()
    {
      string result = this.payeeEntityRef.GetListId();
      return result;
    }

    public string GetAccountName()
    {
      string result = this.accountRef.GetFullName();
      return result;
    }

    public string GetAccountId()
    {
      string result = this.accountRef.GetListId();
      return result;
    }

    public void SetPayeeEntityName(string value)
    {
      this.payeeEntityRef.SetFullName(value);
    }

    public void SetPayeeEntityId(string value)
    {
      this.payeeEntityRef.SetListId(value);
    }

    public void SetAccountName(string value)
    {
      this.accountRef.SetFullName(value);
    }

    public void SetAccountId(string value)
    {
      this.accountRef.SetListId(value);
    }
    #endregion
  }

  /// <summary>
  /// Supplies only the object name; fields, layout and behaviour come from CardTxnBase.
  /// </summary>
  internal sealed class CreditCardCharge : CardTxnBase
  {
    #region constructor

    public CreditCardCharge(object component, object parent) : base(parent)
    {
    }
    #endregion

    #region methods

    internal override string GetObjectName()
    {
      string result = "CreditCardCharge";
      return result;
    }
    #endregion
  }

  /// <summary>
  /// Same as CreditCardCharge except for the object name.
  /// </summary>
  internal sealed class CreditCardCredit : CardTxnBase
  {
    #region constructor

    public CreditCardCredit(object component, object parent) : base(parent)
    {
    }
    #endregion

    #region methods

    internal override string GetObjectName()
    {
      string result = "CreditCardCredit";
      return result;
    }
    #endregion
  }

  /// <summary>
  /// A group of TxnID and Amount sub-fields that is written inside ApplyCheckToTxnAdd tags when
  /// adding and ApplyCheckToTxnMod tags when modifying.
  /// </summary>
  internal sealed class ApplyCheckToTxnField : QbFieldGroup
  {
    internal AmountField amount;
    internal StringField txnId;

    #region constructor

    public ApplyCheckToTxnField(object owner, string name, string xmlName, int access, int addUsage, int modUsage) : base(owner, name, xmlName, access, addUsage, modUsage)
    {
      // The names "TxnID" and "Amount" are the keys Check.Config passes to GetFieldText and
      // SetFieldText, so renaming them here breaks those requests.
      this.txnId = new StringField(this, "", "TxnID", "TxnID", 0, 0, 2);
      this.amount = new AmountField(this, "", "Amount", "Amount", 1, 1, 2);
      // The sub-fields are stored in o in the order TxnID, then Amount, with fieldCount used as
      // the running index.
      this.o = new QbField[2];
      this.o[this.fieldCount++] = txnId;
      this.o[this.fieldCount++] = this.amount;
      this.h("7.0");
      this.Mark();
    }
    #endregion

    #region methods

    public override string GetAddOpenTag()
    {
      string result = "<ApplyCheckToTxnAdd>";
      return result;
    }

    public override string GetAddCloseTag()
    {
      string result = "</ApplyCheckToTxnAdd>";
      return result;
    }

    public override string GetModOpenTag()
    {
      string result = "<ApplyCheckToTxnMod>";
      return result;
    }

    public override string GetModCloseTag()
    {
      string result = "</ApplyCheckToTxnMod>";
      return result;
    }
    #endregion
  }

  /// <summary>
  /// Adds payee, account, address, print flag and the apply-to-transaction group to the shared
  /// fields, in 25 slots with expense lines at 19 and item lines at 21.
  /// </summary>
  internal sealed class Check : PurchaseTxnBase
  {
    internal ReferenceField payeeEntityRef;
    internal ReferenceField accountRef;
    internal AddressField address;
    internal BoolField isToBePrinted;
    internal BoolField isTaxIncluded;
    internal ReferenceField salesTaxCodeRef;
    internal ApplyCheckToTxnField applyCheckToTxn;

    #region constructor

    public Check(object component, object parent) : base(parent)
    {
      if (component is CheckEvents)
      {
        this.events = (CheckEvents) component;
      }
      this.BuildFields();
    }
    #endregion

    #region methods

    internal override string GetObjectName()
    {
      string result = "Check";
      return result;
    }

    internal override int GetAccountLinesIndex()
    {
      int result = 19;
      return result;
    }

    internal override int GetItemLinesIndex()
    {
      int result = 21;
      return result;
    }

    /// <summary>
    /// Runs the shared BuildFields first, then creates fbo and t, which PurchaseTxnBase leaves to
    /// subclasses, and fills all of slots 0 to 24. The apply-to group sits at slot 17.
    /// </summary>
    protected internal override void BuildFields()
    {
      base.BuildFields();
      this.fields = new QbField[25];
      this.fieldCount = 25;
      this.payeeEntityRef = new ReferenceField(this, "", "Payee", "PayeeEntityRef", 1, 1, 2);
      this.accountRef = new ReferenceField(this, "", "Account", "AccountRef", 0, 1, 2);
      t = new AmountField(this, "", "Amount", "Amount", 2, 2, 0);
      this.address = new AddressField(this, "", "Address", "Address", 1, 1, 2);
      this.isToBePrinted = new BoolField(this, false, "IsToBePrinted", "IsToBePrinted", 1, 1, 2);
      this.fbo = new DateField(this, "", "TransactionDate", "TxnDate", 0, 1, 2);
      this.salesTaxCodeRef = new ReferenceField(this, "", "SalesTaxCode", "SalesTaxCodeRef", 1, 1, 2);
      this.isTaxIncluded = new BoolField(this, false, "IsTaxIncluded", "IsTaxIncluded", 1, 1, 2);
      this.applyCheckToTxn = new ApplyCheckToTxnField(this, "ApplyCheckToTxn", "ApplyCheckToTxn", 1, 1, 2);
      this.isTaxIncluded.h("6.0");
      this.salesTaxCodeRef.h("6.0");
      this.applyCheckToTxn.h("7.0");
      this.address.Mark();
      this.salesTaxCodeRef.Mark();
      this.isTaxIncluded.Mark();
      this.applyCheckToTxn.Mark();
      this.fields[0] = this.txnId;
      this.fields[1] = timeCreated;
      this.fields[2] = base.timeModified;
      this.fields[3] = editSequence;
      this.fields[4] = base.txnNumber;
      this.fields[6] = payeeEntityRef;
      this.fields[8] = this.fbo;
      this.fields[5] = accountRef;
      this.fields[9] = t;
      this.fields[10] = currencyRef;
      this.fields[18] = this.clearExpenseLines;
      this.fields[19] = ((LineTransactionBase) this).expenseLines;
      this.fields[20] = this.clearItemLines;
      this.fields[21] = itemLines;
      this.fields[12] = address;
      this.fields[11] = memo;
      this.fields[7] = this.refNumber;
      this.fields[14] = this.isTaxIncluded;
      this.fields[15] = this.salesTaxCodeRef;
      this.fields[13] = isToBePrinted;
      this.fields[22] = this.tax1Total;
      this.fields[23] = ((TransactionBase) this).tax2Total;
      this.fields[24] = fbb;
      this.fields[16] = ((TransactionBase) this).V;
      this.fields[17] = this.applyCheckToTxn;
    }

    /// <summary>
    /// Modifying a check needs QBXML 6.0 or later; below that it throws code 752.
    /// </summary>
    protected internal override void CheckUpdateSupported()
    {
      if (!((QbxmlSession) this).IsVersionAtLeast("6.0"))
      {
        throw new QbxmlException(752, "QBXMLVersion must be 6.0 or higher to modify Checks.");
      }
    }

    public string GetPayeeEntityName()
    {
      string result = this.payeeEntityRef.GetFullName();
      return result;
    }

    public string GetPayeeEntityId()
    {
      string result = this.payeeEntityRef.GetListId();
      return result;
    }

    public string GetAccountName()
    {
      string result = this.accountRef.GetFullName();
      return result;
    }

    public string GetAccountId()
    {
      string result = this.accountRef.GetListId();
      return result;
    }

    public string p()
    {
      string result = this.address.z();
      return result;
    }

    public bool IsToBePrinted()
    {
      bool result = this.isToBePrinted.GetValue();
      return result;
    }

    public void SetPayeeEntityName(string value)
    {
      this.payeeEntityRef.SetFullName(value);
    }

    public void SetPayeeEntityId(string value)
    {
      this.payeeEntityRef.SetListId(value);
    }

    public void SetAccountName(string value)
    {
      this.accountRef.SetFullName(value);
    }

    public void SetAccountId(string value)
    {
      this.accountRef.SetListId(value);
    }

    public void i(string value)
    {
      this.address.ii(value);
    }

    public void SetToBePrinted(bool value)
    {
      this.isToBePrinted.ChangeValue(value);
    }

    /// <summary>
    /// ApplyCheckToTxnId and ApplyCheckToTxnAmount reach the group's sub-fields by name; every
    /// other name goes to PurchaseTxnBase.Config, which handles the item-line and clear-flag
    /// requests.
    /// </summary>
    protected internal override string Config(ConfigLine request)
    {
      string result;
      if (request.IsNamed("ApplyCheckToTxnId"))
      {
        if (request.IsRead())
        {
          result = this.applyCheckToTxn.GetFieldText("TxnID");
        }
        else
        {
          this.applyCheckToTxn.SetFieldText("TxnID", request.GetValue());
          result = "";
        }
      }
      else
      {
        if (request.IsNamed("ApplyCheckToTxnAmount"))
        {
          if (request.IsRead())
          {
            result = this.applyCheckToTxn.GetFieldText("Amount");
          }
          else
          {
            this.applyCheckToTxn.SetFieldText("Amount", request.GetValue());
            result = "";
          }
        }
        else
        {
          result = base.Config(request);
        }
      }
      return result;
    }
    #endregion
  }
  /// <summary>
  /// Holds a parsed list of subscribed services. ToXml, HasValue and GetText report nothing, so
  /// data only enters through SetText and only leaves through N.
  /// </summary>
  internal sealed class SubscribedServicesField : QbField
  {
    private ItemList subscribedServices = new ItemList();

    #region constructor

    internal SubscribedServicesField(object owner, string name, string xmlName, int access, int addUsage, int modUsage) : base(owner, name, xmlName, access, addUsage, modUsage)
    {

    }
    #endregion

    #region methods

    internal override string ToXml()
    {
      string result = "";
      return result;
    }

    internal override bool HasValue()
    {
      bool result = false;
      return result;
    }

    internal override string GetText()
    {
      string result = "";
      return result;
    }

    internal override void SetText(string value)
    {
      // The old list is replaced before parsing starts, so a failed parse never leaves earlier
      // services in place.
      this.subscribedServices = new ItemList();
      // A ComponentException during parsing is caught and dropped. Services added before the
      // failure stay in the new list, and the others are lost without an error.
      try
      {
        ExpandedXmlStreamParser parser = new ExpandedXmlStreamParser();
        parser.SetBuildDom(true);
        // Wrapping the value in a SubscribedServices root lets a fragment of several sibling
        // service elements parse as one document.
        parser.Parse("<SubscribedServices>" + value + "</SubscribedServices>");
        parser.SelectPath("/SubscribedServices");
        ItemList services = parser.GetChildren();
        for (int serviceIndex = 0; serviceIndex < services.Count; serviceIndex++)
        {
          ItemList elements = ((ParsedElement) services[serviceIndex]).GetChildren();
          // A missing Name, Domain or ServiceStatus element leaves that value as "", a repeated
          // one keeps its last text, and other elements are ignored.
          string serviceName = "";
          string domain = "";
          string status = "";
          for (int elementIndex = 0; elementIndex < elements.Count; elementIndex++)
          {
            ParsedElement element = (ParsedElement) elements[elementIndex];
            if (element.GetName().Equals("Name"))
            {
              serviceName = element.GetText();
            }
            else if (element.GetName().Equals("Domain"))
            {
              domain = element.GetText();
            }
            else if (element.GetName().Equals("ServiceStatus"))
            {
              status = element.GetText();
            }
          }
          // Every child of the root becomes a service, even one with none of the three elements.
          // For example, "<S><Name>A</Name><ServiceStatus>Active</ServiceStatus></S>" gives one
          // service ("A", "", "Active").
          this.subscribedServices.Add(new SubscribedService(serviceName, domain, status));
        }
      }
      catch (ComponentException)
      {
      }
    }

    /// <summary>
    /// Returns the list object held now. SetText replaces that object, so a caller keeping an
    /// earlier result will not see later parses.
    /// </summary>
    public ItemList N()
    {
      ItemList result = subscribedServices;
      return result;
    }
    #endregion
  }
}
