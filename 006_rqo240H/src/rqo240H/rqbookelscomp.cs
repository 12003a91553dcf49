/*
 * Defines transaction components that turn header fields and line collections into XML request
 * fragments and read them back. TransactionBase supplies the query and delete wrappers and maps
 * config names. It also hands nested line elements to collections that it finds by index in the
 * fields array. InventoryAdjustment fills that array in BuildFields, answers the index queries,
 * and routes indexed Adjustments.* config names to InventoryAdjustmentLine entries, whose ToXml
 * chooses between the add and modify element shapes. AppliedToTxn renders one applied-to entry.
 * LineTransactionBase adds expense lines and indexed lookups into an item-line collection that
 * subclasses supply.
 */
using System;

namespace rqo240H
{
  /// <summary>
  /// Subclasses report where their account-line and item-line collections sit in the fields array,
  /// or -1 for none. This class uses those positions to parse nested line elements. It also wraps
  /// requests around GetObjectName and maps transaction-level config names onto the base
  /// component's names.
  /// </summary>
  internal abstract class TransactionBase: QbxmlComponent
  {
    /// <summary>
    /// Stays null unless a subclass assigns it; ParseOtherElements forwards the parser to it only
    /// when it is set.
    /// </summary>
    protected internal LinkedTxnList linkedTxns=null;
    public AmountField tax1Total;
    public AmountField tax2Total;
    public StringField fbb;
    public DecimalField V;
    /// <summary>
    /// Starts false and is read through l(); when true, GetQueryEnd adds IncludeLinkedTxns to the
    /// query request.
    /// </summary>
    public bool f=false;
    /// <summary>
    /// Starts true and is read through G(); while it is true and the session is not online,
    /// GetQueryEnd adds IncludeLineItems.
    /// </summary>
    public bool U=true;
    /// <summary>
    /// Both index methods return a position in fields, or -1 when there is no such collection.
    /// ParseOtherElements and the indexed-field lookups test for -1 before indexing and casting.
    /// </summary>
    internal abstract int GetAccountLinesIndex();
    internal abstract int GetItemLinesIndex();
    public TransactionBase(object owner): base(owner)
    {
    }
    public void i(bool value)
    {
      f=value;
    }
    public bool l()
    {
      bool result=f;
      return result;
    }
    public void J(bool value)
    {
      U=value;
    }
    public bool G()
    {
      bool result=U;
      return result;
    }
    protected internal override void ParseOtherElements(ExpandedXmlStreamParser target)
    {
      // Collections get the parser in a fixed order: account lines, then item lines, then linked
      // transactions. The cast to LineList assumes the slot at the reported index holds a line
      // list.
      if(GetAccountLinesIndex()!=-1)
      {
        ((LineList)fields[GetAccountLinesIndex()]).G(target);
      }
      if(GetItemLinesIndex()!=-1)
      {
        ((LineList)fields[GetItemLinesIndex()]).G(target);
      }
      if(linkedTxns!=null)
      {
        linkedTxns.G(target);
      }
    }
    /// <summary>
    /// GetDeleteStart and GetDeleteEnd bracket the delete body. For InventoryAdjustment the start
    /// is &lt;TxnDelRq&gt;&lt;TxnDelType&gt;InventoryAdjustment&lt;/TxnDelType&gt;.
    /// </summary>
    internal override string GetDeleteStart()
    {
      string result="<TxnDelRq><TxnDelType>"+GetObjectName()+"</TxnDelType>";
      return result;
    }
    internal override string GetDeleteEnd()
    {
      string result="</TxnDelRq>";
      return result;
    }
    /// <summary>
    /// Leaves TxnID open; GetQueryEnd closes it, so whatever is written between the two calls
    /// becomes the TxnID value.
    /// </summary>
    internal override string GetQueryStart()
    {
      string result="<"+GetObjectName()+"QueryRq><TxnID>";
      return result;
    }
    internal override string GetQueryEnd()
    {
      // Example trace: an offline session at version 2.0 or higher, with U true and f false, gives
      // </TxnID><IncludeLineItems>true</IncludeLineItems>. That is followed by the include-return
      // elements, <OwnerID>0</OwnerID>, and for an InventoryAdjustment the closing
      // </InventoryAdjustmentQueryRq>.
      string request="</TxnID>";
      if(!IsOnline()&&G())
      {
        request+="<IncludeLineItems>true</IncludeLineItems>";
      }
      if(l())
      {
        request+="<IncludeLinkedTxns>true</IncludeLinkedTxns>";
      }
      request+=GetIncludeRetElements();
      // OwnerID is added only when the session is not online and passes the 2.0 version check. It
      // always follows the include-return elements.
      if(((QbxmlSession)this).IsVersionAtLeast("2.0")&&!IsOnline())
      {
        request+="<OwnerID>0</OwnerID>";
      }
      request=request+"</"+GetObjectName()+"QueryRq>";
      string result=(request);
      return result;
    }
    /// <summary>
    /// Transaction-specific names are rewritten into base names or handled here (ExchangeRate); any
    /// other name goes straight to base.Config.
    /// </summary>
    protected internal override string Config(ConfigLine field)
    {
      if(field.IsNamed("TransactionId"))
      {
        if(field.IsRead())
        {
          ConfigLine idField=new ConfigLine("Id");
          string result=(base.Config(idField));
          return result;
        }
        else
        {
          // A write of TransactionId with value 123 is re-issued as the config line Id=123, so
          // transaction ids and the base Id share one storage path.
          ConfigLine idAssignment=new ConfigLine("Id="+field.GetValue());
          string result=(base.Config(idAssignment));
          return result;
        }
      }
      else
      {
        if(field.IsNamed("ro-TransactionId"))
        {
          if(field.IsRead())
          {
            ConfigLine readOnlyIdField=new ConfigLine("ro-Id");
            string result=(base.Config(readOnlyIdField));
            return result;
          }
          else
          {
            // ro-TransactionId maps to ro-Id in the same way, keeping the read-only prefix.
            ConfigLine readOnlyIdAssignment=new ConfigLine("ro-Id="+field.GetValue());
            string result=(base.Config(readOnlyIdAssignment));
            return result;
          }
        }
        else
        {
          if(field.IsNamed("ExchangeRate"))
          {
            if(field.IsRead())
            {
              string result=(V.GetValue());
              return result;
            }
            else
            {
              // A write updates V and, when fbb exists, copies the same text into fbb so the two
              // stay in step; a read returns only V.
              V.ChangeValue(field.GetValue());
              if(fbb!=null)
              {
                fbb.V(field.GetValue());
              }
              string result=("");
              return result;
            }
          }
        }
      }
      string baseResult=(base.Config(field));
      return baseResult;
    }
  }
  /// <summary>
  /// Inventory adjustment transaction. It holds header fields plus a list of
  /// InventoryAdjustmentLine entries. Setting a qbXML version needs 2.0 or higher, and updating
  /// needs 9.0. Its lines are reached through indexed Adjustments.* config names.
  /// </summary>
  internal sealed class InventoryAdjustment: TransactionBase
  {
    private StringField txnId;
    private StringField timeCreated;
    private StringField timeModified;
    private StringField editSequence;
    private NumberField txnNumber;
    private ReferenceField account;
    private ReferenceField inventorySite;
    private DateField txnDate;
    private StringField refNumber;
    private ReferenceField customer;
    private ReferenceField classRef;
    private StringField memo;
    /// <summary>
    /// adjustmentLinesIndex records where BuildFields stored this list in fields.
    /// </summary>
    private InventoryAdjustmentLineList adjustmentLines;
    private int adjustmentLinesIndex;
    internal override string GetObjectName()
    {
      string result="InventoryAdjustment";
      return result;
    }
    /// <summary>
    /// The context becomes the event sink only when it is an InventoryAdjustmentEvents. BuildFields
    /// must run here, because every getter and setter dereferences the fields it creates.
    /// </summary>
    public InventoryAdjustment(object context, object owner): base(owner)
    {
      if(context is InventoryAdjustmentEvents)
      {
        events=(InventoryAdjustmentEvents)context;
      }
      BuildFields();
    }
    protected internal override void BuildFields()
    {
      // Thirteen slots match the thirteen assignments below; adding a field means enlarging this
      // array and keeping GetItemLinesIndex pointing at the adjustment line collection.
      fields=new QbField[13];
      txnId = new StringField(this, "", "Id", "TxnID", 2, 0, 0);
      timeCreated = new StringField(this, "", "TimeCreated", "TimeCreated", 2, 2, 0);
      timeModified = new StringField(this, "", "TimeModified", "TimeModified", 2, 2, 0);
      editSequence = new StringField(this, "", "EditSequence", "EditSequence", 2, 0, 2, 16);
      txnNumber = new NumberField(this, 0, "TransactionNumber", "TxnNumber", 2, 2, 0);
      // Creation order differs from storage order below. The site reference is created before the
      // date but stored after refNumber, at index 8, and Update depends on that layout.
      account = new ReferenceField(this, "", "Account", "AccountRef", 0, 1, 2);
      inventorySite = new ReferenceField(this, "", "InventorySite", "InventorySiteRef", 1, 1, 2);
      txnDate = new DateField(this, "", "TransactionDate", "TxnDate", 1, 1, 2);
      refNumber = new StringField(this, "", "RefNumber", "RefNumber", 1, 1, 2, 20);
      customer = new ReferenceField(this, "", "Customer", "CustomerRef", 1, 1, 2);
      classRef = new ReferenceField(this, "", "Class", "ClassRef", 1, 1, 2);
      memo = new StringField(this, "", "Memo", "Memo", 1, 1, 2, 4095);
      adjustmentLines = new InventoryAdjustmentLineList(this, "InventoryAdjustmentLine", "", "InventoryAdjustmentLineRet", "", 0, 1, 2);
      fieldCount=0;
      fields[fieldCount++]=txnId;
      fields[fieldCount++]=timeCreated;
      fields[fieldCount++]=timeModified;
      fields[fieldCount++]=editSequence;
      fields[fieldCount++]=txnNumber;
      fields[fieldCount++]=account;
      fields[fieldCount++]=txnDate;
      fields[fieldCount++]=refNumber;
      fields[fieldCount++]=inventorySite;
      fields[fieldCount++]=customer;
      fields[fieldCount++]=classRef;
      fields[fieldCount++]=memo;
      fields[fieldCount++]=adjustmentLines;
      // Recorded after the last assignment, so with thirteen fields this is 12; GetItemLinesIndex returns it so
      // Xo and the line-collection lookups can find the adjustment lines.
      adjustmentLinesIndex=fieldCount-1;
    }
    public override void SetQbxmlVersion(string version)
    {
      // Versions below 2.0 are rejected with error 752 before the base sees them, so an
      // unsupported version is never stored.
      if(!QbxmlSession.IsVersionAtLeast(version, "2.0"))
      {
        throw new QbxmlException(752, "The AdjustInventory component requires that QBXMLVersion be 2.0 or higher.");
      }
      base.SetQbxmlVersion(version);
    }
    protected internal override void CheckUpdateSupported()
    {
      // Updating is allowed only when the session version is at least 9.0; otherwise error 752 is
      // thrown.
      if(!((QbxmlSession)this).IsVersionAtLeast("9.0"))
      {
        throw new QbxmlException(752, "QBXMLVersion must be 9.0 or higher to modify Checks.");
      }
    }
    public string i()
    {
      string result=txnId.GetValue();
      return result;
    }
    /// <summary>
    /// b and M read the account reference's full name and list id; D and y write them.
    /// </summary>
    public string b()
    {
      string result=account.GetFullName();
      return result;
    }
    public string M()
    {
      string result=account.GetListId();
      return result;
    }
    public string GetClassId()
    {
      string result=classRef.GetListId();
      return result;
    }
    public string GetClassName()
    {
      string result=classRef.GetFullName();
      return result;
    }
    /// <summary>
    /// K and J read the customer reference's full name and list id; Q and l write them.
    /// </summary>
    public string K()
    {
      string result=customer.GetFullName();
      return result;
    }
    public string J()
    {
      string result=customer.GetListId();
      return result;
    }
    public string GetMemo()
    {
      string result=memo.GetValue();
      return result;
    }
    public string GetRefNumber()
    {
      string result=refNumber.GetValue();
      return result;
    }
    public string GetTxnDate()
    {
      string result=txnDate.GetValue();
      return result;
    }
    public void D(string value)
    {
      account.SetFullName(value);
    }
    public void y(string value)
    {
      account.SetListId(value);
    }
    public void SetClassId(string value)
    {
      classRef.SetListId(value);
    }
    public void s(string value)
    {
      classRef.SetFullName(value);
    }
    public void Q(string value)
    {
      customer.SetFullName(value);
    }
    public void l(string value)
    {
      customer.SetListId(value);
    }
    public void F(string value)
    {
      refNumber.V(value);
    }
    public void V(string value)
    {
      txnDate.V(value);
    }
    public void w(string value)
    {
      memo.V(value);
    }
    internal override int GetAccountLinesIndex()
    {
      // Always -1: this transaction has no account-line collection, so ParseOtherElements skips
      // that branch.
      int result=(-1);
      return result;
    }
    internal override int GetItemLinesIndex()
    {
      int result=(adjustmentLinesIndex);
      return result;
    }
    /// <summary>
    /// The Adjustments.* config names index into this same list.
    /// </summary>
    public ItemList T()
    {
      ItemList result=(adjustmentLines.GetItems());
      return result;
    }
    /// <summary>
    /// Adjustments.* names pick one line by the config line's index and cast it to
    /// InventoryAdjustmentLine. A name arriving in a direction it does not support (a read of a
    /// write-only name, or the reverse) falls through every later check and ends at base.Config.
    /// </summary>
    protected internal override string Config(ConfigLine field)
    {
      if(field.IsNamed("Adjustments.LotNumber"))
      {
        int index=field.GetIndex();
        if(field.IsRead())
        {
          string result=(((InventoryAdjustmentLine)adjustmentLines.GetItems()[index]).GetLotNumber());
          return result;
        }
        else
        {
          ((InventoryAdjustmentLine)adjustmentLines.GetItems()[index]).SetLotNumber(field.GetValue());
          string result=("");
          return result;
        }
      }
      else
      {
        if(field.IsNamed("Adjustments.InventorySiteLocationId"))
        {
          int index=field.GetIndex();
          if(field.IsRead())
          {
            string result=(((InventoryAdjustmentLine)adjustmentLines.GetItems()[index]).y());
            return result;
          }
          else
          {
            ((InventoryAdjustmentLine)adjustmentLines.GetItems()[index]).gI(field.GetValue());
            string result=("");
            return result;
          }
        }
        else
        {
          if(field.IsNamed("Adjustments.InventorySiteLocationName"))
          {
            int index=field.GetIndex();
            if(field.IsRead())
            {
              string result=(((InventoryAdjustmentLine)adjustmentLines.GetItems()[index]).G());
              return result;
            }
            else
            {
              ((InventoryAdjustmentLine)adjustmentLines.GetItems()[index]).gY(field.GetValue());
              string result=("");
              return result;
            }
          }
          else
          {
            // AddSerialNumber and RemoveSerialNumber are write-only here; a read of either is not
            // matched and ends at base.Config.
            if(field.IsNamed("Adjustments.AddSerialNumber")&&!field.IsRead())
            {
              ((InventoryAdjustmentLine)adjustmentLines.GetItems()[field.GetIndex()]).SetAddSerialNumber(field.GetValue());
              string result=("");
              return result;
            }
            else
            {
              if(field.IsNamed("Adjustments.RemoveSerialNumber")&&!field.IsRead())
              {
                ((InventoryAdjustmentLine)adjustmentLines.GetItems()[field.GetIndex()]).SetRemoveSerialNumber(field.GetValue());
                string result=("");
                return result;
              }
              else
              {
                if(field.IsNamed("Adjustments.SerialNumber"))
                {
                  if(field.IsRead())
                  {
                    string result=(((InventoryAdjustmentLine)adjustmentLines.GetItems()[field.GetIndex()]).GetSerialNumber());
                    return result;
                  }
                  else
                  {
                    ((InventoryAdjustmentLine)adjustmentLines.GetItems()[field.GetIndex()]).SetSerialNumber(field.GetValue());
                    string result=("");
                    return result;
                  }
                }
                else
                {
                  // Read-only; a write of this name is passed on to base.Config.
                  if(field.IsNamed("Adjustments.SerialNumberAddedOrRemoved")&&field.IsRead())
                  {
                    string result=(((InventoryAdjustmentLine)adjustmentLines.GetItems()[field.GetIndex()]).GetSerialNumberAddedOrRemoved());
                    return result;
                  }
                  else
                  {
                    if(field.IsNamed("InventorySiteName"))
                    {
                      if(field.IsRead())
                      {
                        string result=(inventorySite.GetFullName());
                        return result;
                      }
                      else
                      {
                        inventorySite.SetFullName(field.GetValue());
                        string result=("");
                        return result;
                      }
                    }
                    else
                    {
                      if(field.IsNamed("InventorySiteId"))
                      {
                        if(field.IsRead())
                        {
                          string result=(inventorySite.GetListId());
                          return result;
                        }
                        else
                        {
                          inventorySite.SetListId(field.GetValue());
                          string result=("");
                          return result;
                        }
                      }
                      else
                      {
                        // Reading this name performs the update as a side effect and returns an
                        // empty string; writing it goes to base.Config.
                        if(field.IsNamed("UpdateAdjustInventory")&&field.IsRead())
                        {
                          Update();
                          string result=("");
                          return result;
                        }
                        else
                        {
                          string result=(base.Config(field));
                          return result;
                        }
                      }
                    }
                  }
                }
              }
            }
          }
        }
      }
    }
    /// <summary>
    /// base.Update runs with index 6 holding inventorySite, 7 txnDate and 8 refNumber, so the site
    /// reference precedes the date and reference number. The finally block restores the BuildFields
    /// layout (6 date, 7 ref, 8 site) even if base.Update throws. That keeps index-based lookups
    /// elsewhere correct.
    /// </summary>
    public override void Update()
    {
        try
        {
            fields[7] = this.txnDate;
            fields[8] = this.refNumber;
            fields[6] = this.inventorySite;
            base.Update();
        }
        finally
        {
            fields[6] = this.txnDate;
            fields[7] = this.refNumber;
            fields[8] = this.inventorySite;
        }
    }
  }
/// <summary>
/// One line of an inventory adjustment, holding item, site location, quantity, value, lot and
/// serial fields. It renders either a modify element or an add element; in the add element, which
/// fields are set decides the inner adjustment kind.
/// </summary>
internal sealed class InventoryAdjustmentLine :QbRefAggregateField, System.ICloneable
{
    private StringField lotNumber;
    private StringField serialNumber;
    private StringField addSerialNumber;
    private StringField removeSerialNumber;
    private StringField serialNumberAddedOrRemoved;
    private ReferenceField item;
    private ReferenceField inventorySiteLocation;
    private DecimalField newQuantity;
    private DecimalField quantityDifference;
    private AmountField newValue;
    private AmountField valueDifference;
    /// <summary>
    /// Both constructors call V first. The XML form then loads the given text through SetText,
    /// which needs the fields V prepares.
    /// </summary>
    public InventoryAdjustmentLine() { V("AdjustmentLine",1,1,2); }
    public InventoryAdjustmentLine(string xml){ V("AdjustmentLine",1,1,2); SetText(xml);}
    /// <summary>
    /// MemberwiseClone makes a shallow copy: the clone refers to the same field objects and the
    /// same o array, so a value changed through one is seen through the other.
    /// </summary>
    public object Clone()
    {
        object copy=MemberwiseClone();
        return copy;
    }
    public override string GetElementName()
    {
        string result="AdjustmentLineRet";
        return result;
    }
    protected internal override void InitializeFields()
    {
      // lineId is inherited. The o array below needs one slot per stored field, twelve here, and
      // its order is the order the group holds its fields.
      lineId = new StringField(null, "", "LineId", "TxnLineID", 2, 0, 0);
      item = new ReferenceField(null, "", "Item", "ItemRef", 0, 1, 2);
      inventorySiteLocation = new ReferenceField(null, "", "InventorySiteLocation", "InventorySiteLocationRef", 1, 1, 2);
      newQuantity = new DecimalField(null, "", "NewQuantity", "NewQuantity", 1, 2, 1);
      newValue = new AmountField(null, "", "NewValue", "NewValue", 1, 2, 1);
      lotNumber = new StringField(null, "", "LotNumber", "LotNumber", 1, 1, 2);
      quantityDifference = new DecimalField(null, "", "QuantityDifference", "QuantityDifference", 1, 1, 2);
      valueDifference = new AmountField(null, "", "ValueDifference", "ValueDifference", 1, 1, 2);
      serialNumber = new StringField(null, "", "SerialNumber", "SerialNumber", 1, 1, 2);
      addSerialNumber = new StringField(null, "", "AddSerialNumber", "AddSerialNumber", 1, 2, 1);
      removeSerialNumber = new StringField(null, "", "RemoveSerialNumber", "RemoveSerialNumber", 1, 2, 1);
      serialNumberAddedOrRemoved = new StringField(null, "", "SerialNumberAddedOrRemoved", "SerialNumberAddedOrRemoved", 1, 1, 0);
      ((QbFieldGroup)this).o=new QbField[12];
      fieldCount=0;
      ((QbFieldGroup)this).o[fieldCount++]=lineId;
      ((QbFieldGroup)this).o[fieldCount++]=item;
      ((QbFieldGroup)this).o[fieldCount++]=inventorySiteLocation;
      ((QbFieldGroup)this).o[fieldCount++]=newQuantity;
      ((QbFieldGroup)this).o[fieldCount++]=newValue;
      ((QbFieldGroup)this).o[fieldCount++]=lotNumber;
      ((QbFieldGroup)this).o[fieldCount++]=quantityDifference;
      ((QbFieldGroup)this).o[fieldCount++]=valueDifference;
      ((QbFieldGroup)this).o[fieldCount++]=serialNumber;
      ((QbFieldGroup)this).o[fieldCount++]=addSerialNumber;
      ((QbFieldGroup)this).o[fieldCount++]=removeSerialNumber;
      ((QbFieldGroup)this).o[fieldCount++]=serialNumberAddedOrRemoved;
      ((QbField)quantityDifference).h("10.0");
      // Like quantityDifference above, these fields each get h with a version string: 10.0 for the
      // two differences, 11.0 for lot and serial fields, 12.0 for the site location.
      valueDifference.h("10.0");
      inventorySiteLocation.h("12.0");
      lotNumber.h("11.0");
      serialNumber.h("11.0");
      addSerialNumber.h("11.0");
      removeSerialNumber.h("11.0");
      serialNumberAddedOrRemoved.h("11.0");
    }
    /// <summary>
    /// A and x read the item reference's list id and full name, and gL and gj write them. y and G
    /// read the site location, and gI and gY write it; this is how the
    /// Adjustments.InventorySiteLocation* config names reach a line.
    /// </summary>
    public string A()
    {
        string result=item.GetListId();
        return result;
    }
    public string x()
    {
        string result=item.GetFullName();
        return result;
    }
    public string y()
    {
        string result=inventorySiteLocation.GetListId();
        return result;
    }
    public string G()
    {
        string result=inventorySiteLocation.GetFullName();
        return result;
    }
    public string GetQuantityDifference()
    {
        string result=quantityDifference.GetValue();
        return result;
    }
    public string GetValueDifference()
    {
        string result=valueDifference.GetValue();
        return result;
    }
    public string GetNewValue()
    {
        string result=newValue.GetValue();
        return result;
    }
    public string GetNewQuantity()
    {
        string result=newQuantity.GetValue();
        return result;
    }
    public string GetLotNumber()
    {
        string result=lotNumber.GetValue();
        return result;
    }
    public string GetSerialNumber()
    {
        string result=serialNumber.GetValue();
        return result;
    }
    public string GetSerialNumberAddedOrRemoved()
    {
        string result=serialNumberAddedOrRemoved.GetValue();
        return result;
    }
    public void gL(string value)
    {
        item.SetListId(value);
    }
    public void gj(string value)
    {
        item.SetFullName(value);
    }
    public void gI(string value)
    {
        inventorySiteLocation.SetListId(value);
    }
    public void gY(string value)
    {
        inventorySiteLocation.SetFullName(value);
    }
    /// <summary>
    /// Lot and serial setters go through ChangeValue, while the quantity and value setters below go
    /// through h and A.
    /// </summary>
    public void SetLotNumber(string value)
    {
        lotNumber.ChangeValue(value);
    }
    public void SetAddSerialNumber(string value)
    {
        addSerialNumber.ChangeValue(value);
    }
    public void SetRemoveSerialNumber(string value)
    {
        removeSerialNumber.ChangeValue(value);
    }
    public void SetSerialNumber(string value)
    {
        serialNumber.ChangeValue(value);
    }
    /// <summary>
    /// gv passes the value to valueDifference through A and leaves newValue as it is.
    /// </summary>
    public void gv(string value)
    {
        valueDifference.A(value);
    }
    public void gd(string value)
    {
      // gd first passes an empty string to newQuantity, then the value to quantityDifference; gP
      // does the reverse. gB likewise passes an empty string to valueDifference before setting
      // newValue.
      newQuantity.h("");
      quantityDifference.h(value);
    }
    public void gB(string value)
    {
      valueDifference.A("");
      newValue.A(value);
    }
    public void gP(string value)
    {
      quantityDifference.h("");
      newQuantity.h(value);
    }
    /// <summary>
    /// Outside renderMode 1, the add form picks at most one inner element, in priority order.
    /// ValueAdjustment is chosen when a value difference or new value applies, else
    /// SerialNumberAdjustment, else QuantityAdjustment, else LotNumberAdjustment. A line with only
    /// an item set gets no inner element.
    /// </summary>
    internal override string ToXml()
    {
      TextBuffer builder=new TextBuffer();
      // renderMode 1 builds the modify form: only the line id, serial or lot, site location and
      // differences are sent, and the line id is required.
      if(renderMode==1)
      {
        builder.Append(GetModOpenTag());
        if(!lineId.HasValue())
        {
          throw new QbxmlException(201, "Required field Adjustment LineId not specified.");
        }
        builder.Append(lineId.ToXml());
        // A serial number takes precedence; the lot number is sent only when the serial number is
        // not included and the lot has a value.
        if(serialNumber.IsIncluded(renderMode))
        {
          builder.Append(serialNumber.ToXml());
        }
        else if(lotNumber.HasValue())
        {
          builder.Append(lotNumber.ToXml());
        }
        if(inventorySiteLocation.IsIncluded(renderMode))
        {
          builder.Append(inventorySiteLocation.ToXml());
        }
        if(quantityDifference.HasValue())
        {
          builder.Append(quantityDifference.ToXml());
        }
        if(valueDifference.HasValue())
        {
          builder.Append(valueDifference.ToXml());
        }
        builder.Append(GetModCloseTag());
      }
      else
      {
        builder.Append(GetAddOpenTag());
        // The add form needs an item reference; without one, error 201 is thrown before any
        // adjustment content is written.
        if(!item.HasValue())
        {
          throw new QbxmlException(201, "Required field Adjustment ItemRef not specified.");
        }
        builder.Append(item.ToXml());
        // Inside ValueAdjustment, a set newQuantity is written and quantityDifference is skipped.
        // When valueDifference is included, it replaces newValue; otherwise newValue is written.
        if(valueDifference.IsIncluded(renderMode) || newValue.HasValue())
        {
          builder.Append("<ValueAdjustment>");
          if(newQuantity.HasValue())
          {
            builder.Append(newQuantity.ToXml());
          }
          else if(quantityDifference.IsIncluded(renderMode))
          {
            builder.Append(quantityDifference.ToXml());
          }
          if(valueDifference.IsIncluded(renderMode))
          {
            builder.Append(valueDifference.ToXml());
          }
          else
          {
            builder.Append(newValue.ToXml());
          }
          builder.Append("</ValueAdjustment>");
        }
        else if(addSerialNumber.IsIncluded(renderMode) || removeSerialNumber.IsIncluded(renderMode))
        {
          builder.Append("<SerialNumberAdjustment>");
          // Add takes precedence: when addSerialNumber has a value, removeSerialNumber is not
          // written even if it is also included.
          if(addSerialNumber.HasValue())
          {
            builder.Append(addSerialNumber.ToXml());
          }
          else
          {
            builder.Append(removeSerialNumber.ToXml());
          }
          if(inventorySiteLocation.IsIncluded(renderMode))
          {
            builder.Append(inventorySiteLocation.ToXml());
          }
          builder.Append("</SerialNumberAdjustment>");
        }
        else if(newQuantity.HasValue() || quantityDifference.HasValue())
        {
          builder.Append("<QuantityAdjustment>");
          if(!newQuantity.HasValue() && !quantityDifference.HasValue())
          {
            throw new QbxmlException(201, "You must set a NewValue, ValueDifference, NewQuantity, or QuantityDifference for each adjustment line.");
          }
          // newQuantity wins over quantityDifference when both hold values. After that, the serial
          // number wins over the lot number, and the site location follows if included.
          if(newQuantity.HasValue())
          {
            builder.Append(newQuantity.ToXml());
          }
          else if(quantityDifference.HasValue())
          {
            builder.Append(quantityDifference.ToXml());
          }
          if(serialNumber.IsIncluded(renderMode))
          {
            builder.Append(serialNumber.ToXml());
          }
          else if(lotNumber.IsIncluded(renderMode))
          {
            builder.Append(lotNumber.ToXml());
          }
          if(inventorySiteLocation.IsIncluded(renderMode))
          {
            builder.Append(inventorySiteLocation.ToXml());
          }
          builder.Append("</QuantityAdjustment>");
        }
        else if(lotNumber.HasValue())
        {
          builder.Append("<LotNumberAdjustment>");
          builder.Append(lotNumber.ToXml());
          if(inventorySiteLocation.IsIncluded(renderMode))
          {
            builder.Append(inventorySiteLocation.ToXml());
          }
          builder.Append("</LotNumberAdjustment>");
        }
        builder.Append(GetAddCloseTag());
      }
      string result=(builder.GetText());
      return result;
    }
}
/// <summary>
/// One applied-to entry of a payment. Raw XML set through N replaces the generated element
/// entirely; otherwise the element is built from the fields, with a transaction id required and
/// credit-memo fields checked as a pair.
/// </summary>
internal sealed class AppliedToTxn: QbRefAggregateField, System.ICloneable
{
    private StringField txnId;
    private StringField txnType;
    private StringField refNumber;
    private StringField creditMemoId;
    private AmountField paymentAmount;
    private AmountField creditMemoAppliedAmount;
    private AmountField discountAmount;
    private ReferenceField discountAccount;
    private DateField txnDate;
    private AmountField balanceRemaining;
    private AmountField amount;
    /// <summary>
    /// Raw XML for the whole element; an empty string means the element is built from the fields.
    /// </summary>
    private string rawXml;
    public AppliedToTxn() { V("AppliedToTxn",0,1,2);}
    public AppliedToTxn(string xml){ V("AppliedToTxn",0,1,2); SetText(xml);}
    public object Clone()
    {
        object copy=MemberwiseClone();
        return copy;
    }
    public override string GetElementName()
    {
        string result="AppliedToTxnRet";
        return result;
    }
    protected internal override void InitializeFields()
    {
      txnId = new StringField(null, "", "Id", "TxnID", 0, 0, 2);
      paymentAmount = new AmountField(null, "", "PaymentAmount", "PaymentAmount", 1, 1, 2);
      creditMemoId = new StringField(null, "", "CreditMemoId", "CreditTxnID", 1, 1, 2);
      creditMemoAppliedAmount = new AmountField(null, "", "CreditMemoAppliedAmount", "AppliedAmount", 1, 1, 2);
      discountAmount = new AmountField(null, "", "DiscountAmount", "DiscountAmount", 1, 1, 0);
      discountAccount = new ReferenceField(null, "", "DiscountAccount", "DiscountAccountRef", 1, 1, 0);
      txnType = new StringField(null, "", "TransactionType", "TxnType", 2, 2, 0);
      txnDate = new DateField(null, "", "TransactionDate", "TxnDate", 2, 2, 0);
      refNumber = new StringField(null, "", "RefNumber", "RefNumber", 2, 2, 0);
      balanceRemaining = new AmountField(null, "", "BalanceRemaining", "BalanceRemaining", 2, 2, 0);
      amount = new AmountField(null, "", "Amount", "Amount", 2, 2, 0);
      fieldCount=0;
      ((QbFieldGroup)this).o=new QbField[11];
      ((QbFieldGroup)this).o[fieldCount++]=txnId;
      ((QbFieldGroup)this).o[fieldCount++]=paymentAmount;
      ((QbFieldGroup)this).o[fieldCount++]=creditMemoId;
      ((QbFieldGroup)this).o[fieldCount++]=creditMemoAppliedAmount;
      ((QbFieldGroup)this).o[fieldCount++]=discountAmount;
      ((QbFieldGroup)this).o[fieldCount++]=discountAccount;
      ((QbFieldGroup)this).o[fieldCount++]=txnType;
      ((QbFieldGroup)this).o[fieldCount++]=txnDate;
      ((QbFieldGroup)this).o[fieldCount++]=refNumber;
      ((QbFieldGroup)this).o[fieldCount++]=balanceRemaining;
      ((QbFieldGroup)this).o[fieldCount++]=amount;
      // Starts empty so that HasValue and ToXml, which read its Length, treat the entry as
      // field-built until N supplies text.
      rawXml="";
    }
    internal override bool HasValue()
    {
      // Any raw XML counts as a value, even when every field is empty.
      if(rawXml.Length>0){return true;}
      return base.HasValue();
    }
    internal override string ToXml()
    {
      TextBuffer builder=new TextBuffer();
      if(rawXml.Length>0)
      {
        // Raw XML is written verbatim, skipping the txnId and credit-memo checks below.
        builder.Append(rawXml);
      }
      else
      {
        if(renderMode==1)
        {
          builder.Append(GetModOpenTag());
        }
        else
        {
          builder.Append(GetAddOpenTag());
        }
        if(!txnId.HasValue())
        {
          throw new QbxmlException(201, "You must set a RefId for each AppliedTo line.");
        }
        builder.Append(txnId.ToXml());
        // In modify mode with no payment amount, the amount field's text is sent as PaymentAmount.
        // An amount whose text is 25.00 becomes <PaymentAmount>25.00</PaymentAmount>. If neither
        // field has a value, nothing is written.
        if(renderMode==1 && !paymentAmount.HasValue())
        {
          if(amount.HasValue())
          {
            builder.Append("<PaymentAmount>"+amount.GetText()+"</PaymentAmount>");
          }
        }
        else
        {
          builder.Append(paymentAmount.RenderIfIncluded(renderMode));
        }
        // Credit memo id and applied amount must come as a pair. Either one alone throws error
        // 201, and both together produce one SetCredit block.
        if(creditMemoId.HasValue() || creditMemoAppliedAmount.HasValue())
        {
          if(!creditMemoId.HasValue() || !creditMemoAppliedAmount.HasValue())
          {
            throw new QbxmlException(201, "CreditMemoId and CreditMemoAppliedAmount must either both be present, or neither be present in an AppliedTo line.");
          }
          builder.Append("<SetCredit>");
          builder.Append(creditMemoId.ToXml());
          builder.Append(creditMemoAppliedAmount.ToXml());
          builder.Append("</SetCredit>");
        }
        builder.Append(discountAmount.RenderIfIncluded(renderMode));
        builder.Append(discountAccount.RenderIfIncluded(renderMode));
        if(renderMode==1)
        {
          builder.Append(GetModCloseTag());
        }
        else
        {
          builder.Append(GetAddCloseTag());
        }
      }
      string result=(builder.GetText());
      return result;
    }
    public string GetAmount()
    {
        string result=amount.GetValue();
        return result;
    }
    public string GetBalanceRemaining()
    {
        string result=balanceRemaining.GetValue();
        return result;
    }
    public string GetCreditMemoAppliedAmount()
    {
        string result=creditMemoAppliedAmount.GetValue();
        return result;
    }
    public string GetCreditMemoId()
    {
        string result=creditMemoId.GetValue();
        return result;
    }
    public string s()
    {
        string result=discountAccount.GetListId();
        return result;
    }
    public string l()
    {
        string result=discountAccount.GetFullName();
        return result;
    }
    public string GetDiscountAmount()
    {
        string result=discountAmount.GetValue();
        return result;
    }
    public string GetPaymentAmount()
    {
        string result=paymentAmount.GetValue();
        return result;
    }
    public string GetTxnId()
    {
        string result=txnId.GetValue();
        return result;
    }
    public string GetRefNumber()
    {
        string result=refNumber.GetValue();
        return result;
    }
    public string GetTxnType()
    {
        string result=txnType.GetValue();
        return result;
    }
    public string GetTxnDate()
    {
        string result=txnDate.GetValue();
        return result;
    }
    public void SetCreditMemoAppliedAmount(string value)
    {
        creditMemoAppliedAmount.ChangeValue(value);
    }
    public void SetCreditMemoId(string value)
    {
        creditMemoId.ChangeValue(value);
    }
    public void p(string value)
    {
        discountAccount.SetListId(value);
    }
    public void s(string value)
    {
        discountAccount.SetFullName(value);
    }
    public void SetDiscountAmount(string value)
    {
        discountAmount.ChangeValue(value);
    }
    public void SetPaymentAmount(string value)
    {
        paymentAmount.ChangeValue(value);
    }
    public void SetTxnId(string value)
    {
        txnId.ChangeValue(value);
    }
    /// <summary>
    /// Stores raw XML for ToXml; passing an empty string returns the entry to field-built output.
    /// </summary>
    public void N(string value)
    {
        rawXml=value;
    }
}
  /// <summary>
  /// Base for transactions with expense lines and an item-line collection that the subclass
  /// supplies through UfP. It resolves indexed collection.field[index] lookups against that
  /// collection and handles ExpenseLineAggregate config.
  /// </summary>
  internal abstract class LineTransactionBase: TransactionBase
  {
    protected internal ExpenseLineList expenseLines;
    public ReferenceField t;
    public ItemList l()
    {
        ItemList result=(expenseLines.GetItems());
        return result;
    }
    /// <summary>
    /// Returns null here. Subclasses with item lines override it; while it stays null, the
    /// indexed-field methods throw error 303.
    /// </summary>
    public virtual ItemList UfP()
    {
      ItemList result=(null);
      return result;
    }
    public LineTransactionBase(object owner): base(owner)
    {
    }
    protected internal override void ParseOtherElements(ExpandedXmlStreamParser target)
    {
      base.ParseOtherElements(target);
    }
    internal override string GetIndexedSpecialField(string collection, string field, int index)
    {
      // The subclass's own collection name is accepted alongside the fixed aliases; with no
      // item-line index, that name is the empty string.
      string lineCollectionName=((GetItemLinesIndex()==-1)?"":fields[GetItemLinesIndex()].oM());
      // Example: collection "items", field "Quantity" and index 2 pass the case-insensitive alias
      // check. Collection "Foo" fails with error 401 "The field does not exist: Foo.Quantity[2]".
      if(!StringHelpers.EqualsIgnoreCase(collection, "LineItem") && !StringHelpers.EqualsIgnoreCase(collection, "LineItems") && !StringHelpers.EqualsIgnoreCase(collection, "Items") && !StringHelpers.EqualsIgnoreCase(collection, "Item") && !StringHelpers.EqualsIgnoreCase(collection, lineCollectionName))
      {
        throw new QbxmlException(401, "The field does not exist: "+collection+"."+field+"["+index+"]");
      }
      if(UfP()==null)
      {
        throw new QbxmlException(303, "No LineItems collection present.");
      }
      // The entry at the index is read by field name through GetFieldText; SetIndexedSpecialField
      // mirrors this with SetFieldText.
      string result=(((QbFieldGroup)UfP()[index]).GetFieldText(field));
      return result;
    }
    internal override void SetIndexedSpecialField(string collection, string field, string value, int index)
    {
      string lineCollectionName=((GetItemLinesIndex()==-1)?"":fields[GetItemLinesIndex()].oM());
      if(!StringHelpers.EqualsIgnoreCase(collection, "LineItem") && !StringHelpers.EqualsIgnoreCase(collection, "LineItems") && !StringHelpers.EqualsIgnoreCase(collection, "Items") && !StringHelpers.EqualsIgnoreCase(collection, "Item") && !StringHelpers.EqualsIgnoreCase(collection, lineCollectionName))
      {
        throw new QbxmlException(401, "The field does not exist: "+collection+"."+field+"["+index+"]");
      }
      if(UfP()==null)
      {
        throw new QbxmlException(303, "No LineItems collection present.");
      }
      ((QbFieldGroup)UfP()[index]).SetFieldText(field, value);
    }
    protected internal override string Config(ConfigLine field)
    {
      if(field.IsNamed("ExpenseLineAggregate"))
      {
        int index=field.GetIndex();
        // F returns null when there is no expense line at the index. Then both a read and a write
        // return an empty string, and the write is dropped.
        ExpenseLine aggregate=expenseLines.F(index);
        if(aggregate==null)
        {
          string result=("");
          return result;
        }
        else
        {
          if(field.IsRead())
          {
            // A read returns aggregate.M(this); a write replaces that line's content through
            // SetXml with the config value.
            string result=(aggregate.M(this));
            return result;
          }
          else
          {
            aggregate.SetXml(field.GetValue());
            string result=("");
            return result;
          }
        }
      }
      else
      {
        string result=(base.Config(field));
        return result;
      }
    }
  }
}
