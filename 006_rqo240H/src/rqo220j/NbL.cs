/*
 * Models several QuickBooks transaction kinds as components whose fields are objects (NdV, NdA,
 * NdW, Nib, Nit, collections) created in wr. NbL holds the fields shared by transactions with item
 * and expense lines. Nbt, NbR and Nbc extend it, and Nbb, Nbd and Nbi are the concrete types. NbN
 * (bill payment), NbW (apply-check aggregate) and NbY (subscribed-services parser) stand apart
 * from that chain. A concrete constructor calls wr, which runs the base wr first and then fills
 * the eej slot array with the fields in a fixed order. Getters and setters delegate to those field
 * objects. Uz serves named, often indexed, properties described by a Red request and passes
 * unmatched names to the base class.
 */
using System;
#pragma warning disable 0219
#pragma warning disable 0109
namespace rqo220j
{
/// <summary>
///   General QuickBooks transaction base class.
/// </summary>
    abstract internal class NbL : Nbe
    {
        /// <summary>
        /// Every field in this class is null until wr assigns it. This c hides the inherited Nbe.c,
        /// which wr reaches as base.c and subclasses reach as ((Nbe)this).c.
        /// </summary>
        internal NdV c;
        internal Ndg r;
        internal NdV H;
        internal NdV ehc;
        internal NdV b;
        /// <summary>
        /// NbL.wr never assigns g. Only Nbt, NbR and Nbc set this date field, so u() and t(string)
        /// depend on a subclass having run wr.
        /// </summary>
        internal NdA g;
        internal NdV j;
        /// <summary>
        /// Only the subclasses' wr assigns ehd, so X() needs one of them to have run first.
        /// </summary>
        internal NdW ehd;
        internal NdV ehe;
        internal Nit ehf;
        internal Nib ehg;
        internal Nix ehh;
        /// <summary>
        /// C and l are the ClearItemLines and ClearExpenseLines flags. In Nbt, C is hidden by the
        /// AP account field, and in Nbc, l is hidden by the ApplyCheckToTxn aggregate.
        /// </summary>
        internal Nit C;
        internal Nit l;
        internal Nib i;
        /// <summary>
        /// Builds no fields itself. Concrete subclasses call wr after this constructor returns.
        /// </summary>
        public NbL(object z)
            :
            base(z)
        {
        }
        /// <summary>
        /// Subclasses call this first and then overwrite or add fields, so a field assigned here
        /// can be replaced before the slot array is filled. It also assigns inherited fields
        /// (base.c, base.e, F, N, f), not only NbL's own.
        /// </summary>
        protected internal override void wr()
        {
            c = new NdV(this, "", "Id", "TxnID", 2, 0, (2));
            H = new NdV(this, "", "TimeCreated", "TimeCreated", 2, 2, (0));
            ehc = new NdV(this, "", "TimeModified", "TimeModified", 2, 2, (0));
            b = new NdV(this, "", "EditSequence", "EditSequence", 2, 0, (2), (16));
            r = new Ndg(this, 0, "TransactionNumber", "TxnNumber", 2, 2, (0));
            ehe = new NdV(this, "", "RefNumber", "RefNumber", 1, 1, (2), (20));
            ehh = new Nix(this, "ItemLine", "ItemGroupLine", "ItemLineRet", "ItemGroupLineRet", 1, 1, (2));
            // This is Nbe's expense-line collection, not the Id field this.c assigned above.
            base.c = new NRW(this, "ExpenseLine", "", "ExpenseLineRet", "", 1, 1, (2));
            this.j = new NdV(this, "", "Memo", "Memo", 1, 1, (2), (4095));
            base.e = new NdW(this, "", "Tax1Total", "Tax1Total", 1, 1, (2));
            F = new NdW(this, "", "Tax2Total", "Tax2Total", 1, 1, (2));
            N = new NdV(this, "", "ExchangeRate", "ExchangeRate", 1, 1, (2));
            f = new NiL(this, "", "ExchangeRate", "ExchangeRate", 1, 1, (2));
            i = new Nib(this, "", "Currency", "CurrencyRef", 2, 2, (0));
            // The version strings set through c and K are set per field. Keep each call attached
            // to the same field when reordering or adding fields.
            base.e.c("CA2.0");
            F.c("CA2.0");
            N.c("CA2.0");
            base.e.K("6.0");
            F.K("CA3.0");
            N.K("CA3.0");
            f.c("8.0");
            i.c("8.0");
            // IsTaxIncluded and SalesTaxCode are created here, but Nbb creates them again in its
            // own wr after this runs.
            ehf = new Nit(this, false, "IsTaxIncluded", "IsTaxIncluded", 1, 1, (2));
            ehg = new Nib(this, "", "SalesTaxCode", "SalesTaxCodeRef", 1, 1, (2));
            ehf.c("6.0");
            ehg.c("6.0");
            ehf.p();
            ehg.p();
            i.p();
            // These two flags start false and are written only through p(bool), e(bool), O(bool)
            // and m(bool).
            C = new Nit(this, false, "ClearItemLines", "ClearItemLines", 2, 1, (2));
            l = new Nit(this, false, "ClearExpenseLines", "ClearExpenseLines", 2, 1, (2));
        }
        public string O()
        {
            string z = this.c.c();
            return z;
        }
        public string u()
        {
            string z = this.g.c();
            return z;
        }
        public string A()
        {
            string z = this.j.c();
            return z;
        }
        public string h()
        {
            string z = this.ehe.c();
            return z;
        }
        public string X()
        {
            // Uses y() rather than c() because ehd is an NdW amount field. It throws if no
            // subclass assigned ehd.
            string z = this.ehd.y();
            return z;
        }
        /// <summary>
        /// Returns the item-line collection held by ehh. n, O(bool) and Uz all go through this
        /// method.
        /// </summary>
        public override NxZ Mo()
        {
            NxZ z = this.ehh.t();
            return z;
        }
        public bool B()
        {
            bool z = this.C.m();
            return z;
        }
        public bool Q()
        {
            bool z = this.l.m();
            return z;
        }
        public void t(string z)
        {
            this.g.u(z);
        }
        public void B(string z)
        {
            this.j.u(z);
        }
        public void y(string z)
        {
            this.ehe.u(z);
        }
        public void p(bool z)
        {
            this.C.Q(z);
        }
        public void e(bool z)
        {
            this.l.Q(z);
        }
        /// <summary>
        /// Reports the ClearItemLines flag only when an item-line collection exists. With no
        /// collection it returns false, whatever the flag holds.
        /// </summary>
        public bool n()
        {
            bool z;
            if (this.Mo() == null) { z = false; }
            else {
                z = this.B();
            }
            return z;
        }
        /// <summary>
        /// Acts only for true with a collection present: it sets the flag and empties the item
        /// lines. Passing false changes nothing, so this cannot reset the flag.
        /// </summary>
        public void O(bool z)
        {
            if ((z) && (this.Mo() != null)) {
                this.p(true);
                this.Mo().Clear();
            }
        }
        /// <summary>
        /// Mirrors n for the expense side. It uses the collection returned by g() and NbL's own
        /// Q(), which binds here even where a subclass declares another Q().
        /// </summary>
        public bool L()
        {
            bool z;
            if (this.g() == null) { z = false; }
            else {
                z = this.Q();
            }
            return z;
        }
        /// <summary>
        /// Like O(bool): true sets ClearExpenseLines and clears the g() collection, and false is
        /// ignored.
        /// </summary>
        public void m(bool z)
        {
            if ((z) && (this.g() != null)) {
                this.e(true);
                this.g().Clear();
            }
        }
        /// <summary>
        /// Dispatches on the property name. When z.t() is true the value is returned, and otherwise
        /// z.V() (or z.i() for the flags) is written and "" is returned. Unknown names go to
        /// base.Uz.
        /// </summary>
        protected internal override string Uz(Red z)
        {
            // The flag is read back as the strings "True" or "False" through L, which yields
            // "False" when the collection is missing.
            if (z.y("ClearExpenseLinesFlag")) {
                if (!z.t())
                    this.m(z.i());
                else
                    return (this.L() ? "True" : "False");
            } else if (z.y("ClearItemLinesFlag")) {
                if (!z.t())
                    this.O(z.i());
                else
                    return (this.n() ? "True" : "False");
            } else if (z.y("ItemLineLinkToTxnId")) {
                // z.B() is the zero-based line index. With 2 item lines, index 2 fails B >= n and
                // returns "" for both read and write, so an out-of-range write is silently
                // dropped.
                int B = z.B();
                if ((B < 0) || (B >= this.ehh.t().n())) return "";
                // The item-line element is cast to NtU. Each branch below repeats this lookup and
                // then uses one NtU getter/setter pair.
                NtU c = (NtU)this.ehh.t().p(B);
                if (z.t())
                    return c.to();
                c.tS(z.V());
            } else if (z.y("ItemLineLinkToTxnLineId")) {
                int B = z.B();
                if ((B < 0) || (B >= this.ehh.t().n())) return "";
                NtU c = (NtU)this.ehh.t().p(B);
                if (z.t())
                    return c.td();
                c.tE(z.V());
            } else if (z.y("ItemLineInventorySiteName") || z.y("LineItems.InventorySiteName")) {
                int B = z.B();
                if ((B < 0) || (B >= this.ehh.t().n())) return "";
                NtU c = (NtU)this.ehh.t().p(B);
                if (z.t())
                    return c.B();
                c.J(z.V());
            } else if (z.y("ItemLineInventorySiteId") || z.y("LineItems.InventorySiteId")) {
                int B = z.B();
                if ((B < 0) || (B >= this.ehh.t().n())) return "";
                NtU c = (NtU)this.ehh.t().p(B);
                if (z.t())
                    return c.W();
                c.g(z.V());
            } else if (z.y("ItemLineInventorySiteLocationName") || z.y("LineItems.InventorySiteLocationName")) {
                int B = z.B();
                if ((B < 0) || (B >= this.ehh.t().n())) return "";
                NtU c = (NtU)this.ehh.t().p(B);
                if (z.t())
                    return c.h();
                c.L(z.V());
            } else if (z.y("ItemLineInventorySiteLocationId") || z.y("LineItems.InventorySiteLocationId")) {
                int B = z.B();
                if ((B < 0) || (B >= this.ehh.t().n())) return "";
                NtU c = (NtU)this.ehh.t().p(B);
                if (z.t())
                    return c.V();
                c.S(z.V());
            } else if (z.y("ItemLineSerialNumber") || z.y("LineItems.SerialNumber")) {
                int B = z.B();
                if ((B < 0) || (B >= this.ehh.t().n())) return "";
                NtU c = (NtU)this.ehh.t().p(B);
                if (z.t())
                    return c.tW();
                c.tf(z.V());
            } else if (z.y("ItemLineLotNumber") || z.y("LineItems.LotNumber")) {
                int B = z.B();
                if ((B < 0) || (B >= this.ehh.t().n())) return "";
                NtU c = (NtU)this.ehh.t().p(B);
                if (z.t())
                    return c.th();
                c.ti(z.V());
            } else
                return base.Uz(z);
            return "";
        }

    }
}

namespace rqo220j
{
    /// <summary>
    ///   Generic QB Bill-Like transaction component.
    /// </summary>
    abstract internal class Nbt : NbL
    {
        /// <summary>
        /// p is the vendor reference. C is the AP account reference and hides NbL.C; subclasses
        /// reach the ClearItemLines flag as ((NbL)this).C.
        /// </summary>
        internal Nib p;
        internal Nib C;
        public Nbt(object z)
            :
            base(z)
        {
        }
        /// <summary>
        /// The base fields must exist first, because this adds vendor and AP account and sets the
        /// inherited date field g that NbL.wr leaves unassigned.
        /// </summary>
        protected internal override void wr()
        {
            base.wr();
            this.p = new Nib(this, "", "Vendor", "VendorRef", 0, 1, (2));
            this.C = new Nib(this, "", "APAccount", "APAccountRef", 1, 1, (2));
            base.g = new NdA(this, "", "TransactionDate", "TxnDate", 0, 1, (2));
            this.C.c("2.0");
        }
        public string V()
        {
            string z = this.C.R();
            return z;
        }
        public string F()
        {
            string z = this.C.c();
            return z;
        }
        public string y()
        {
            string z = this.p.R();
            return z;
        }
        /// <summary>
        /// Hides NbL.Q(), which reads the ClearExpenseLines flag. NbL.L still calls NbL.Q() because
        /// neither method is virtual.
        /// </summary>
        public string Q()
        {
            string z = this.p.c();
            return z;

        }
        /// <summary>
        /// Writes the AP account. Nbb declares its own g(string), which hides this one for callers
        /// holding an Nbb.
        /// </summary>
        public void g(string z)
        {
            this.C.h(z);
        }

        public void L(string z)
        {
            this.C.Q(z);
        }

        public void n(string z)
        {
            this.p.h(z);
        }

        public void Q(string z)
        {
            this.p.Q(z);
        }
    }
}
namespace rqo220j
{
/// <summary>
///   Represents a QB Bill transaction component.
/// </summary>
    internal sealed class Nbb : Nbt
    {
        /// <summary>
        /// Bill-only fields: ehi due date, ehj terms, d LinkToTxnID, ehk IsPaid.
        /// </summary>
        internal NdA ehi;
        internal Nib ehj;
        internal NdV d;
        internal Nit ehk;
        internal override string wo()
        {
            string z = "Bill";
            return z;
        }

        internal override int Mq()
        {
            int z = 20;
            return z;
        }

        internal override int MN()
        {
            int z = 22;
            return z;
        }
        /// <summary>
        /// base.wr (Nbt, then NbL) must run first, because the slot array below stores the fields
        /// those calls create.
        /// </summary>
        protected internal override void wr()
        {
            base.wr();

            // eek must match the array length. Each index 0–26 is assigned exactly once below,
            // though not in ascending order.
            this.eej = new NtJ[27];
            this.eek = 27;
            this.ehi = new NdA(this, "", "DueDate", "DueDate", 1, 1, (2));
            this.ehd = new NdW(this, "", "Amount", "AmountDue", 2, 2, (0));
            this.d = new NdV(this, "", "LinkToTxnID", "LinkToTxnID", 1, 2, (2));
            this.ehj = new Nib(this, "", "Terms", "TermsRef", 1, 1, (2));
            this.ehk = new Nit(this, false, "IsPaid", "IsPaid", 2, 2, (0));
            // Replaces the IsTaxIncluded and SalesTaxCode objects NbL.wr created. Slots 14 and 15
            // therefore hold these new instances, not the ones that got c("6.0") and p().
            this.ehf = new Nit(this, false, "IsTaxIncluded", "IsTaxIncluded", 1, 1, (2));
            this.ehg = new Nib(this, "", "SalesTaxCode", "SalesTaxCodeRef", 1, 1, (2));
            ((NtA)this).O = new Nic(this, "LinkedTxn", "", "LinkedTxn", "", 2, 2, (0));
            this.d.c("4.0");
            this.d.p();
            this.eej[0] = this.c;
            this.eej[1] = this.H;
            this.eej[2] = this.ehc;
            this.eej[3] = this.b;
            this.eej[4] = this.r;
            this.eej[5] = this.p;
            // The date slot (7) comes after the AP account slot (6), even though it is assigned
            // first.
            this.eej[7] = ((NbL)this).g;
            this.eej[6] = this.C;
            this.eej[8] = this.ehi;
            this.eej[9] = this.ehd;
            // base.i is NbL's Currency reference.
            this.eej[10] = base.i;
            this.eej[18] = this.d;
            this.eej[11] = this.ehe;
            this.eej[12] = this.ehj;
            this.eej[13] = this.j;
            this.eej[14] = this.ehf;
            this.eej[15] = this.ehg;
            // In this class this.l is ClearExpenseLines, ((Nbe)this).c is the expense-line
            // collection, and ((NbL)this).C is ClearItemLines, as distinct from this.C, the AP
            // account.
            this.eej[19] = this.l;
            this.eej[20] = ((Nbe)this).c;
            this.eej[21] = ((NbL)this).C;
            this.eej[22] = this.ehh;
            this.eej[23] = ((NtA)this).O;
            this.eej[17] = this.ehk;
            this.eej[24] = ((NtA)this).e;
            this.eej[25] = ((NtA)this).F;
            this.eej[26] = this.N;
            this.eej[16] = this.f;
        }

        /// <summary>
        /// The second argument goes to the base. The first is stored in H only when it is a bYV and
        /// is otherwise ignored. wr then builds all fields.
        /// </summary>
        public Nbb(object z, object aa)
            :
            base(aa)
        {
            if (z is bYV) {
                ((NtW)this).H = (bYV)z;
            }
            this.wr();
        }
        /// <summary>
        /// Checks A("3.0") and throws NRi code 752 when it fails.
        /// </summary>
        protected internal override void wP()
        {
            bool z = this.A("3.0");
            if (!z) { throw new NRi(752, "QBXMLVersion must be 3.0 or higher to modify invoices."); }
        }
        /// <summary>
        /// Returns the due date and hides Nbt.Q(), which returns the vendor value.
        /// </summary>
        public string Q()
        {
            string z = this.ehi.c();
            return z;
        }
        public string R()
        {
            string z = this.ehj.c();
            return z;
        }
        public string W()
        {
            string z = this.ehj.R();
            return z;
        }
        public bool O()
        {
            bool z = this.ehk.m();
            return z;
        }
        public string y()
        {
            string z = this.d.c();
            return z;
        }
        public NxZ K()
        {
            NxZ z = ((NtA)this).O.t();
            return z;
        }
        /// <summary>
        /// Sets the due date, hiding Nbt.g(string), which sets the AP account.
        /// </summary>
        public void g(string z)
        {
            this.ehi.u(z);
        }
        public void K(string z)
        {
            this.ehj.Q(z);
        }

        public void i(string z)
        {
            this.ehj.h(z);
        }

        public void e(string z)
        {
            this.d.u(z);
        }
    }
}
namespace rqo220j
{
    /// <summary>
    /// Bill payment that does not derive from NbL. Its 20 slots, field set and required fields
    /// depend on the payment method in ehx (0 or 1).
    /// </summary>
    internal sealed class NbN : NtA
    {
        private NdV w;
        private NdV c;
        private NdV x;
        private NdV N;
        private Ndg ehl;
        private Nib ehm;
        private Nib ehn;
        private NdA eho;
        private Nib ehp;
        private Nib ehq;
        private NdW ehr;
        private Nib k;
        private NdW ehs;
        private Nit eht;
        private NdV ehu;
        private NdV E;
        private Niq ehv;
        private NtV ehw;
        private NtV C;
        /// <summary>
        /// Payment method: 0 selects the "Check" name and rules and 1 selects "CreditCard". Only jI
        /// assigns it, and only with those two values.
        /// </summary>
        private int ehx;
        /// <summary>
        /// Slot index of IsToBePrinted, used by of. It stays -1 until wr runs.
        /// </summary>
        private int ehy = -1;
        public NbN(object z, object aa)
            :
            base(aa)
        {
            if (z is bYA) {
                ((NtW)this).H = (bYA)z;
            }
            this.wr();
        }
        internal override string wo()
        {
            // Example: Q() == 0 yields "BillPaymentCheck", and any other value yields
            // "BillPaymentCreditCard".
            string z = "BillPayment" + (this.Q() == 0 ? "Check" : "CreditCard");
            return z;
        }

        internal override int Mq()
        {
            int z = -1;
            return z;
        }

        internal override int MN()
        {
            int z = -1;
            return z;
        }
        /// <summary>
        /// eek is set to 20 and then reset to 0 to serve as the running insert position. After the
        /// 20 insertions it is back at 20.
        /// </summary>
        protected internal override void wr()
        {
            this.eej = new NtJ[20];
            this.eek = 20;
            this.w = new NdV(this, "", "Id", "TxnID", 2, 0, (0));
            this.c = new NdV(this, "", "TimeCreated", "TimeCreated", 2, 2, (0));
            this.x = new NdV(this, "", "TimeModified", "TimeModified", 2, 2, (0));
            this.N = new NdV(this, "", "EditSequence", "EditSequence", 2, 0, (0));
            this.ehl = new Ndg(this, 0, "TransactionNumber", "TxnNumber", 2, 2, (0));
            this.ehm = new Nib(this, "", "PayeeEntity", "PayeeEntityRef", 0, 2, (2));
            this.ehn = new Nib(this, "", "APAccount", "APAccountRef", 1, 2, (2));
            this.eho = new NdA(this, "", "TxnDate", "TxnDate", 1, 1, (2));
            this.ehp = new Nib(this, "", "BankAccount", "BankAccountRef", 0, 1, (0));
            this.ehq = new Nib(this, "", "CreditCardAccount", "CreditCardAccountRef", 0, 2, (2));
            this.ehr = new NdW(this, "", "Amount", "Amount", 2, 1, (2));
            this.k = new Nib(this, "", "Currency", "CurrencyRef", 2, 2, (0));
            this.ehs = new NdW(this, "", "AmountInHomeCurrency", "AmountInHomeCurrency", 1, 1, (0));

            // f is an inherited field, assigned here because this class has no NbL base to create
            // it.
            this.f = new NiL(this, "", "ExchangeRate", "ExchangeRate", 1, 1, (2));
            this.eht = new Nit(this, false, "IsToBePrinted", "IsToBePrinted", 1, 3, (2));
            this.ehu = new NdV(this, "", "RefNumber", "RefNumber", 1, 1, (2));
            this.E = new NdV(this, "", "Memo", "Memo", 1, 1, (2));
            this.ehw = new NtV(this, "", "Address", "Address", 2, 2, (0));
            this.C = new NtV(this, "", "AddressBlock", "AddressBlock", 2, 2, (0));
            this.ehv = new Niq(this, "AppliedToTxn", "", "AppliedToTxnRet", "", 0, 1, (2));
            this.C.mm(true);
            this.f.c("8.0");
            this.k.c("8.0");
            this.k.p();
            this.ehs.c("8.0");
            this.eek = 0;
            this.eej[this.eek++] = this.w;
            this.eej[this.eek++] = this.c;
            this.eej[this.eek++] = this.x;
            this.eej[this.eek++] = this.N;
            this.eej[this.eek++] = this.ehl;
            this.eej[this.eek++] = this.ehm;
            this.eej[this.eek++] = this.ehn;
            this.eej[this.eek++] = this.eho;
            this.eej[this.eek++] = this.ehp;
            this.eej[this.eek++] = this.ehq;
            this.eej[this.eek++] = this.ehr;
            this.eej[this.eek++] = this.k;
            this.eej[this.eek++] = this.ehs;
            this.eej[this.eek++] = this.f;
            this.eej[this.eek++] = this.eht;
            // Records the slot just filled. IsToBePrinted is the fifteenth insert, so ehy becomes
            // 14.
            this.ehy = (this.eek - 1);
            this.eej[this.eek++] = this.ehu;
            this.eej[this.eek++] = this.E;
            this.eej[this.eek++] = this.ehv;
            this.eej[this.eek++] = this.ehw;
            this.eej[this.eek++] = this.C;
            // Every new bill payment starts in check mode, which also sets the initial field
            // settings that jI applies.
            this.jI(0);
        }
        /// <summary>
        /// Modifying needs version 6.0 or higher (NRi 752) and check mode (NRi 421). Credit-card
        /// payments always fail the second test.
        /// </summary>
        protected internal override void wP()
        {
            bool z = A("6.0");
            if (!z) { throw new NRi(752, "QBXMLVersion must be 6.0 or higher to modify BillPayments."); }
            z = (this.Q() == 0);
            if (!z) { throw new NRi(421, "Updates are only allowed for the 'Check' PaymentMethod."); }
        }
        /// <summary>
        /// Rejects with NRi 752 any version string that NtW.h does not accept against "2.0", before
        /// the base sees it.
        /// </summary>
        public override void xT(string z)
        {
            bool aa = NtW.h(z, "2.0");
            if (!aa) {
                throw new NRi(752, "The BillPayment component requires that QBXMLVersion be 2.0 or higher.");
            }
            base.xT(z);
        }

        /// <summary>
        /// In check mode, adding requires IsToBePrinted or RefNumber to report wb() true, else NRi
        /// 201. Credit-card mode skips the test.
        /// </summary>
        public override void wd()
        {
            bool aa = (this.Q() != 0);
            if (!aa) {
                aa = (this.eht.wb() || this.ehu.wb());
            }
            if (!aa) throw new NRi(201, "You must set IsToBePrinted or RefNumber when adding Bill Payment Check transactions.");
            base.wd();
        }

        /// <summary>
        /// Overrides the result only for the IsToBePrinted slot. Example: of(14, 1) with RefNumber
        /// set gives 2, and of(14, 0) gives 1. Other slots use base.of.
        /// </summary>
        protected internal override int of(int z, int aa)
        {
            int ab;
            if (z == this.ehy) {
                if ((aa == 1) && this.ehu.wb()) {
                    ab = 2;
                }
                else {
                    ab = 1;
                }
            }
            else { ab = base.of(z, aa); }
            return ab;
        }

        public int Q()
        {
            int z = this.ehx;
            return z;
        }
        public string R()
        {
            string z = this.w.c();
            return z;
        }
        public string W()
        {
            string z = this.ehn.c();
            return z;
        }
        public string O()
        {
            string z = this.ehn.R();
            return z;
        }
        public string y()
        {
            string z = this.ehp.c();
            return z;
        }
        public string K()
        {
            string z = this.ehp.R();
            return z;
        }
        public string p()
        {
            string z = this.ehq.c();
            return z;
        }
        public string D()
        {
            string z = this.ehq.R();
            return z;
        }
        public bool u()
        {
            bool z = this.eht.m();
            return z;
        }
        public string V()
        {
            string z = this.E.c();
            return z;
        }
        public string B()
        {
            string z = this.ehm.c();
            return z;
        }
        public string i()
        {
            string z = this.ehm.R();
            return z;
        }
        public string jx()
        {
            string z = this.ehu.c();
            return z;
        }
        /// <summary>
        /// The getter jj() reads the transaction date, while the overload jj(string) writes
        /// RefNumber.
        /// </summary>
        public string jj()
        {
            string z = this.eho.c();
            return z;
        }
        public string jG()
        {
            string z = this.ehr.y();
            return z;
        }
        public string jQ()
        {
            string z = this.ehw.D();
            return z;
        }
        public string jR()
        {
            string z = this.ehs.y();
            return z;

        }
        public void g(string z)
        {
            this.ehn.Q(z);
        }

        public void X(string z)
        {
            this.ehn.h(z);
        }

        public void F(string z)
        {
            this.ehp.Q(z);
        }

        public void L(string z)
        {
            this.ehp.h(z);
        }
        public void u(string z)
        {
            this.ehq.Q(z);

        }
        public void O(string z)
        {
            this.ehq.h(z);
        }

        /// <summary>
        /// After setting IsToBePrinted in check mode, RefNumber's own y() value is passed back
        /// through its xI, tying the two fields together.
        /// </summary>
        public void Q(bool z)
        {
            this.eht.Q(z);
            if (this.ehx == 0) {
                this.ehu.xI(this.ehu.y());
            }
        }
        public void t(string z)
        {
            this.E.CT(z);
        }
        public void D(string z)
        {
            this.ehm.Q(z);
        }
        public void jw(string z)
        {
            this.ehm.h(z);
        }
        /// <summary>
        /// Sets RefNumber, and in check mode calls B() on IsToBePrinted, the counterpart of
        /// Q(bool).
        /// </summary>
        public void jj(string z)
        {
            this.ehu.CT(z);
            if (this.ehx == 0) {
                this.eht.B();
            }
        }
        public void jv(string z)
        {
            this.eho.CT(z);
        }

        /// <summary>
        /// Case 0 (check) and case 1 (credit card) set the bank-account, card-account, RefNumber
        /// and IsToBePrinted fields in opposite ways. Any other value throws NRi 104 before ehx is
        /// assigned, leaving the old method in place.
        /// </summary>
        public void jI(int z)
        {
            switch (z) {
                case 0:
                    this.ehp.Q(0);
                    this.ehq.Q(2);
                    ((NtJ)this.ehu).Q(1);
                    ((NtJ)this.eht).Q(1);
                    break;
                case 1:
                    this.ehp.Q(2);
                    this.ehq.Q(0);
                    ((NtJ)this.ehu).Q(0);
                    ((NtJ)this.eht).Q(2);
                    break;
                default: throw new NRi(104, "Invalid value for PaymentMethod.");
            }
            this.ehx = z;
        }
        public NxZ jf()
        {
            NxZ z = this.ehv.t();
            return z;
        }
        /// <summary>
        /// AppliedToTxn entries get the NRs before the base handles it.
        /// </summary>
        protected internal override void xo(NRs z)
        {
            this.ehv.Q(z);
            base.xo(z);
        }
        protected internal override string Uz(Red z)
        {
            // Indexed access into the AppliedToTxn collection. An out-of-range index returns "",
            // and a valid one reads wM() or writes n(value) on the NtZ element.
            if (z.y("AppliedToAggregate")) {
                int B = z.B();
                if ((B < 0) || (B >= this.ehv.t().n())) return "";
                NtZ c = (NtZ)this.ehv.t().p(B);
                if (z.t())
                    return c.wM();
                c.n(z.V());

            } else if ((z.y("AmountInHomeCurrency")) && z.t()) {
                return this.jR();
            } else
                return base.Uz(z);
            return "";
        }

    }
}
namespace rqo220j
{
/// <summary>
///   Generic QB Credit Card transaction component.
/// </summary>
    abstract internal class NbR : NbL
    {
        /// <summary>
        /// B is the payee reference and ehz the account reference. NbR derives from NbL directly,
        /// so this.C below is the ClearItemLines flag.
        /// </summary>
        internal Nib B;
        internal Nib ehz;
        internal override int Mq()
        {
            int z = 16;
            return z;
        }

        internal override int MN()
        {
            int z = 18;
            return z;
        }

        /// <summary>
        /// The slot array is allocated before base.wr, which does not touch eej. Slots 0–21 are
        /// then each assigned once, after NbL.wr has created the fields.
        /// </summary>
        protected internal override void wr()
        {
            this.eej = new NtJ[22];
            this.eek = 22;
            base.wr();
            this.B = new Nib(this, "", "Payee", "PayeeEntityRef", 1, 1, (2));
            this.ehz = new Nib(this, "", "Account", "AccountRef", 0, 1, (2));

            // Sets NbL's date field and amount field, which NbL.wr leaves unassigned.
            base.g = new NdA(this, "", "TransactionDate", "TxnDate", 1, 1, (2));
            this.ehd = new NdW(this, "", "Amount", "Amount", 2, 2, (0));
            this.eej[0] = base.c;
            eej[4] = this.r;
            this.eej[6] = this.B;
            this.eej[5] = this.ehz;
            this.eej[10] = this.ehe;
            this.eej[7] = base.g;
            this.eej[15] = this.l;
            this.eej[16] = ((Nbe)this).c;
            this.eej[17] = this.C;
            this.eej[18] = this.ehh;
            this.eej[8] = this.ehd;
            this.eej[9] = base.i;
            this.eej[11] = this.j;
            this.eej[12] = this.ehf;
            this.eej[13] = this.ehg;
            this.eej[1] = this.H;
            this.eej[2] = this.ehc;
            this.eej[3] = this.b;
            this.eej[19] = ((NtA)this).e;
            this.eej[20] = this.F;
            this.eej[21] = this.N;
            this.eej[14] = this.f;

        }

        /// <summary>
        /// Runs wr here, so Nbd and Nbi get a fully built field set without calling it themselves.
        /// </summary>
        public NbR(object z)
            :
            base(z)
        {
            this.wr();
        }
        /// <summary>
        /// Checks A("6.0") and throws NRi code 752 when it fails.
        /// </summary>
        protected internal override void wP()
        {
            bool z = this.A("6.0");
            if (!z) { throw new NRi(752, "QBXMLVersion must be 6.0 or higher to modify Credit Card transactions."); }
        }
        public string X()
        {
            string z = this.B.R();
            return z;
        }
        public string g()
        {
            string z = this.B.c();
            return z;
        }
        public string O()
        {
            string z = this.ehz.R();
            return z;
        }
        public string i()
        {
            string z = this.ehz.c();
            return z;
        }
        public void c(string z)
        {
            this.B.h(z);
        }

        public void R(string z)
        {
            this.B.Q(z);
        }
        public void Q(string z)
        {
            this.ehz.h(z);

        }
        public void O(string z)
        {
            this.ehz.Q(z);
        }
    }
}
namespace rqo220j
{
    /// <summary>
    ///   Represents a CreditCard Charge transaction component.
    /// </summary>
    internal sealed class Nbd : NbR
    {
        internal override string wo()
        {
            string z = "CreditCardCharge";
            return z;
        }

        /// <summary>
        /// Only aa reaches the base. z is not used, unlike Nbb and Nbc, which may store it in H.
        /// </summary>
        public Nbd(object z, object aa)
            :
            base(aa)
        {
        }
    }
}
namespace rqo220j
{
/// <summary>
///   Represents a CreditCard Credit transaction component.
/// </summary>
    internal sealed class Nbi : NbR
    {
        internal override string wo()
        {
            string z = "CreditCardCredit";
            return z;
        }

        public Nbi(object z, object aa)
            :
            base(aa)
        {
        }
    }
}
namespace rqo220j
{
/// <summary>
///   Represents a QB Cheque Application To Txn component.
/// </summary>
    internal sealed class NbW : Ntk
    {
        internal NdW g;
        internal NdV d;
        /// <summary>
        /// Two fields, TxnID and Amount, are placed in efh. The counter t advances once per field
        /// and ends at 2.
        /// </summary>
        public NbW(object a, string i, string o, int z, int aa, int ab)
            :
            base(a, i, o, z, aa, ab)
        {
            this.d = new NdV(this,"", "TxnID", "TxnID", 0, 0, (2));
            this.g = new NdW(this,"", "Amount", "Amount", 1, 1, (2));
            this.efh = new NtJ[2];
            this.efh[this.t++] = this.d;
            this.efh[this.t++] = this.g;
            this.c("7.0");
            this.p();
        }
        /// <summary>
        /// Fixed opening and closing tags for the add and modify forms of this aggregate.
        /// </summary>
        public override string MG()
        {
            string a = "<ApplyCheckToTxnAdd>";
            return a;
        }

        public override string MH()
        {
            string a = "</ApplyCheckToTxnAdd>";
            return a;
        }

        public override string Ml()
        {
            string a = "<ApplyCheckToTxnMod>";
            return a;
        }

        public override string MY()
        {
            string a = "</ApplyCheckToTxnMod>";
            return a;
        }
    }
}
namespace rqo220j
{
/// <summary>
///   Represents a QB Cheque transaction component.
/// </summary>
    internal sealed class Nbc : NbL
    {
        /// <summary>
        /// Q is the payee, t the account, eib IsToBePrinted, J and eic the check's own SalesTaxCode
        /// and IsTaxIncluded, and l the ApplyCheckToTxn aggregate, which hides NbL.l.
        /// </summary>
        internal Nib Q;
        internal Nib t;
        internal NtV eia;
        internal Nit eib;
        internal Nit eic;
        internal Nib J;
        internal NbW l;
        internal override string wo()
        {
            string z = "Check";
            return z;
        }

        internal override int Mq()
        {
            int z = 19;
            return z;
        }

        internal override int MN()
        {
            int z = 21;
            return z;
        }

        /// <summary>
        /// base.wr runs first so that the NbL fields exist when slots 0–24 are each filled once
        /// below.
        /// </summary>
        protected internal override void wr()
        {
            base.wr();
            this.eej = new NtJ[25];
            this.eek = 25;
            this.Q = new Nib(this, "", "Payee", "PayeeEntityRef", 1, 1, (2));
            this.t = new Nib(this, "", "Account", "AccountRef", 0, 1, (2));
            this.ehd = new NdW(this, "", "Amount", "Amount", 2, 2, (0));
            this.eia = new NtV(this, "", "Address", "Address", 1, 1, (2));
            this.eib = new Nit(this, false, "IsToBePrinted", "IsToBePrinted", 1, 1, (2));
            base.g = new NdA(this, "", "TransactionDate", "TxnDate", 0, 1, (2));
            this.J = new Nib(this, "", "SalesTaxCode", "SalesTaxCodeRef", 1, 1, (2));
            this.eic = new Nit(this, false, "IsTaxIncluded", "IsTaxIncluded", 1, 1, (2));
            // The NbW constructor already calls c("7.0") and p(). The calls below repeat them on
            // the same object.
            this.l = new NbW(this, "ApplyCheckToTxn", "ApplyCheckToTxn", 1, 1, (2));
            this.eic.c("6.0");
            this.J.c("6.0");
            this.l.c("7.0");
            this.eia.p();
            this.J.p();
            this.eic.p();
            this.l.p();
            this.eej[0] = base.c;
            this.eej[1] = this.H;
            this.eej[2] = this.ehc;
            this.eej[3] = this.b;
            this.eej[4] = this.r;
            this.eej[6] = this.Q;
            this.eej[8] = base.g;
            this.eej[5] = this.t;
            this.eej[9] = this.ehd;
            this.eej[10] = this.i;
            // base.l is the ClearExpenseLines flag. this.l in slot 17 is the ApplyCheckToTxn
            // aggregate.
            this.eej[18] = base.l;
            this.eej[19] = ((Nbe)this).c;
            this.eej[20] = this.C;
            this.eej[21] = this.ehh;
            this.eej[12] = this.eia;
            this.eej[11] = this.j;
            // RefNumber sits in slot 7, before the date in slot 8, unlike the Bill and credit-card
            // layouts.
            this.eej[7] = this.ehe;
            this.eej[14] = this.eic;
            this.eej[15] = this.J;
            this.eej[13] = this.eib;
            this.eej[22] = ((NtA)this).e;
            this.eej[23] = base.F;
            this.eej[24] = this.N;
            this.eej[16] = this.f;
            this.eej[17] = this.l;

        }
        protected internal override void wP()
        {
            bool z = this.A("6.0");
            if (!z) { throw new NRi(752, "QBXMLVersion must be 6.0 or higher to modify Checks."); }
        }

        /// <summary>
        /// Stores z in H only when it is a bxt. The base receives aa, and wr then builds the
        /// fields.
        /// </summary>
        public Nbc(object z, object aa)
            :
            base(aa)
        {
            if (z is bxt) {
                ((NtW)this).H = (bxt)z;
            }
            this.wr();
        }
        public string K()
        {
            string z = this.Q.R();
            return z;
        }

        public string O()
        {
            string z = this.Q.c();
            return z;
        }

        public string R()
        {
            string z = this.t.R();
            return z;
        }

        public string g()
        {
            string z = this.t.c();
            return z;
        }

        public string c()
        {
            string z = this.eia.D();
            return z;
        }

        public bool h()
        {
            bool z = this.eib.m();
            return z;
        }

        public void m(string z)
        {
            this.Q.h(z);
        }

        public void X(string z)
        {
            this.Q.Q(z);
        }

        public void u(string z)
        {
            this.t.h(z);
        }

        public void F(string z)
        {
            this.t.Q(z);
        }

        public void D(string z)
        {
            this.eia.mx(z);
        }

        public void R(bool z)
        {
            this.eib.Q(z);
        }
        /// <summary>
        /// The ApplyCheckToTxn values are reached by child name through l.X for reads and l.c for
        /// writes. Other names go to NbL.Uz.
        /// </summary>
        protected internal override string Uz(Red z)
        {
            if (z.y("ApplyCheckToTxnId")) {
                if (z.t())
                    return l.X("TxnID");
                l.c("TxnID", z.V());
            } else if (z.y("ApplyCheckToTxnAmount")) {
                if (z.t())
                    return l.X("Amount");
                l.c("Amount", z.V());
            } else
                return base.Uz(z);
            return "";
        }
    }
}
namespace rqo220j
{
    /// <summary>
    ///   Represents a QB Subscribed Services component.
    /// </summary>
    internal sealed class NbY : NtJ
    {
        /// <summary>
        /// Parsed service records (Nbq). xI replaces this collection, and h returns it.
        /// </summary>
        private NxZ Q = new NxZ();
        internal NbY(object a, string i, string o, int z, int aa, int ab)
            :
            base(a, i, o, z, aa, ab)
        {
        }
        /// <summary>
        /// This component reports no value of its own: wf and wM give "" and wb gives false.
        /// </summary>
        internal override string wf()
        {
            string a = "";
            return a;
        }

        internal override bool wb()
        {
            bool a = false;
            return a;
        }

        internal override string wM()
        {
            string a = "";
            return a;
        }

        /// <summary>
        /// Resets Q, wraps a in SubscribedServices tags, and hands it to a new NRs, which selects
        /// the /SubscribedServices path. It then builds one Nbq per node returned by rm().
        /// </summary>
        internal override void xI(string a)
        {
            this.Q = new NxZ();
            try {
                NRs i = new NRs();
                i.XA(true);
                i.Xg("<SubscribedServices>" + a + "</SubscribedServices>");
                i.XN("/SubscribedServices");
                NxZ o = i.rm();
                for (int iNodes = 0; iNodes < o.n(); iNodes++) {
                    NxZ Services = ((Nsf)o.p(iNodes)).F();
                    string serviceName = "";
                    string serviceDomain = "";
                    string serviceStatus = "";

                    // Scans the node's children for Name, Domain and ServiceStatus. A missing
                    // child leaves that value "", and a repeated one keeps the last seen.
                    for (int iServices = 0; iServices < Services.n(); iServices++) {
                        Nsf item = (Nsf)(Services.p(iServices));
                        if (item.g().Equals("Name")) {
                            serviceName = item.B();
                        } else if (item.g().Equals("Domain")) {
                            serviceDomain = item.B();
                        } else if (item.g().Equals("ServiceStatus")) {
                            serviceStatus = item.B();
                        }
                    }
                    // With two child nodes under the wrapper, Q ends with two Nbq entries in
                    // document order.
                    this.Q.Add(new Nbq(serviceName, serviceDomain, serviceStatus));
                }
            }
            catch (NRd) {
            }
        }
        public NxZ h()
        {
            NxZ a = this.Q;
            return a;
        }

    }
}
