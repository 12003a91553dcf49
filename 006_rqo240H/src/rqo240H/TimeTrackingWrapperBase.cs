/*
 * Wraps a TimeTracking component behind named get and set methods plus request methods, and passes
 * the component's events on to an optional listener. The component is created in the constructor
 * with this wrapper as its event target, and every member after that reads or writes it, so they
 * all need a component that exists and has not been disposed. Setters and request methods turn
 * ComponentException into ComponentWrapperException, while getters let exceptions pass unchanged.
 */
using System;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.Management;

namespace rqo240H {
internal class TimeTrackingWrapperBase : TimeTrackingEvents,QbxmlSessionEvents,TransportEvents,System.IDisposable {
/// <summary>
/// Both shorter constructors chain to the three-argument one, leaving handler and sender null.
/// </summary>
public TimeTrackingWrapperBase():this(null){}
public TimeTrackingWrapperBase(TimeTrackingWrapperListener handler):this(handler,null){}
private TimeTracking component=null;
private TimeTrackingWrapperListener handler=null;
/// <summary>
/// The component receives this wrapper for events and the given sender, or this wrapper when sender
/// is null, and each field is reset to 0 or an empty string. A ComponentException from any call is
/// caught and ignored, so the resets after it are skipped; if the TimeTracking constructor itself
/// throws, component stays null.
/// </summary>
public TimeTrackingWrapperBase(TimeTrackingWrapperListener handler,object sender) {this.handler=handler;try {this.component=new TimeTracking(this,sender==null?this:sender);this.component.aD(0);this.component.SetCustomerId("");this.component.i("");this.component.K("");this.component.SetEntityId("");this.component.M("");this.component.SetNotes("");this.component.F("");this.component.SetPayrollItemWageName("");this.component.SetConnectionString("");this.component.SetRequestMode(0);this.component.G("");this.component.T("");this.component.D("");} catch (ComponentException) { }}
/// <summary>
/// Dispose can be called more than once: after the first call component is null and later calls do
/// nothing, but any other member then dereferences null.
/// </summary>
public void Dispose() {
bool disposed=this.component==null;
if(!disposed) {
this.component.Dispose();
this.component=null;
}
}
/// <summary>
/// Getters and setters use differently named component members, so GetBillableStatus reads T()
/// while SetBillableStatus writes through aD(value). Overloads with and without an argument are
/// separate members: F() backs GetDuration, but F(value) backs SetPayrollItemWageId.
/// </summary>
public int GetBillableStatus() {
int result=this.component.T();
return result;
}
public void SetBillableStatus(int value) {
try {
this.component.aD(value);
} catch(ComponentException ex) {
throw new ComponentWrapperException(ex);
}
}
public string GetCustomerId() {
string result=this.component.x();
return result;
}
public void SetCustomerId(string value) {
try {
this.component.SetCustomerId(value);
} catch(ComponentException ex) {
throw new ComponentWrapperException(ex);
}
}
public string GetCustomerName() {
string result=this.component.GetCustomerName();
return result;
}
public void SetCustomerName(string value) {
try {
this.component.i(value);
} catch(ComponentException ex) {
throw new ComponentWrapperException(ex);
}
}
public string GetDuration() {
string result=this.component.F();
return result;
}
public void SetDuration(string value) {
try {
this.component.K(value);
} catch(ComponentException ex) {
throw new ComponentWrapperException(ex);
}
}
public string GetEntityId() {
string result=this.component.y();
return result;
}
public void SetEntityId(string value) {
try {
this.component.SetEntityId(value);
} catch(ComponentException ex) {
throw new ComponentWrapperException(ex);
}
}
public string GetEntityName() {
string result=this.component.GetEntityName();
return result;
}
public void SetEntityName(string value) {
try {
this.component.M(value);
} catch(ComponentException ex) {
throw new ComponentWrapperException(ex);
}
}
public string GetNotes() {
string result=this.component.N();
return result;
}
public void SetNotes(string value) {
try {
this.component.SetNotes(value);
} catch(ComponentException ex) {
throw new ComponentWrapperException(ex);
}
}
public string GetPayrollItemWageId() {
string result=this.component.u();
return result;
}
public void SetPayrollItemWageId(string value) {
try {
this.component.F(value);
} catch(ComponentException ex) {
throw new ComponentWrapperException(ex);
}
}
public string GetPayrollItemWageName() {
string result=this.component.D();
return result;
}
public void SetPayrollItemWageName(string value) {
try {
this.component.SetPayrollItemWageName(value);
} catch(ComponentException ex) {
throw new ComponentWrapperException(ex);
}
}
/// <summary>
/// Sv, Sd, SB and SP forward to SetConnectionString, SetRequestMode, LoadResponse and
/// SetQbxmlVersion, wrapping ComponentException the same way as the setters.
/// </summary>
public void Sv(string value) {
try {
this.component.SetConnectionString(value);
} catch(ComponentException ex) {
throw new ComponentWrapperException(ex);
}
}
/// <summary>
/// Hq returns the component's GetLastRequest text, and HX below returns its GetLastResponse text.
/// </summary>
public string Hq() {
string result=this.component.GetLastRequest();
return result;
}
public void Sd(int value) {
try {
this.component.SetRequestMode(value);
} catch(ComponentException ex) {
throw new ComponentWrapperException(ex);
}
}
public string HX() {
string result=this.component.GetLastResponse();
return result;
}
public void SB(string value) {
try {
this.component.LoadResponse(value);
} catch(ComponentException ex) {
throw new ComponentWrapperException(ex);
}
}
public void SP(string value) {
try {
this.component.SetQbxmlVersion(value);
} catch(ComponentException ex) {
throw new ComponentWrapperException(ex);
}
}
/// <summary>
/// The transaction id has a getter only; no setter is exposed for it.
/// </summary>
public string GetTxnId() {
string result=this.component.G();
return result;
}
public string GetServiceItemId() {
string result=this.component.i();
return result;
}
public void SetServiceItemId(string value) {
try {
this.component.G(value);
} catch(ComponentException ex) {
throw new ComponentWrapperException(ex);
}
}
public string GetServiceItemName() {
string result=this.component.V();
return result;
}
public void SetServiceItemName(string value) {
try {
this.component.T(value);
} catch(ComponentException ex) {
throw new ComponentWrapperException(ex);
}
}
public string GetTxnDate() {
string result=this.component.GetTxnDate();
return result;
}
public void SetTxnDate(string value) {
try {
this.component.D(value);
} catch(ComponentException ex) {
throw new ComponentWrapperException(ex);
}
}
public void Add() {
try {
this.component.Add();
} catch(ComponentException ex) {
throw new ComponentWrapperException(ex);
}
}
/// <summary>
/// Sk forwards its argument to Config and returns the result unchanged.
/// </summary>
public string Sk(string value) {
try {
return this.component.Config(value);
} catch(ComponentException ex) {
throw new ComponentWrapperException(ex);
}
}
/// <summary>
/// Delete forwards to component.WG().
/// </summary>
public void Delete() {
try {
this.component.WG();
} catch(ComponentException ex) {
throw new ComponentWrapperException(ex);
}
}
public void Get(string value) {
try {
this.component.Get(value);
} catch(ComponentException ex) {
throw new ComponentWrapperException(ex);
}
}
public void SetCustomField(string name,string value) {
try {
this.component.SetCustomField(name,value);
} catch(ComponentException ex) {
throw new ComponentWrapperException(ex);
}
}
public void Update() {
try {
this.component.Update();
} catch(ComponentException ex) {
throw new ComponentWrapperException(ex);
}
}
/// <summary>
/// Each event method forwards to the listener only when one was supplied, and each is virtual so a
/// subclass can handle events without a listener.
/// </summary>
public virtual void OnLog(int code,string text) {
bool noHandler=this.handler==null;
if(!noHandler) {
this.handler.OnLog(code,text);
}
}
/// <summary>
/// Both arrays are passed by reference, so anything the listener writes into flags changes the
/// caller's array.
/// </summary>
public virtual void OnServerCertificate(byte[] data,string first,string second,string third,bool[] flags) {
bool noHandler=this.handler==null;
if(!noHandler) {
this.handler.OnServerCertificate(data,first,second,third,flags);
}
}
public virtual void OnStatus(string text) {
bool noHandler=this.handler==null;
if(!noHandler) {
this.handler.OnStatus(text);
}
}
public virtual void OnRequestText(string text) {
bool noHandler=this.handler==null;
if(!noHandler) {
this.handler.OnRequestText(text);
}
}
public virtual void OnWarning(int code,string text) {
bool noHandler=this.handler==null;
if(!noHandler) {
this.handler.OnWarning(code,text);
}
}
}
}
