/*
 * Wraps one Company engine component behind methods that read company details, a
 * subscribed-service list read by index, request and response text, and a few connection and
 * request settings. The constructor builds the component with this instance as its event sink and
 * resets three settings; a ComponentException there is swallowed. Query runs the component's V()
 * call. Setters, Query and Config lookups turn ComponentException into ComponentWrapperException,
 * while getters pass engine exceptions through unchanged. Engine callbacks are forwarded to the
 * optional listener, and Dispose releases the component and nulls the field.
 */
using System;
using System.Data.Common;
using System.Resources;
using System.Dynamic;
using System.Runtime;

namespace rqo240H
{
  /// <summary>
  /// Counterpart of CheckWrapperBase over a Company component and a CompanyWrapperListener listener. Most values are read-only here;
  /// only a few settings can be written, and ComponentException from writes and actions becomes ComponentWrapperException.
  /// </summary>
  internal class CompanyWrapperBase : CompanyEvents, QbxmlSessionEvents, TransportEvents, System.IDisposable 
  {
		/// <summary>
		/// Chains with a null listener, so callbacks are dropped.
		/// </summary>
		public CompanyWrapperBase():this(null)
		{
		}

		public CompanyWrapperBase(CompanyWrapperListener listener):
			this(listener, null)
		{
		}

		/// <summary>
		/// Stays null if the Company constructor throws, because the exception is swallowed below.
		/// </summary>
		private Company component = null;

        private CompanyWrapperListener eventListener = null;
		public CompanyWrapperBase(CompanyWrapperListener listener, object owner)
		{
			eventListener = listener;
			try
			{
				// A null owner is replaced by this instance. Only three settings are reset, to
				// empty, empty and 0, and a ComponentException here is caught and not rethrown.
				component = new Company(this, (owner == null) ? this : owner);
				// If this reset throws, the connection string and request mode resets after it are
				// skipped.
				component.T("");
				component.SetConnectionString("");
				component.SetRequestMode(0);
			}
			catch (ComponentException )
			{
			}
		}

		/// <summary>
		/// Safe to call twice: the null test makes the second call a no-op.
		/// </summary>
		public void Dispose()
		{
			bool disposed = component == null;
			if (!disposed)
			{
				component.Dispose();
				component = null;
			}
		}

		/// <summary>
		/// No try block here or in the other detail getters, so engine exceptions reach the caller
		/// unchanged.
		/// </summary>
		public string GetAddress()
		{
			string result = component.w();
			return result;
		}

		public string GetCompanyName()
		{
			string result = component.Q();
			return result;
		}

		public string GetCompanyType()
		{
			string result = component.oV();
			return result;
		}

		public string GetEin()
		{
			string result = component.oQ();
			return result;
		}

		public string GetEmail()
		{
			string result = component.T();
			return result;
		}

		public string GetFax()
		{
			string result = component.J();
			return result;
		}

		public string GetFirstMonthFiscalYear()
		{
			string result = component.r();
			return result;
		}

		public string GetFirstMonthIncomeTaxYear()
		{
			string result = component.b();
			return result;
		}

		public string GetLegalAddress()
		{
			string result = component.M();
			return result;
		}

		public string GetLegalCompanyName()
		{
			string result = component.F();
			return result;
		}

		public string GetPhone()
		{
			string result = component.A();
			return result;
		}

		public void Sv(string value)
		{
			try
			{
				component.SetConnectionString(value);
			}
			catch (ComponentException ex)
			{
				throw new ComponentWrapperException(ex);
			}
		}

		/// <summary>
		/// These two read through the QbxmlComponent view of the component rather than through Company directly.
		/// </summary>
		public string Hq()
		{
			string result = ((QbxmlComponent)component).GetLastRequest();
			return result;
		}

		/// <summary>
		/// Read through the QbxmlComponent view, while Sd sets it on Company directly. It returns 0
		/// right after construction unless the reset failed.
		/// </summary>
		public int GetRequestMode()
		{
			int result = ((QbxmlComponent)component).GetRequestMode();
			return result;
		}

		public void Sd(int value)
		{
			try
			{
				component.SetRequestMode(value);
			}
			catch (ComponentException ex)
			{
				throw new ComponentWrapperException(ex);
			}
		}

		public string HX()
		{
			string result = component.GetLastResponse();
			return result;
		}

		public void SB(string value)
		{
			try
			{
				component.LoadResponse(value);
			}
			catch (ComponentException ex)
			{
				throw new ComponentWrapperException(ex);
			}
		}

		public void SP(string value)
		{
			try
			{
				component.SetQbxmlVersion(value);
			}
			catch (ComponentException ex)
			{
				throw new ComponentWrapperException(ex);
			}
		}

		/// <summary>
		/// This class never adds, removes or clears entries in the Company list. index must lie within
		/// 0..i()-1 for the three accessors below.
		/// </summary>
		public int SubscribedServiceCount()
		{
			// Valid indexes for the three service accessors run from 0 to this count minus one.
			int count = component.oM().Count;
			return count;
		}

		public string GetServiceDomain(int index)
		{
			// Each call re-reads the list and casts the element to SubscribedService.
			string result = ((SubscribedService)component.oM()[index]).GetDomain();
			return result;
		}

		public string GetServiceName(int index)
		{
			string result = ((SubscribedService)component.oM()[index]).GetName();
			return result;
		}

		public string GetServiceStatus(int index)
		{
			string result = ((SubscribedService)component.oM()[index]).GetStatus();
			return result;
		}

		public string GetShipAddress()
		{
			string result = component.y();
			return result;
		}

		public string GetSsn()
		{
			string result = component.oF();
			return result;
		}

		public string GetTaxForm()
		{
			string result = component.ow();
			return result;
		}

		public string GetWebsite()
		{
			string result = component.p();
			return result;
		}
		public string Sk(string name)
		{
			try
			{
				return component.Config(name);
			}
			catch (ComponentException ex)
			{
				throw new ComponentWrapperException(ex);
			}
		}

		/// <summary>
		/// Runs V() on the component. An engine failure becomes ComponentWrapperException.
		/// </summary>
		public void Query()
		{
			try
			{
				component.V();
			}
			catch (ComponentException ex)
			{
				throw new ComponentWrapperException(ex);
			}
		}

		public virtual void OnLog(int code, string message)
		{
			bool noListener = eventListener == null;
			if (!noListener)
			{
				eventListener.OnLog(code, message);
			}
		}

		/// <summary>
		/// The flags array is passed through as the same reference, so changes the listener makes
		/// to it are visible to the caller.
		/// </summary>
		public virtual void OnServerCertificate(byte[] data, string first, string second, string third, bool[] flags)
		{
			bool noListener = eventListener == null;
			if (!noListener)
			{
				eventListener.OnServerCertificate(data, first, second, third, flags);
			}
		}

		public virtual void OnStatus(string text)
		{
			bool noListener = eventListener == null;
			if (!noListener)
			{
				eventListener.OnStatus(text);
			}
		}

		public virtual void OnRequestText(string text)
		{
			bool noListener = eventListener == null;
			if (!noListener)
			{
				eventListener.OnRequestText(text);
			}
		}

		public virtual void OnWarning(int code, string message)
		{
			bool noListener = eventListener == null;
			if (!noListener)
			{
				eventListener.OnWarning(code, message);
			}
		}
	}
}
