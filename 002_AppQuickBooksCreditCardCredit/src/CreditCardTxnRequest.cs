/*
 * Represents a credit card transaction info block of nineteen text fields in two groups: seven
 * input fields, from card number to commercial card code, and twelve result fields starting at
 * resultStartIndex. BuildInputXml writes the fields in A order inside CreditCardTxnInputInfo and
 * CreditCardTxnResultInfo wrappers and rejects any field that fails the required check. ParseXml
 * reads the same two groups back by each field's XML name. SetInfoXml wraps a bare fragment in a
 * CreditCardTxnInfo root before parsing. Both directions rely on the A order fixed in the
 * constructor.
 */
namespace App.QuickBooks.CreditCardCredit {
    using System;

    internal sealed class CreditCardTxnRequest : CreditCardTxnBase {
        private TextField creditCardNumber;
        private TextField expirationMonth;
        private TextField expirationYear;
        private TextField nameOnCard;
        private TextField creditCardAddress;
        private TextField creditCardPostalCode;
        private TextField commercialCardCode;
        private TextField resultCode;
        private TextField resultMessage;
        private TextField creditCardTransId;
        private TextField merchantAccountNumber;
        private TextField authorizationCode;
        private TextField avsStreet;
        private TextField avsZip;
        private TextField reconBatchId;
        private TextField paymentGroupingCode;
        private TextField paymentStatus;
        private TextField txnAuthorizationTime;
        private TextField txnAuthorizationStamp;
        /// <summary>
        /// Index in A where the result fields begin. The constructor sets it to 7, and both
        /// BuildInputXml and ParseXml use it to split the two groups.
        /// </summary>
        private int resultStartIndex = 0;
        internal CreditCardTxnRequest(object owner, String name, String xmlName, int kind, int access, int options) :
            base(owner, name, xmlName, kind, access, options) {
            creditCardNumber = new TextField(owner, "", "CreditCardNumber", "CreditCardNumber", 0, 2, 2, 0);
            expirationMonth = new TextField(owner, "", "ExpirationMonth", "ExpirationMonth", 0, 2, 2, 0);
            expirationYear = new TextField(owner, "", "ExpirationYear", "ExpirationYear", 0, 2, 2, 0);
            nameOnCard = new TextField(owner, "", "NameOnCard", "NameOnCard", 0, 2, 2, 0);
            // CreditCardAddress and CommercialCardCode get 1 as the fifth argument, while every
            // other field here gets 0.
            creditCardAddress = new TextField(owner, "", "CreditCardAddress", "CreditCardAddress", 1, 2, 2, 0);
            creditCardPostalCode = new TextField(owner, "", "CreditCardPostalCode", "CreditCardPostalCode", 0, 2, 2, 0);
            commercialCardCode = new TextField(owner, "", "CommercialCardCode", "CommercialCardCode", 1, 2, 2, 0);
            resultCode = new TextField(owner, "", "ResultCode", "ResultCode", 0, 2, 2, 0);
            resultMessage = new TextField(owner, "", "ResultMessage", "ResultMessage", 0, 2, 2, 0);
            creditCardTransId = new TextField(owner, "", "CreditCardTransID", "CreditCardTransID", 0, 2, 2, 0);
            merchantAccountNumber = new TextField(owner, "", "MerchantAccountNumber", "MerchantAccountNumber", 0, 2, 2, 0);
            authorizationCode = new TextField(owner, "", "AuthorizationCode", "AuthorizationCode", 0, 2, 2, 0);
            avsStreet = new TextField(owner, "", "AVSStreet", "AVSStreet", 0, 2, 2, 0);
            avsZip = new TextField(owner, "", "AVSZip", "AVSZip", 0, 2, 2, 0);
            reconBatchId = new TextField(owner, "", "ReconBatchID", "ReconBatchID", 0, 2, 2, 0);
            paymentGroupingCode = new TextField(owner, "", "PaymentGroupingCode", "PaymentGroupingCode", 0, 2, 2, 0);
            paymentStatus = new TextField(owner, "", "PaymentStatus", "PaymentStatus", 0, 2, 2, 0);
            txnAuthorizationTime = new TextField(owner, "", "TxnAuthorizationTime", "TxnAuthorizationTime", 0, 2, 2, 0);
            txnAuthorizationStamp = new TextField(owner, "", "TxnAuthorizationStamp", "TxnAuthorizationStamp", 0, 2, 2, 0);
            // The slot order here is also the output and parse order. Adding a field means
            // updating the array size, H, the literal 19 in ParseXml, and resultStartIndex if the
            // field lands among the input fields.
            base.A = new FieldBase[19];
            base.A[0] = creditCardNumber;
            base.A[1] = expirationMonth;
            base.A[2] = expirationYear;
            base.A[3] = nameOnCard;
            base.A[4] = creditCardAddress;
            base.A[5] = creditCardPostalCode;
            base.A[6] = commercialCardCode;
            resultStartIndex = 7;
            base.A[7] = resultCode;
            base.A[8] = resultMessage;
            base.A[9] = creditCardTransId;
            base.A[10] = merchantAccountNumber;
            base.A[11] = authorizationCode;
            base.A[12] = avsStreet;
            base.A[13] = avsZip;
            base.A[14] = reconBatchId;
            base.A[15] = paymentGroupingCode;
            base.A[16] = paymentStatus;
            base.A[17] = txnAuthorizationTime;
            base.A[18] = txnAuthorizationStamp;
            base.H = 19;
            // a() receives "4.1", and h() runs only after A and H are filled.
            a("4.1");
            h();
        }
        internal override String BuildInputXml() {
            XmlBuilder builder = new XmlBuilder();
            builder.uu("<" + yl() + ">");
            builder.uu("<CreditCardTxnInputInfo>");
            var i = 0;
            // When i reaches 7, the input wrapper is closed and the result wrapper opened, so
            // fields 0 to 6 land in the first wrapper and 7 to 18 in the second.
            while (i < base.H) {
                if (i == resultStartIndex) {
                    builder.uu("</CreditCardTxnInputInfo>");
                    builder.uu("<CreditCardTxnResultInfo>");
                }
                // A field whose yr() is false and whose yv(X) returns 0 stops the build with error
                // 201, naming the field through Tc(). A field with yr() false but a non-zero yv
                // result is simply left out.
                if (!(base.A[i].yr()) && base.A[i].yv(base.X) == 0) {
                    throw new CreditCardTxnException(201, "Required property '" + base.A[i].Tc() + "' missing.");
                }
                if (base.A[i].yr()) {
                    builder.uu(base.A[i].yK());
                }
                i++;
            }
            builder.uu("</CreditCardTxnResultInfo>");
            builder.uu("</" + yl() + ">");
            String result = builder.x();
            return result;
        }
        internal override void SetInfoXml(String xml) {
            // Callers pass only the inner content; the added CreditCardTxnInfo root lets the
            // absolute paths in ParseXml match. w(false) runs after the parse completes.
            ParseXml("<CreditCardTxnInfo>" + xml + "</CreditCardTxnInfo>");
            w(false);
        }
        public void ParseXml(String xml) {
            // Null or empty input sets all nineteen fields to "" through yp and returns without
            // creating a parser.
            if (xml == null || xml.Length == 0) {
                for (var i = 0; i < 19; i++) {
                    base.A[i].yp("");
                }
                return;
            }
            XmlParser parser = new XmlParser();
            parser.g();
            // Any exception thrown while loading becomes error 901, so callers see a single error
            // code for malformed XML.
            try {
                parser.I(true);
                ((IXmlLoader)parser).V(xml);
            } catch (System.Exception) {
                throw new CreditCardTxnException(901, "Unable to parse CreditCardTxnInfo. (Invalid XML)");
            }
            // If the input group is absent, every input field is set to "", and the result group
            // below works the same way, so every field is overwritten on each parse.
            XmlElement inputNode = parser.PP("/CreditCardTxnInfo/CreditCardTxnInputInfo");
            for (var i = 0; i < resultStartIndex; i++) {
                XmlElement node = null;
                if (inputNode != null) {
                    node = inputNode.kL(base.A[i].yl());
                }
                if (node != null) {
                    base.A[i].yp(node.B());
                } else {
                    base.A[i].yp("");
                }
            }
            XmlElement resultNode = parser.PP("/CreditCardTxnInfo/CreditCardTxnResultInfo");
            for (var i = resultStartIndex; i < base.H; i++) {
                XmlElement node = null;
                if (resultNode != null) {
                    node = resultNode.kL(base.A[i].yl());
                }
                if (node != null) {
                    base.A[i].yp(node.B());
                } else {
                    base.A[i].yp("");
                }
            }
        }
    }
}
