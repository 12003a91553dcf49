/*
 * Wraps an NLineListComponent in the same way as the line-entry wrapper. Setters and actions turn
 * NComponentException into NWrapperException, getters pass through, and lines form an editable
 * list of NLineListLine reached by index. There is no entries collection, and several values are
 * one-way: the connection string and XML version can only be set, while Field4, Field9 and Field10
 * can only be read. Component events go through the Fire methods to an optional sink, and Dispose
 * releases the component.
 */
using System;

namespace EvdeFen.ODBCm.quickbooks {
	/// <summary>
	/// Passes itself to the component as its first constructor argument and provides the event
	/// methods through the Fire members.
	/// </summary>
	internal class NLineListWrapper : NLineListWrapperBase, INXmlExchange, INComponentEvents, IDisposable {
		#region 'Constructors
		/// <summary>
		/// No sink and the wrapper as owner, so every forwarded event is dropped.
		/// </summary>
		public NLineListWrapper() : this(null) {
		}
		public NLineListWrapper(INLineListEvents eventSink) : this(eventSink, null) {
		}
		/// <summary>
		/// Backing component. It stays null if its constructor throws and is cleared by Dispose;
		/// after that, every member except Dispose and the Fire methods throws
		/// NullReferenceException.
		/// </summary>
		private NLineListComponent component = null;
		/// <summary>
		/// Optional; null disables forwarding.
		/// </summary>
		private INLineListEvents eventSink = null;
		public NLineListWrapper(INLineListEvents eventSink, object owner) {
			// Assigned first, so forwarding already works for events raised while the component is
			// being set up.
			this.eventSink = eventSink;
			// Resets Field1 to Field3, Field5 to Field8, Field11 and the connection string to
			// empty and the request mode to 0. An NComponentException silently stops the remaining
			// resets, and construction still returns normally.
			try {
				// A null owner falls back to the wrapper itself.
				component = new NLineListComponent(this, null == owner ? this : owner);
				component.SetField1("");
				component.SetField2("");
				component.SetField3("");
				component.SetField5("");
				component.SetField6("");
				component.SetField7("");
				component.SetField8("");
				component.SetConnectionString("");
				component.SetRequestMode(0);
				component.SetField11("");
			} catch (NComponentException) {
			}
		}
		#endregion
		#region 'Methods
		/// <summary>
		/// A second call finds component null and does nothing.
		/// </summary>
		public void Dispose() {
			if (null != component) {
				component.Dispose();
				component = null;
			}
		}
		/// <summary>
		/// Getters read the component directly, without exception translation.
		/// </summary>
		public string GetField1() {
			return component.GetField1();
		}
		/// <summary>
		/// Setters wrap NComponentException in NWrapperException; other exceptions are not caught.
		/// </summary>
		public void SetField1(string value) {
			try {
				component.SetField1(value);
			} catch (NComponentException e) {
				throw new NWrapperException(e);
			}
		}
		public string GetField2() {
			return component.GetField2();
		}
		public void SetField2(string value) {
			try {
				component.SetField2(value);
			} catch (NComponentException e) {
				throw new NWrapperException(e);
			}
		}
		public string GetField3() {
			return component.GetField3();
		}
		public void SetField3(string value) {
			try {
				component.SetField3(value);
			} catch (NComponentException e) {
				throw new NWrapperException(e);
			}
		}
		/// <summary>
		/// Field4 has no setter and is not reset by the constructor.
		/// </summary>
		public string GetField4() {
			return component.GetField4();
		}
		public string GetField5() {
			return component.GetField5();
		}
		public void SetField5(string value) {
			try {
				component.SetField5(value);
			} catch (NComponentException e) {
				throw new NWrapperException(e);
			}
		}
		/// <summary>
		/// Line operations act on the component's list directly; valid indexes run from 0 to
		/// GetLineCount() - 1.
		/// </summary>
		public void RemoveLine(int index) {
			component.GetLines().RemoveAt(index);
		}
		public void ClearLines() {
			component.GetLines().Clear();
		}
		/// <summary>
		/// Adds a blank NLineListLine at the end; with 3 lines, the new line is index 3 and the
		/// count becomes 4.
		/// </summary>
		public void AddLine() {
			component.GetLines().Add(new NLineListLine());
		}
		public int GetLineCount() {
			return component.GetLines().Count;
		}
		/// <summary>
		/// Casts the element to NLineListLine, the type AddLine inserts; an element of another type
		/// throws InvalidCastException.
		/// </summary>
		public string GetLineField1(int index) {
			return ((NLineListLine)component.GetLines()[index]).GetField1();
		}
		/// <summary>
		/// Only NComponentException from the line is translated; index and cast failures escape
		/// unchanged.
		/// </summary>
		public void SetLineField1(int index, string value) {
			try {
				((NLineListLine)component.GetLines()[index]).SetField1(value);
			} catch (NComponentException e) {
				throw new NWrapperException(e);
			}
		}
		public string GetLineField2(int index) {
			return ((NLineListLine)component.GetLines()[index]).GetField2();
		}
		public void SetLineField2(int index, string value) {
			try {
				((NLineListLine)component.GetLines()[index]).SetField2(value);
			} catch (NComponentException e) {
				throw new NWrapperException(e);
			}
		}
		public string GetLineField3(int index) {
			return ((NLineListLine)component.GetLines()[index]).GetField3();
		}
		public void SetLineField3(int index, string value) {
			try {
				((NLineListLine)component.GetLines()[index]).SetField3(value);
			} catch (NComponentException e) {
				throw new NWrapperException(e);
			}
		}
		public string GetLineField4(int index) {
			return ((NLineListLine)component.GetLines()[index]).GetField4();
		}
		public void SetLineField4(int index, string value) {
			try {
				((NLineListLine)component.GetLines()[index]).SetField4(value);
			} catch (NComponentException e) {
				throw new NWrapperException(e);
			}
		}
		public string GetLineField5(int index) {
			return ((NLineListLine)component.GetLines()[index]).GetField5();
		}
		public void SetLineField5(int index, string value) {
			try {
				((NLineListLine)component.GetLines()[index]).SetField5(value);
			} catch (NComponentException e) {
				throw new NWrapperException(e);
			}
		}
		public string GetLineField6(int index) {
			return ((NLineListLine)component.GetLines()[index]).GetField6();
		}
		public void SetLineField6(int index, string value) {
			try {
				((NLineListLine)component.GetLines()[index]).SetField6(value);
			} catch (NComponentException e) {
				throw new NWrapperException(e);
			}
		}
		public string GetLineField7(int index) {
			return ((NLineListLine)component.GetLines()[index]).GetField7();
		}
		public void SetLineField7(int index, string value) {
			try {
				((NLineListLine)component.GetLines()[index]).SetField7(value);
			} catch (NComponentException e) {
				throw new NWrapperException(e);
			}
		}
		public string GetLineField8(int index) {
			return ((NLineListLine)component.GetLines()[index]).GetField8();
		}
		public void SetLineField8(int index, string value) {
			try {
				((NLineListLine)component.GetLines()[index]).SetField8(value);
			} catch (NComponentException e) {
				throw new NWrapperException(e);
			}
		}
		public string GetLineField9(int index) {
			return ((NLineListLine)component.GetLines()[index]).GetField9();
		}
		public void SetLineField9(int index, string value) {
			try {
				((NLineListLine)component.GetLines()[index]).SetField9(value);
			} catch (NComponentException e) {
				throw new NWrapperException(e);
			}
		}
		public string GetLineField10(int index) {
			return ((NLineListLine)component.GetLines()[index]).GetField10();
		}
		public void SetLineField10(int index, string value) {
			try {
				((NLineListLine)component.GetLines()[index]).SetField10(value);
			} catch (NComponentException e) {
				throw new NWrapperException(e);
			}
		}
		public string GetLineField11(int index) {
			return ((NLineListLine)component.GetLines()[index]).GetField11();
		}
		public void SetLineField11(int index, string value) {
			try {
				((NLineListLine)component.GetLines()[index]).SetField11(value);
			} catch (NComponentException e) {
				throw new NWrapperException(e);
			}
		}
		public string GetLineField12(int index) {
			return ((NLineListLine)component.GetLines()[index]).GetField12();
		}
		public void SetLineField12(int index, string value) {
			try {
				((NLineListLine)component.GetLines()[index]).SetField12(value);
			} catch (NComponentException e) {
				throw new NWrapperException(e);
			}
		}
		public string GetLineField13(int index) {
			return ((NLineListLine)component.GetLines()[index]).GetField13();
		}
		public void SetLineField13(int index, string value) {
			try {
				((NLineListLine)component.GetLines()[index]).SetField13(value);
			} catch (NComponentException e) {
				throw new NWrapperException(e);
			}
		}
		public string GetLineField14(int index) {
			return ((NLineListLine)component.GetLines()[index]).GetField14();
		}
		public void SetLineField14(int index, string value) {
			try {
				((NLineListLine)component.GetLines()[index]).SetField14(value);
			} catch (NComponentException e) {
				throw new NWrapperException(e);
			}
		}
		/// <summary>
		/// Line field 15 is read-only: there is no SetLineField15.
		/// </summary>
		public string GetLineField15(int index) {
			return ((NLineListLine)component.GetLines()[index]).GetField15();
		}
		public string GetField6() {
			return component.GetField6();
		}
		public void SetField6(string value) {
			try {
				component.SetField6(value);
			} catch (NComponentException e) {
				throw new NWrapperException(e);
			}
		}
		public string GetField7() {
			return component.GetField7();
		}
		public void SetField7(string value) {
			try {
				component.SetField7(value);
			} catch (NComponentException e) {
				throw new NWrapperException(e);
			}
		}
		public string GetField8() {
			return component.GetField8();
		}
		public void SetField8(string value) {
			try {
				component.SetField8(value);
			} catch (NComponentException e) {
				throw new NWrapperException(e);
			}
		}
		/// <summary>
		/// The connection string is write-only here; no getter is exposed.
		/// </summary>
		public void SetConnectionString(string value) {
			try {
				component.SetConnectionString(value);
			} catch (NComponentException e) {
				throw new NWrapperException(e);
			}
		}
		/// <summary>
		/// Request XML can only be read, while response XML can be read and written.
		/// </summary>
		public string GetXmlRq() {
			return component.GetXmlRq();
		}
		public void SetRequestMode(int value) {
			try {
				component.SetRequestMode(value);
			} catch (NComponentException e) {
				throw new NWrapperException(e);
			}
		}
		public string GetXmlRs() {
			return component.GetXmlRs();
		}
		public void SetXmlRs(string value) {
			try {
				component.SetXmlRs(value);
			} catch (NComponentException e) {
				throw new NWrapperException(e);
			}
		}
		/// <summary>
		/// The XML version can be set but not read through this wrapper.
		/// </summary>
		public void SetXmlVersion(string value) {
			try {
				component.SetXmlVersion(value);
			} catch (NComponentException e) {
				throw new NWrapperException(e);
			}
		}
		/// <summary>
		/// Field9 and Field10 are read-only and not reset by the constructor.
		/// </summary>
		public string GetField9() {
			return component.GetField9();
		}
		public string GetField10() {
			return component.GetField10();
		}
		public string GetField11() {
			return component.GetField11();
		}
		public void SetField11(string value) {
			try {
				component.SetField11(value);
			} catch (NComponentException e) {
				throw new NWrapperException(e);
			}
		}
		/// <summary>
		/// Actions, Config and named values forward to the component with the usual
		/// NComponentException translation.
		/// </summary>
		public void RunAction1() {
			try {
				component.RunAction1();
			} catch (NComponentException e) {
				throw new NWrapperException(e);
			}
		}
		public string Config(string setting) {
			try {
				return component.Config(setting);
			} catch (NComponentException e) {
				throw new NWrapperException(e);
			}
		}
		public void RunAction2() {
			try {
				component.RunAction2();
			} catch (NComponentException e) {
				throw new NWrapperException(e);
			}
		}
		public void RunActionWithValue(string value) {
			try {
				component.RunActionWithValue(value);
			} catch (NComponentException e) {
				throw new NWrapperException(e);
			}
		}
		public void SetNamedValue(string name, string value) {
			try {
				component.SetNamedValue(name, value);
			} catch (NComponentException e) {
				throw new NWrapperException(e);
			}
		}
		public void RunAction3() {
			try {
				component.RunAction3();
			} catch (NComponentException e) {
				throw new NWrapperException(e);
			}
		}
		#endregion
		#region 'Events
		/// <summary>
		/// Fire methods forward to the sink when one is present and are virtual, so subclasses can
		/// override them.
		/// </summary>
		public virtual void FireError(int code, string description) {
			if (null != eventSink) {
				eventSink.OnError(code, description);
			}
		}
		/// <summary>
		/// The accept array is shared with the sink, so any values it writes are visible to the
		/// caller.
		/// </summary>
		public virtual void FireSSLServerAuthentication(byte[] certEncoded, string certSubject, string certIssuer, string status, bool[] accept) {
			if (null != eventSink) {
				eventSink.OnSSLServerAuthentication(certEncoded, certSubject, certIssuer, status, accept);
			}
		}
		public virtual void FireSSLStatus(string message) {
			if (null != eventSink) {
				eventSink.OnSSLStatus(message);
			}
		}
		public virtual void FireStatus(string message) {
			if (null != eventSink) {
				eventSink.OnStatus(message);
			}
		}
		public virtual void FireWarning(int code, string description) {
			if (null != eventSink) {
				eventSink.OnWarning(code, description);
			}
		}
		#endregion
	}
}
