/*
 * Wraps one Charge component and exposes its fields and actions, and also acts as the component's
 * event sink. The constructor builds the component with this object as its event target and seeds
 * its editable fields with empty values. Events the component raises come back through the On*
 * handlers and are forwarded to an optional listener. Setters and actions turn a
 * ComponentException into a ComponentWrapperException, while getters call the component directly
 * without catching. Dispose releases the component and clears the reference.
 */
using System;
using System.Data.Common;
using System.Data.SqlTypes;
using System.Windows.Forms;

namespace rqo240H {
  /// <summary>
  /// Implements the three event interfaces so the constructor can pass this instance to Charge as
  /// the receiver of its events.
  /// </summary>
  internal class ChargeWrapperBase:ChargeEvents, QbxmlSessionEvents, TransportEvents, System.IDisposable {
  /// <summary>
  /// Every On* handler follows the same rule: it forwards only when a listener was supplied, and
  /// otherwise the event is silently dropped.
  /// </summary>
  public virtual void OnLog(int code,string text) {
    bool hasListener=listener != null ;
    if (hasListener) {
      listener.OnLog(code,text) ;
    }
  }

  /// <summary>
  /// The result argument is an array, so anything the listener writes into it is visible to the
  /// caller that raised the event.
  /// </summary>
  public virtual void OnServerCertificate(byte[] data,string name,string value,string extra,bool[] result) {
    bool hasListener=listener != null ;
    if (hasListener) {
      listener.OnServerCertificate(data,name,value,extra,result) ;
    }
  }

  public virtual void OnStatus(string text) {
    bool hasListener=listener != null ;
    if (hasListener) {
      listener.OnStatus(text) ;
    }
  }

  public virtual void OnRequestText(string text) {
    bool hasListener=listener != null ;
    if (hasListener) {
      listener.OnRequestText(text) ;
    }
  }

  public virtual void OnWarning(int code,string text) {
    bool hasListener=listener != null ;
    if (hasListener) {
      listener.OnWarning(code,text) ;
    }
  }

  /// <summary>
  /// With no listener, events raised by the component still arrive here but go nowhere.
  /// </summary>
  public ChargeWrapperBase():this(null) {
  }

  /// <summary>
  /// Stays null if the Charge constructor throws, because the constructor swallows that exception;
  /// it is also null after Dispose.
  /// </summary>
  private Charge component=null ;
  private ChargeWrapperListener listener=null ;
  public ChargeWrapperBase(ChargeWrapperListener eventListener):this(eventListener,null) {
  }

  /// <summary>
  /// When owner is null the wrapper itself is used as the owner. For example, new
  /// ChargeWrapperBase(l) passes (this, this) to Charge.
  /// </summary>
  public ChargeWrapperBase(ChargeWrapperListener eventListener,object owner) {
    listener=eventListener ;
    // Any ComponentException during construction or seeding is swallowed. If it is raised partway,
    // the fields after the failing call keep whatever values the component started with.
    try {
      component=new Charge(this,owner == null ? this : owner) ;
      // This is the same call SetAmount makes, so the amount starts empty like the named fields
      // below.
      component.e("") ;
      component.SetArAccountId("") ;
      component.SetArAccountName("") ;
      component.SetBilledDate("") ;
      component.SetClassId("") ;
      component.SetClassName("") ;
      component.SetCustomerId("") ;
      component.SetCustomerName("") ;
      component.SetDesc("") ;
      component.SetDueDate("") ;
      component.SetItemId("") ;
      component.SetItemName("") ;
      component.SetConnectionString("") ;
      // Request mode starts at 0 and can later be changed through Sd.
      component.SetRequestMode(0) ;
      // pn and pp are the calls behind SetQuantity and SetRate, so quantity and rate also start
      // empty.
      component.pn("") ;
      component.pp("") ;
      component.SetRefNumber("") ;
      component.SetTxnDate("") ;
    } catch (ComponentException ) {
    }
  }

  /// <summary>
  /// A second call finds the field already null and does nothing.
  /// </summary>
  public void Dispose() {
    bool disposed=component == null ;
    if (!disposed) {
      component.Dispose() ;
      component=null ;
    }
  }

  /// <summary>
  /// Getters pass any exception from the component through unchanged. Only setters and actions wrap
  /// it in ComponentWrapperException.
  /// </summary>
  public string GetAmount() {
    string result=component.GetAmount() ;
    return result ;
  }

  /// <summary>
  /// Routes the amount to component.e rather than to a method named for amount.
  /// </summary>
  public void SetAmount(string value) {
    try {
      component.e(value) ;
    } catch (ComponentException ex) {
      throw new ComponentWrapperException(ex) ;
    }
  }

  public string GetArAccountId() {
    string result=component.GetArAccountId() ;
    return result ;
  }

  public void SetArAccountId(string value) {
    try {
      component.SetArAccountId(value) ;
    } catch (ComponentException ex) {
      throw new ComponentWrapperException(ex) ;
    }
  }

  public string GetArAccountName() {
    string result=component.GetArAccountName() ;
    return result ;
  }

  public void SetArAccountName(string value) {
    try {
      component.SetArAccountName(value) ;
    } catch (ComponentException ex) {
      throw new ComponentWrapperException(ex) ;
    }
  }

  public string GetBalanceRemaining() {
    string result=component.GetBalanceRemaining() ;
    return result ;
  }

  public string GetBilledDate() {
    string result=component.GetBilledDate() ;
    return result ;
  }

  public void SetBilledDate(string value) {
    try {
      component.SetBilledDate(value) ;
    } catch (ComponentException ex) {
      throw new ComponentWrapperException(ex) ;
    }
  }

  /// <summary>
  /// Reads through component.J, not through a GetClassId method, even though the setter uses
  /// SetClassId.
  /// </summary>
  public string GetClassId() {
    string result=component.J() ;
    return result ;
  }

  public void SetClassId(string value) {
    try {
      component.SetClassId(value) ;
    } catch (ComponentException ex) {
      throw new ComponentWrapperException(ex) ;
    }
  }

  public string GetClassName() {
    string result=component.GetClassName() ;
    return result ;
  }

  public void SetClassName(string value) {
    try {
      component.SetClassName(value) ;
    } catch (ComponentException ex) {
      throw new ComponentWrapperException(ex) ;
    }
  }

  public string GetCustomerId() {
    string result=component.GetCustomerId() ;
    return result ;
  }

  public void SetCustomerId(string value) {
    try {
      component.SetCustomerId(value) ;
    } catch (ComponentException ex) {
      throw new ComponentWrapperException(ex) ;
    }
  }

  public string GetCustomerName() {
    string result=component.GetCustomerName() ;
    return result ;
  }

  public void SetCustomerName(string value) {
    try {
      component.SetCustomerName(value) ;
    } catch (ComponentException ex) {
      throw new ComponentWrapperException(ex) ;
    }
  }

  public string GetDesc() {
    string result=component.GetDesc() ;
    return result ;
  }

  public void SetDesc(string value) {
    try {
      component.SetDesc(value) ;
    } catch (ComponentException ex) {
      throw new ComponentWrapperException(ex) ;
    }
  }

  public string GetDueDate() {
    string result=component.GetDueDate() ;
    return result ;
  }

  public void SetDueDate(string value) {
    try {
      component.SetDueDate(value) ;
    } catch (ComponentException ex) {
      throw new ComponentWrapperException(ex) ;
    }
  }

  public bool IsPaid() {
    bool result=component.IsPaid() ;
    return result ;
  }

  public string GetItemId() {
    string result=component.GetItemId() ;
    return result ;
  }

  public void SetItemId(string value) {
    try {
      component.SetItemId(value) ;
    } catch (ComponentException ex) {
      throw new ComponentWrapperException(ex) ;
    }
  }

  public string GetItemName() {
    string result=component.GetItemName() ;
    return result ;
  }

  public void SetItemName(string value) {
    try {
      component.SetItemName(value) ;
    } catch (ComponentException ex) {
      throw new ComponentWrapperException(ex) ;
    }
  }

  /// <summary>
  /// Returns the Count of the collection returned by component.mp.
  /// </summary>
  public int LinkedTxnCount() {
    int result=component.mp().Count ;
    return result ;
  }

  /// <summary>
  /// Sv sets the connection string that was seeded empty in the constructor.
  /// </summary>
  public void Sv(string value) {
    try {
      component.SetConnectionString(value) ;
    } catch (ComponentException ex) {
      throw new ComponentWrapperException(ex) ;
    }
  }

  /// <summary>
  /// Hq returns the component's last request text, and HX returns its last response text.
  /// </summary>
  public string Hq() {
    string result=component.GetLastRequest() ;
    return result ;
  }

  public void Sd(int value) {
    try {
      component.SetRequestMode(value) ;
    } catch (ComponentException ex) {
      throw new ComponentWrapperException(ex) ;
    }
  }

  public string HX() {
    string result=component.GetLastResponse() ;
    return result ;
  }

  /// <summary>
  /// SB hands a response string to the component's LoadResponse, so fields can be read from it
  /// without sending a request.
  /// </summary>
  public void SB(string value) {
    try {
      component.LoadResponse(value) ;
    } catch (ComponentException ex) {
      throw new ComponentWrapperException(ex) ;
    }
  }

  /// <summary>
  /// SP sets the qbXML version through the component.
  /// </summary>
  public void SP(string value) {
    try {
      component.SetQbxmlVersion(value) ;
    } catch (ComponentException ex) {
      throw new ComponentWrapperException(ex) ;
    }
  }

  public string GetQuantity() {
    string result=component.GetQuantity() ;
    return result ;
  }

  public void SetQuantity(string value) {
    try {
      component.pn(value) ;
    } catch (ComponentException ex) {
      throw new ComponentWrapperException(ex) ;
    }
  }

  public string GetRate() {
    string result=component.GetRate() ;
    return result ;
  }

  public void SetRate(string value) {
    try {
      component.pp(value) ;
    } catch (ComponentException ex) {
      throw new ComponentWrapperException(ex) ;
    }
  }

  public string GetTxnId() {
    string result=component.GetTxnId() ;
    return result ;
  }

  public string GetRefNumber() {
    string result=component.GetRefNumber() ;
    return result ;
  }

  public void SetRefNumber(string value) {
    try {
      component.SetRefNumber(value) ;
    } catch (ComponentException ex) {
      throw new ComponentWrapperException(ex) ;
    }
  }

  public string GetTxnDate() {
    string result=component.GetTxnDate() ;
    return result ;
  }

  public void SetTxnDate(string value) {
    try {
      component.SetTxnDate(value) ;
    } catch (ComponentException ex) {
      throw new ComponentWrapperException(ex) ;
    }
  }

  public void Add() {
    try {
      component.Add() ;
    } catch (ComponentException ex) {
      throw new ComponentWrapperException(ex) ;
    }
  }

  /// <summary>
  /// Sk passes a configuration string to Config and returns the component's reply. Callers use it
  /// with "Name=Value" text.
  /// </summary>
  public string Sk(string value) {
    try {
      return component.Config(value) ;
    } catch (ComponentException ex) {
      throw new ComponentWrapperException(ex) ;
    }
  }

  /// <summary>
  /// Delete is carried out by component.WG.
  /// </summary>
  public void Delete() {
    try {
      component.WG() ;
    } catch (ComponentException ex) {
      throw new ComponentWrapperException(ex) ;
    }
  }

  public void Get(string value) {
    try {
      component.Get(value) ;
    } catch (ComponentException ex) {
      throw new ComponentWrapperException(ex) ;
    }
  }

  public void SetCustomField(string name,string value) {
    try {
      component.SetCustomField(name,value) ;
    } catch (ComponentException ex) {
      throw new ComponentWrapperException(ex) ;
    }
  }

  public void Update() {
    try {
      component.Update() ;
    } catch (ComponentException ex) {
      throw new ComponentWrapperException(ex) ;
    }
  }
  }
}
