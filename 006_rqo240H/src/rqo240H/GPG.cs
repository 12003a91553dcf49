/*
 * Models a credit card info aggregate with six child values: card number, expiration month and
 * year, name on card, card address and postal code. InitializeFields creates the field objects and
 * places them in the inherited slot array, and each getter and setter pair reads or writes one of
 * those objects directly. Because the fields stay null until InitializeFields has run, the
 * accessors depend on it having been called first.
 */
namespace rqo240H {
	using System;
	
	
	sealed class GPG : QbAggregateField, System.ICloneable {
		private StringField cardNumberField;
		
		private NumberField expirationMonthField;
		
		private NumberField expirationYearField;
		
		private StringField nameOnCardField;
		
		private StringField cardAddressField;
		
		private StringField postalCodeField;
		
		// Constructor
		public GPG() {
			// The name becomes the element name printed in XML
			V("CreditCardInfo", 1, 1, 2);
		}
		
		public object Clone() {
			// MemberwiseClone makes a shallow copy, so the clone holds references to the same six
			// field objects as the original, and a value set through one is seen through the
			// other.
			object copy = this.MemberwiseClone();
			return copy;
		}
		
		protected internal override void InitializeFields() {
			cardNumberField = new StringField(null, "", "CreditCardNumber", "CreditCardNumber", 1, 1, 2);
			// The two expiration fields are numeric with a default of 0, so their getters G and u
			// return int while the other four getters return strings.
			expirationMonthField = new NumberField(null, 0, "ExpirationMonth", "ExpirationMonth", 1, 1, 2);
			expirationYearField = new NumberField(null, 0, "ExpirationYear", "ExpirationYear", 1, 1, 2);
			nameOnCardField = new StringField(null, "", "NameOnCard", "NameOnCard", 1, 1, 2);
			cardAddressField = new StringField(null, "", "CreditCardAddress", "CreditCardAddress", 1, 1, 2);
			postalCodeField = new StringField(null, "", "CreditCardPostalCode", "CreditCardPostalCode", 1, 1, 2);
			// The slot order sets the order of child elements in the XML, so it must follow the
			// CreditCardInfo schema sequence. The count in fieldCount must match the array length.
			((QbFieldGroup)this).o = new QbField[6];
			this.fieldCount = 6;
			((QbFieldGroup)this).o[0] = this.cardNumberField;
			((QbFieldGroup)this).o[1] = this.expirationMonthField;
			((QbFieldGroup)this).o[2] = this.expirationYearField;
			((QbFieldGroup)this).o[3] = this.nameOnCardField;
			((QbFieldGroup)this).o[4] = this.cardAddressField;
			((QbFieldGroup)this).o[5] = this.postalCodeField;
			h("3.0");
			base.Mark();
		}
		
		// properties
		public string l() {
			string value = cardAddressField.GetValue();
			return value;
		}
		
		public int G() {
			int value = expirationMonthField.GetValue();
			return value;
		}
		
		public int u() {
			int value = expirationYearField.GetValue();
			return value;
		}
		
		public string T() {
			string value = nameOnCardField.GetValue();
			return value;
		}
		
		public string V() {
			string value = cardNumberField.GetValue();
			return value;
		}
		
		public string i() {
			string value = postalCodeField.GetValue();
			return value;
		}
		
		public void D(string value) {
			cardAddressField.V(value);
		}
		
		public void y(int value) {
			// Month and year are written through gc on the number fields; the four string fields
			// are written through V.
			expirationMonthField.gc(value);
		}
		
		public void A(int value) {
			expirationYearField.gc(value);
		}
		
		public void s(string value) {
			nameOnCardField.V(value);
		}
		
		public void Q(string value) {
			cardNumberField.V(value);
		}
		
		public void l(string value) {
			postalCodeField.V(value);
		}
	}
}
