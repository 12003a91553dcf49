/*
 * Wraps a PriceLevel component behind a listener-based facade. The constructor creates the client
 * with the wrapper as its event sink and applies default settings, and each accessor then forwards
 * to the client. Setters and actions turn a ComponentException into a ComponentWrapperException,
 * while getters and the item adder pass through unwrapped. Client events reach the optional
 * listener, and PriceLevelWrapper adds a constructor that applies connection settings from an
 * OperationContext. After Dispose the client field is null, so any further forwarding call fails.
 */
using System;

namespace rqo240H {
	internal class PriceLevelWrapperBase : PriceLevelEvents, QbxmlSessionEvents, TransportEvents, IDisposable {
	
		public PriceLevelWrapperBase() : this(null) {
		}
		public PriceLevelWrapperBase(PriceLevelWrapperListener listener) : this(listener, null) {
		}

		private PriceLevel client = null;
		private PriceLevelWrapperListener events = null;
		/// <summary>
		/// Owner defaults to the wrapper itself. A ComponentException during initialization is
		/// swallowed. If it comes from the PriceLevel constructor, the client stays null; if it
		/// comes from a later call, the remaining defaults are skipped.
		/// </summary>
		public PriceLevelWrapperBase(PriceLevelWrapperListener listener, Object owner) {
			events = listener;

			try {
				client = new PriceLevel(this, (owner == null ? this : owner));
	
				client.A("");
				client.SetActive(true);
				client.SetName("");
				client.M(0);
				client.SetConnectionString("");
				client.SetRequestMode(0);
			} catch (ComponentException) {
			}

        }

		/// <summary>
		/// The null check and the reset make a second Dispose call do nothing.
		/// </summary>
		public void Dispose() {
			if (client != null) {
				client.Dispose();
				client = null;
			}
		}

		public String GetFixedPercentage() {
			return client.GetFixedPercentage();
		}

		public void SetFixedPercentage(String value) {
			try {
				client.A(value);
			} catch (ComponentException ex) {
				throw new ComponentWrapperException(ex);
			}
		}

		public bool IsActive() {
			return client.IsActive();
		}

		public void SetActive(bool value) {
			try {
				client.SetActive(value);
			} catch (ComponentException ex) {
				throw new ComponentWrapperException(ex);
			}
		}

		/// <summary>
		/// Appends a new PriceLevelPerItem to the list that the item accessors index, so the new
		/// entry's index is ItemCount() - 1.
		/// </summary>
		public void AddItem() {
			client.UfH().Add(new PriceLevelPerItem());
		}

		public Int32 ItemCount() {
			return client.UfH().Count;
		}

		/// <summary>
		/// Item accessors cast each list entry to PriceLevelPerItem, and the index is passed
		/// straight to the list.
		/// </summary>
		public String GetItemCustomPrice(Int32 index) {
			return ((PriceLevelPerItem)(client.UfH()[index])).GetCustomPrice();
		}

		public void SetItemCustomPrice(Int32 index, String value) {
			try {
				((PriceLevelPerItem)(client.UfH()[index])).p(value);
			} catch (ComponentException ex) {
				throw new ComponentWrapperException(ex);
			}
		}

		public String GetItemCustomPricePercent(Int32 index) {
			return ((PriceLevelPerItem)(client.UfH()[index])).GetCustomPricePercent();
		}

		public void SetItemCustomPricePercent(Int32 index, String value) {
			try {
				((PriceLevelPerItem)(client.UfH()[index])).s(value);
			} catch (ComponentException ex) {
				throw new ComponentWrapperException(ex);
			}
		}

		public String GetItemId(Int32 index) {
			return ((PriceLevelPerItem)(client.UfH()[index])).GetItemId();
		}

		public void SetItemId(Int32 index, String value) {
			try {
				((PriceLevelPerItem)(client.UfH()[index])).SetItemId(value);
			} catch (ComponentException ex) {
				throw new ComponentWrapperException(ex);
			}
		}

		public String GetItemName(Int32 index) {
			return ((PriceLevelPerItem)(client.UfH()[index])).i();
		}

		public void SetItemName(Int32 index, String value) {
			try {
				((PriceLevelPerItem)(client.UfH()[index])).SetItemName(value);
			} catch (ComponentException ex) {
				throw new ComponentWrapperException(ex);
			}
		}

		public String GetName() {
			return client.GetName();
		}

		public void SetName(String value) {
			try {
				client.SetName(value);
			} catch (ComponentException ex) {
				throw new ComponentWrapperException(ex);
			}
		}

		public Int32 GetPriceLevelType() {
			return client.GetPriceLevelType();
		}

		public void SetPriceLevelType(Int32 value) {
			try {
				client.M(value);
			} catch (ComponentException ex) {
				throw new ComponentWrapperException(ex);
			}
		}

		/// <summary>
		/// Sv forwards to SetConnectionString, and Sd, SB and SP forward in the same way to
		/// SetRequestMode, LoadResponse and SetQbxmlVersion, each with the same exception wrapping.
		/// </summary>
		public void Sv(String value) {
			try {
				client.SetConnectionString(value);
			} catch (ComponentException ex) {
				throw new ComponentWrapperException(ex);
			}
		}

		/// <summary>
		/// Hq and HX return the client's last request and last response text without exception
		/// wrapping.
		/// </summary>
		public String Hq() {
			return client.GetLastRequest();
		}

		public void Sd(Int32 value) {
			try {
				client.SetRequestMode(value);
			} catch (ComponentException ex) {
				throw new ComponentWrapperException(ex);
			}
		}

		public String HX() {
			return client.GetLastResponse();
		}

		public void SB(String value) {
			try {
				client.LoadResponse(value);
			} catch (ComponentException ex) {
				throw new ComponentWrapperException(ex);
			}
		}

		public void SP(String value) {
			try {
				client.SetQbxmlVersion(value);
			} catch (ComponentException ex) {
				throw new ComponentWrapperException(ex);
			}
		}

		public String GetId() {
			return client.GetId();
		}

		public void Add() {
			try {
				client.Add();
			} catch (ComponentException ex) {
				throw new ComponentWrapperException(ex);
			}
		}

		/// <summary>
		/// Returns the client's Config result for the given setting string.
		/// </summary>
		public String Sk(String value) {
			try {
				return client.Config(value);
			} catch (ComponentException ex) {
				throw new ComponentWrapperException(ex);
			}
		}

		public void Delete() {
			try {
				client.WG();
			} catch (ComponentException ex) {
				throw new ComponentWrapperException(ex);
			}
		}

		public void Get(String value) {
			try {
				client.Get(value);
			} catch (ComponentException ex) {
				throw new ComponentWrapperException(ex);
			}
		}

		public void GetByName(String value) {
			try {
				client.GetByName(value);
			} catch (ComponentException ex) {
				throw new ComponentWrapperException(ex);
			}
		}

		public void Update() {
			try {
				client.Update();
			} catch (ComponentException ex) {
				throw new ComponentWrapperException(ex);
			}
		}

		/// <summary>
		/// Each event handler is virtual and forwards to the listener only when one was given; with
		/// no listener the event is dropped.
		/// </summary>
		public virtual void OnLog(Int32 code, String message) {
			if (events != null) {
				events.OnLog(code, message);
			}
		}

		public virtual void OnServerCertificate(Byte[] data, String first, String second, String third, bool[] flags) {
			if (events != null) {
				events.OnServerCertificate(data, first, second, third, flags);
			}
		}

		public virtual void OnStatus(String value) {
			if (events != null) {
				events.OnStatus(value);
			}
		}

		public virtual void OnRequestText(String value) {
			if (events != null) {
				events.OnRequestText(value);
			}
		}

		public virtual void OnWarning(Int32 code, String message) {
			if (events != null) {
				events.OnWarning(code, message);
			}
		}
	}

	/// <summary>
	///   Connection Class
	/// </summary>
	internal class PriceLevelWrapper : PriceLevelWrapperBase, ComponentWrapper {

		/// <summary>
		/// Uses the base default constructor, so no listener is attached.
		/// </summary>
		public PriceLevelWrapper() {
		}

		/// <summary>
		/// Connection settings are applied after the base constructor has created and initialized
		/// the client.
		/// </summary>
		public PriceLevelWrapper(OperationContext settings) {
			OperationBase.ApplyConnectionSettings(settings, this);
		}

	}

}
