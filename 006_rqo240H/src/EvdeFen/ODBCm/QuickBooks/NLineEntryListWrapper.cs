/*
 * Wraps an NLineEntryListComponent behind getters, setters and action methods. Setters and actions
 * translate the component's NComponentException into NWrapperException, while getters pass results
 * and errors straight through. The component holds two collections: lines, which callers add,
 * remove, clear and edit by index, and entries, which are only read here. Request XML can only be
 * read back, while response XML and the XML version can also be set. Component callbacks arrive
 * through the Fire methods and go to an optional event sink; Dispose releases the component, after
 * which only Dispose and the Fire methods still work.
 */
using System;

namespace EvdeFen.ODBCm.quickbooks {
	/// <summary>
	/// The wrapper hands itself to its component as the first constructor argument and implements
	/// the event methods the component may call.
	/// </summary>
	internal class NLineEntryListWrapper : NLineEntryListWrapperBase, INXmlExchange, INComponentEvents, IDisposable {
		#region 'Constructors
		/// <summary>
		/// No event sink, so every Fire method becomes a no-op; the wrapper itself becomes the
		/// owner.
		/// </summary>
		public NLineEntryListWrapper() : this(null) {
		}
		/// <summary>
		/// Sink only; owner defaults to the wrapper itself through the three-argument constructor.
		/// </summary>
		public NLineEntryListWrapper(INLineEntryListEvents eventSink) : this(eventSink, null) {
		}
		/// <summary>
		/// Single backing component. It is null if its constructor threw and after Dispose, and
		/// every member except Dispose and the Fire methods dereferences it.
		/// </summary>
		private NLineEntryListComponent component = null;
		/// <summary>
		/// Optional receiver of forwarded events; null means events are dropped silently.
		/// </summary>
		private INLineEntryListEvents eventSink = null;
		/// <summary>
		/// Full constructor; a null owner is replaced by the wrapper itself.
		/// </summary>
		public NLineEntryListWrapper(INLineEntryListEvents eventSink, object owner) {
			// Assigned before the component exists, so any event the component raises through this
			// wrapper during setup can already be forwarded.
			this.eventSink = eventSink;
			// An NComponentException from any call here is swallowed: construction still returns,
			// the remaining resets are skipped, and if the component constructor itself threw,
			// component stays null.
			try {
				component = new NLineEntryListComponent(this, null == owner ? this : owner);
				// Resets the writable fields before callers touch them: strings to empty, the flag
				// to true and the request mode to 0. Field1, Field10, Field14 and Field15 have no
				// setter here and keep whatever the component starts with.
				component.SetField2("");
				component.SetField3("");
				component.SetField4("");
				component.SetField5("");
				component.SetField6("");
				component.SetField7("");
				component.SetFlag(true);
				component.SetField8("");
				component.SetField9("");
				component.SetConnectionString("");
				component.SetRequestMode(0);
				component.SetField11("");
				component.SetField12("");
				component.SetField13("");
				component.SetField16("");
				component.SetField17("");
				component.SetField18("");
				component.SetField19("");
				component.SetField20("");
			} catch (NComponentException) {
			}
		}
		#endregion
		#region 'Methods
		/// <summary>
		/// Disposes the component once and clears the reference, so a later Dispose does nothing,
		/// while any other member then throws NullReferenceException.
		/// </summary>
		public void Dispose() {
			if (null != component) {
				component.Dispose();
				component = null;
			}
		}
		/// <summary>
		/// Getters call the component directly and do not translate NComponentException. Field1 is
		/// read-only here: there is no SetField1.
		/// </summary>
		public string GetField1() {
			return component.GetField1();
		}
		public string GetField2() {
			return component.GetField2();
		}
		/// <summary>
		/// Setter pattern used throughout: an NComponentException becomes an NWrapperException
		/// carrying it, and other exception types pass through unchanged.
		/// </summary>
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
		public string GetField4() {
			return component.GetField4();
		}
		public void SetField4(string value) {
			try {
				component.SetField4(value);
			} catch (NComponentException e) {
				throw new NWrapperException(e);
			}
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
		/// <summary>
		/// The only boolean property; the constructor starts it at true.
		/// </summary>
		public bool GetFlag() {
			return component.GetFlag();
		}
		public void SetFlag(bool value) {
			try {
				component.SetFlag(value);
			} catch (NComponentException e) {
				throw new NWrapperException(e);
			}
		}
		/// <summary>
		/// Line operations go straight to the component's list with no exception translation;
		/// indexes run from 0 to GetLineCount() - 1.
		/// </summary>
		public void RemoveLine(int index) {
			component.GetLines().RemoveAt(index);
		}
		/// <summary>
		/// Removes every line, leaving GetLineCount() at 0.
		/// </summary>
		public void ClearLines() {
			component.GetLines().Clear();
		}
		/// <summary>
		/// Appends a blank NLineEntryListLine at the end; with 2 lines, the new one becomes index 2
		/// and the count becomes 3.
		/// </summary>
		public void AddLine() {
			component.GetLines().Add(new NLineEntryListLine());
		}
		public int GetLineCount() {
			return component.GetLines().Count;
		}
		/// <summary>
		/// Each line accessor casts the element to NLineEntryListLine, the type AddLine inserts; an
		/// element of any other type makes the cast throw InvalidCastException.
		/// </summary>
		public string GetLineField1(int index) {
			return ((NLineEntryListLine)component.GetLines()[index]).GetField1();
		}
		/// <summary>
		/// Only NComponentException raised by the line is translated, so an out-of-range index or a
		/// failed cast escapes as its own exception type.
		/// </summary>
		public void SetLineField1(int index, string value) {
			try {
				((NLineEntryListLine)component.GetLines()[index]).SetField1(value);
			} catch (NComponentException e) {
				throw new NWrapperException(e);
			}
		}
		public string GetLineField2(int index) {
			return ((NLineEntryListLine)component.GetLines()[index]).GetField2();
		}
		public void SetLineField2(int index, string value) {
			try {
				((NLineEntryListLine)component.GetLines()[index]).SetField2(value);
			} catch (NComponentException e) {
				throw new NWrapperException(e);
			}
		}
		public string GetLineField3(int index) {
			return ((NLineEntryListLine)component.GetLines()[index]).GetField3();
		}
		public void SetLineField3(int index, string value) {
			try {
				((NLineEntryListLine)component.GetLines()[index]).SetField3(value);
			} catch (NComponentException e) {
				throw new NWrapperException(e);
			}
		}
		public string GetLineField4(int index) {
			return ((NLineEntryListLine)component.GetLines()[index]).GetField4();
		}
		public void SetLineField4(int index, string value) {
			try {
				((NLineEntryListLine)component.GetLines()[index]).SetField4(value);
			} catch (NComponentException e) {
				throw new NWrapperException(e);
			}
		}
		public string GetLineField5(int index) {
			return ((NLineEntryListLine)component.GetLines()[index]).GetField5();
		}
		public void SetLineField5(int index, string value) {
			try {
				((NLineEntryListLine)component.GetLines()[index]).SetField5(value);
			} catch (NComponentException e) {
				throw new NWrapperException(e);
			}
		}
		public string GetLineField6(int index) {
			return ((NLineEntryListLine)component.GetLines()[index]).GetField6();
		}
		public void SetLineField6(int index, string value) {
			try {
				((NLineEntryListLine)component.GetLines()[index]).SetField6(value);
			} catch (NComponentException e) {
				throw new NWrapperException(e);
			}
		}
		public string GetLineField7(int index) {
			return ((NLineEntryListLine)component.GetLines()[index]).GetField7();
		}
		public void SetLineField7(int index, string value) {
			try {
				((NLineEntryListLine)component.GetLines()[index]).SetField7(value);
			} catch (NComponentException e) {
				throw new NWrapperException(e);
			}
		}
		public string GetLineField8(int index) {
			return ((NLineEntryListLine)component.GetLines()[index]).GetField8();
		}
		public void SetLineField8(int index, string value) {
			try {
				((NLineEntryListLine)component.GetLines()[index]).SetField8(value);
			} catch (NComponentException e) {
				throw new NWrapperException(e);
			}
		}
		public string GetLineField9(int index) {
			return ((NLineEntryListLine)component.GetLines()[index]).GetField9();
		}
		public void SetLineField9(int index, string value) {
			try {
				((NLineEntryListLine)component.GetLines()[index]).SetField9(value);
			} catch (NComponentException e) {
				throw new NWrapperException(e);
			}
		}
		public string GetLineField10(int index) {
			return ((NLineEntryListLine)component.GetLines()[index]).GetField10();
		}
		public void SetLineField10(int index, string value) {
			try {
				((NLineEntryListLine)component.GetLines()[index]).SetField10(value);
			} catch (NComponentException e) {
				throw new NWrapperException(e);
			}
		}
		public string GetLineField11(int index) {
			return ((NLineEntryListLine)component.GetLines()[index]).GetField11();
		}
		public void SetLineField11(int index, string value) {
			try {
				((NLineEntryListLine)component.GetLines()[index]).SetField11(value);
			} catch (NComponentException e) {
				throw new NWrapperException(e);
			}
		}
		public string GetLineField12(int index) {
			return ((NLineEntryListLine)component.GetLines()[index]).GetField12();
		}
		public void SetLineField12(int index, string value) {
			try {
				((NLineEntryListLine)component.GetLines()[index]).SetField12(value);
			} catch (NComponentException e) {
				throw new NWrapperException(e);
			}
		}
		public string GetLineField13(int index) {
			return ((NLineEntryListLine)component.GetLines()[index]).GetField13();
		}
		public void SetLineField13(int index, string value) {
			try {
				((NLineEntryListLine)component.GetLines()[index]).SetField13(value);
			} catch (NComponentException e) {
				throw new NWrapperException(e);
			}
		}
		public string GetLineField14(int index) {
			return ((NLineEntryListLine)component.GetLines()[index]).GetField14();
		}
		public void SetLineField14(int index, string value) {
			try {
				((NLineEntryListLine)component.GetLines()[index]).SetField14(value);
			} catch (NComponentException e) {
				throw new NWrapperException(e);
			}
		}
		/// <summary>
		/// Line fields 15 and 16 are write-only through this wrapper: there is no GetLineField15 or
		/// GetLineField16.
		/// </summary>
		public void SetLineField15(int index, string value) {
			try {
				((NLineEntryListLine)component.GetLines()[index]).SetField15(value);
			} catch (NComponentException e) {
				throw new NWrapperException(e);
			}
		}
		public void SetLineField16(int index, string value) {
			try {
				((NLineEntryListLine)component.GetLines()[index]).SetField16(value);
			} catch (NComponentException e) {
				throw new NWrapperException(e);
			}
		}
		public string GetLineField17(int index) {
			return ((NLineEntryListLine)component.GetLines()[index]).GetField17();
		}
		public void SetLineField17(int index, string value) {
			try {
				((NLineEntryListLine)component.GetLines()[index]).SetField17(value);
			} catch (NComponentException e) {
				throw new NWrapperException(e);
			}
		}
		public string GetLineField18(int index) {
			return ((NLineEntryListLine)component.GetLines()[index]).GetField18();
		}
		public void SetLineField18(int index, string value) {
			try {
				((NLineEntryListLine)component.GetLines()[index]).SetField18(value);
			} catch (NComponentException e) {
				throw new NWrapperException(e);
			}
		}
		public string GetLineField19(int index) {
			return ((NLineEntryListLine)component.GetLines()[index]).GetField19();
		}
		public void SetLineField19(int index, string value) {
			try {
				((NLineEntryListLine)component.GetLines()[index]).SetField19(value);
			} catch (NComponentException e) {
				throw new NWrapperException(e);
			}
		}
		public string GetLineField20(int index) {
			return ((NLineEntryListLine)component.GetLines()[index]).GetField20();
		}
		public void SetLineField20(int index, string value) {
			try {
				((NLineEntryListLine)component.GetLines()[index]).SetField20(value);
			} catch (NComponentException e) {
				throw new NWrapperException(e);
			}
		}
		public string GetLineField21(int index) {
			return ((NLineEntryListLine)component.GetLines()[index]).GetField21();
		}
		public void SetLineField21(int index, string value) {
			try {
				((NLineEntryListLine)component.GetLines()[index]).SetField21(value);
			} catch (NComponentException e) {
				throw new NWrapperException(e);
			}
		}
		public string GetLineField22(int index) {
			return ((NLineEntryListLine)component.GetLines()[index]).GetField22();
		}
		public void SetLineField22(int index, string value) {
			try {
				((NLineEntryListLine)component.GetLines()[index]).SetField22(value);
			} catch (NComponentException e) {
				throw new NWrapperException(e);
			}
		}
		public string GetLineField23(int index) {
			return ((NLineEntryListLine)component.GetLines()[index]).GetField23();
		}
		public void SetLineField23(int index, string value) {
			try {
				((NLineEntryListLine)component.GetLines()[index]).SetField23(value);
			} catch (NComponentException e) {
				throw new NWrapperException(e);
			}
		}
		/// <summary>
		/// Entries are a separate collection that this wrapper only reads; nothing here adds or
		/// removes entries, so the count reflects what the component stored itself.
		/// </summary>
		public int GetEntryCount() {
			return component.GetEntries().Count;
		}
		/// <summary>
		/// Entry accessors cast to NLineEntryListEntry and expose fields 1 to 6 with no setters and
		/// no exception translation.
		/// </summary>
		public string GetEntryField1(int index) {
			return ((NLineEntryListEntry)component.GetEntries()[index]).GetField1();
		}
		public string GetEntryField2(int index) {
			return ((NLineEntryListEntry)component.GetEntries()[index]).GetField2();
		}
		public string GetEntryField3(int index) {
			return ((NLineEntryListEntry)component.GetEntries()[index]).GetField3();
		}
		public string GetEntryField4(int index) {
			return ((NLineEntryListEntry)component.GetEntries()[index]).GetField4();
		}
		public string GetEntryField5(int index) {
			return ((NLineEntryListEntry)component.GetEntries()[index]).GetField5();
		}
		public string GetEntryField6(int index) {
			return ((NLineEntryListEntry)component.GetEntries()[index]).GetField6();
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
		public string GetField9() {
			return component.GetField9();
		}
		public void SetField9(string value) {
			try {
				component.SetField9(value);
			} catch (NComponentException e) {
				throw new NWrapperException(e);
			}
		}
		public string GetConnectionString() {
			return component.GetConnectionString();
		}
		public void SetConnectionString(string value) {
			try {
				component.SetConnectionString(value);
			} catch (NComponentException e) {
				throw new NWrapperException(e);
			}
		}
		/// <summary>
		/// Request XML is only readable; callers cannot set it through this wrapper.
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
		/// <summary>
		/// Response XML is both readable and settable, so a response can be handed to the component
		/// as well as read from it.
		/// </summary>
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
		public string GetXmlVersion() {
			return component.GetXmlVersion();
		}
		public void SetXmlVersion(string value) {
			try {
				component.SetXmlVersion(value);
			} catch (NComponentException e) {
				throw new NWrapperException(e);
			}
		}
		/// <summary>
		/// Read-only, and unlike its neighbours not reset by the constructor.
		/// </summary>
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
		public string GetField12() {
			return component.GetField12();
		}
		public void SetField12(string value) {
			try {
				component.SetField12(value);
			} catch (NComponentException e) {
				throw new NWrapperException(e);
			}
		}
		public string GetField13() {
			return component.GetField13();
		}
		public void SetField13(string value) {
			try {
				component.SetField13(value);
			} catch (NComponentException e) {
				throw new NWrapperException(e);
			}
		}
		/// <summary>
		/// Fields 14 and 15 are read-only and, like Field1 and Field10, are left untouched by the
		/// constructor.
		/// </summary>
		public string GetField14() {
			return component.GetField14();
		}
		public string GetField15() {
			return component.GetField15();
		}
		public string GetField16() {
			return component.GetField16();
		}
		public void SetField16(string value) {
			try {
				component.SetField16(value);
			} catch (NComponentException e) {
				throw new NWrapperException(e);
			}
		}
		public string GetField17() {
			return component.GetField17();
		}
		public void SetField17(string value) {
			try {
				component.SetField17(value);
			} catch (NComponentException e) {
				throw new NWrapperException(e);
			}
		}
		public string GetField18() {
			return component.GetField18();
		}
		public void SetField18(string value) {
			try {
				component.SetField18(value);
			} catch (NComponentException e) {
				throw new NWrapperException(e);
			}
		}
		public string GetField19() {
			return component.GetField19();
		}
		public void SetField19(string value) {
			try {
				component.SetField19(value);
			} catch (NComponentException e) {
				throw new NWrapperException(e);
			}
		}
		public string GetField20() {
			return component.GetField20();
		}
		public void SetField20(string value) {
			try {
				component.SetField20(value);
			} catch (NComponentException e) {
				throw new NWrapperException(e);
			}
		}
		/// <summary>
		/// Actions and Config forward to the component with the same NComponentException
		/// translation; what they do happens inside the component.
		/// </summary>
		public void RunAction1() {
			try {
				component.RunAction1();
			} catch (NComponentException e) {
				throw new NWrapperException(e);
			}
		}
		/// <summary>
		/// Returns whatever the component returns for the given setting string.
		/// </summary>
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
		/// <summary>
		/// Passes the name and value pair to the component unchanged.
		/// </summary>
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
		/// Each Fire method forwards only when a sink was supplied, and otherwise drops the event
		/// without error. The methods are virtual, so a subclass can intercept events.
		/// </summary>
		public virtual void FireError(int code, string description) {
			if (null != eventSink) {
				eventSink.OnError(code, description);
			}
		}
		/// <summary>
		/// The accept array is shared between the sink and the caller, so anything the sink writes
		/// into it is visible to the caller after the call.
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
		/// <summary>
		/// Status and warning events are forwarded with the same null check.
		/// </summary>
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
