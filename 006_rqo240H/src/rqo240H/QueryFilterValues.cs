/*
 * Holds a query filter's values as plain strings and ints, all set to empty or zero by Reset,
 * which the constructor calls. Some setters store their input as given and others normalise it
 * first. Date setters pass the text through a throwaway DateField (ve) unless it already has full
 * date-time shape, and amount setters pass it through a throwaway AmountField (vC). Paired setters
 * clear their partner, so each pair keeps one value. Int setters check their range and throw code
 * 104, and jy turns the stored account type into its name.
 */
using System;

namespace rqo240H
{
    internal sealed class QueryFilterValues : ICloneable
    {
        /// <summary>
        /// F, e and i fill firstDate, secondDate and thirdDate, keeping a full date-time as given
        /// and normalising anything else. fourthDate and fifthDate each have a normalising setter
        /// (C, Q) and a raw one (l, M).
        /// </summary>
        private string firstDate;

        private string secondDate;

        /// <summary>
        /// activeStatus and paidStatus accept 0 to 3, itemType 0 to 13 and accountType 0 to 16, and
        /// 0 is the value after Reset.
        /// </summary>
        private int activeStatus;

        private string text1;

        private string text2;

        private string text3;

        private string text4;

        private string text5;

        private string firstAmount;

        private string secondAmount;

        private string thirdAmount;

        private string fifthDate;

        private string fourthDate;

        private string text6;

        private string text7;

        private string text8;

        private string text9;

        private string text10;

        /// <summary>
        /// Through the setters, each of the four pairs holds at most one value, because setting one
        /// side clears the other.
        /// </summary>
        private string pair1First;

        private string pair1Second;

        private string pair2First;

        private string pair2Second;

        private string pair3First;

        private string pair3Second;

        private string pair4First;

        private string pair4Second;

        private int paidStatus = 0;

        private string text11;

        private int itemType = 0;

        private string thirdDate;

        private string text12;

        private int accountType = 0;

        private string text13;

        private string text14;

        /// <summary>
        /// Constructor
        /// </summary>

        public QueryFilterValues()
        {
            // Reset produces the same values as a new object, so calling it later returns the
            // filter to its constructed state.
            Reset();
        }

        public object Clone()
        {
            // Every field is a string or an int, so this shallow copy shares nothing mutable, and
            // later setter calls on either object leave the other unchanged.
            object result = MemberwiseClone();
            return result;
        }

        /// <summary>
        /// wipe this object out
        /// </summary>
        public void Reset()
        {
            firstDate = "";
            secondDate = "";
            // The int fields go back to 0, which jy maps to an empty name.
            activeStatus = 0;
            text1 = "";
            text2 = "";
            text3 = "";
            text4 = "";
            text5 = "";
            firstAmount = "";
            secondAmount = "";
            thirdAmount = "";
            fifthDate = "";
            fourthDate = "";
            text6 = "";
            text7 = "";
            text8 = "";
            text9 = "";
            text10 = "";
            pair1First = "";
            pair1Second = "";
            pair2First = "";
            pair2Second = "";
            pair3First = "";
            pair3Second = "";
            pair4First = "";
            pair4Second = "";
            paidStatus = 0;
            text11 = "";
            itemType = 0;
            thirdDate = "";
            text12 = "";
            accountType = 0;
            text13 = "";
            text14 = "";
        }

        public void b(string value)
        {
            text12 = value;
        }

        public void i(string value)
        {
            // A 19-character value with 'T' at index 10 (yyyy-MM-ddTHH:mm:ss) is stored unchanged.
            // So is a 25-character value that also has ':' at index 22 (the same shape plus a
            // ±HH:mm offset). Anything else, a plain date included, goes through ve. A null value
            // throws NullReferenceException at value.Length.
            if (value.Length == 19 && value[10] == 'T' || (value.Length == 25 && value[10] == 'T' && value[22] == ':'))
            {
                thirdDate = value;
            }
            else
            {
                thirdDate = ve(value);
            }
        }

        public void F(string value)
        {
            // This is the same shape test as in i, applied to firstDate.
            if (value.Length == 19 && value[10] == 'T' || (value.Length == 25 && value[10] == 'T' && value[22] == ':'))
            {
                firstDate = value;
            }
            else
            {
                firstDate = ve(value);
            }
        }

        public void e(string value)
        {
            // This is the same shape test again, applied to secondDate.
            if (value.Length == 19 && value[10] == 'T' || (value.Length == 25 && value[10] == 'T' && value[22] == ':'))
            {
                secondDate = value;
            }
            else
            {
                secondDate = ve(value);
            }
        }

        public void C(string value)
        {
            // C always normalises through ve, with no date-time shortcut. l below stores the same
            // field raw, so whichever of the two runs last decides fourthDate.
            fourthDate = ve(value);
        }

        public void Q(string value)
        {
            // Q and M share fifthDate the same way that C and l share fourthDate.
            fifthDate = ve(value);
        }

        public void l(string value)
        {
            fourthDate = value;
        }

        public void M(string value)
        {
            fifthDate = value;
        }

        public void h(int value)
        {
            // The range is 0 to 3 inclusive: 3 is accepted, while 4 or -1 throws QbxmlException
            // 104 and leaves activeStatus unchanged.
            if (value < 0 || value > 3)
            {
                throw new QbxmlException(104, "Illegal value for ActiveStatus");
            }
            activeStatus = value;
        }

        public void O(string value)
        {
            text1 = value;
        }

        public void z(string value)
        {
            text2 = value;
        }

        public void db(string value)
        {
            text3 = value;
        }

        public void di(string value)
        {
            text4 = value;
        }

        public void dF(string value)
        {
            text5 = value;
        }

        /// <summary>
        /// Amounts are normalised through vC, so what is stored is AmountField's formatted form of the
        /// input rather than the raw text.
        /// </summary>
        public void de(string value)
        {
            firstAmount = vC(value);
        }

        public void dC(string value)
        {
            secondAmount = vC(value);
        }

        public void dQ(string value)
        {
            thirdAmount = vC(value);
        }

        public void dl(string value)
        {
            text6 = value;
        }

        public void dM(string value)
        {
            text7 = value;
        }

        public void dh(string value)
        {
            text8 = value;
        }

        public void dO(string value)
        {
            text9 = value;
        }

        public void dz(string value)
        {
            text10 = value;
        }

        public void Ub(string value)
        {
            // Because the partner is cleared before the store, calling Ub and then Ui leaves only
            // pair1Second set, and pair1First is empty.
            pair1Second = "";
            pair1First = value;
        }

        public void Ui(string value)
        {
            pair1First = "";
            pair1Second = value;
        }

        public void UF(string value)
        {
            // Here the store comes first and the clear second, which gives the same result as the
            // other order, since they touch different fields.
            pair2First = value;
            pair2Second = "";
        }

        public void Ue(string value)
        {
            pair2First = "";
            pair2Second = value;
        }

        public void UC(string value)
        {
            pair3First = value;
            pair3Second = "";
        }

        public void UQ(string value)
        {
            pair3Second = value;
            pair3First = "";
        }

        public void Ul(string value)
        {
            pair4First = value;
            pair4Second = "";
        }

        public void UM(string value)
        {
            pair4Second = value;
            pair4First = "";
        }

        public void Uh(int value)
        {
            // This uses the same 0 to 3 range and the same code 104 as activeStatus, and the check
            // comes before paidStatus changes.
            if (value < 0 || value > 3)
            {
                throw new QbxmlException(104, "Illegal value for PaidStatus");
            }
            paidStatus = value;
        }

        public void UO(string value)
        {
            text11 = value;
        }

        /// <summary>
        /// Only 0 to 13 is accepted. Note that this check throws ComponentException, while the other range checks
        /// throw QbxmlException.
        /// </summary>
        public void Uz(int value)
        {
            if (value < 0 || value > 13)
            {
                throw new ComponentException(104, "Illegal value for ItemType.");
            }
            itemType = value;
        }

        public void vb(string value)
        {
            text13 = value;
        }

        public void vi(string value)
        {
            text14 = value;
        }

        public void vF(int value)
        {
            // 0 to 16 matches the highest case in jy; 0 passes this check but jy maps it to an
            // empty string.
            if (value < 0 || value > 16)
            {
                throw new QbxmlException(104, "Illegal value for this AccountType");
            }
            accountType = value;
        }

        public string G()
        {
            // The date and amount getters return the normalised text that was stored, which can
            // differ from what the caller passed in.
            string result = firstDate;
            return result;
        }

        public string u()
        {
            string result = secondDate;
            return result;
        }

        public int T()
        {
            int result = activeStatus;
            return result;
        }

        public string V()
        {
            string result = text1;
            return result;
        }

        public string i()
        {
            string result = text2;
            return result;
        }

        public string h()
        {
            string result = text3;
            return result;
        }

        public string y()
        {
            string result = text4;
            return result;
        }

        public string x()
        {
            string result = text5;
            return result;
        }

        public string e()
        {
            string result = firstAmount;
            return result;
        }

        public string D()
        {
            string result = secondAmount;
            return result;
        }

        public string F()
        {
            string result = thirdAmount;
            return result;
        }

        public string M()
        {
            string result = fifthDate;
            return result;
        }

        public string K()
        {
            string result = fourthDate;
            return result;
        }

        public string Wl()
        {
            string result = text6;
            return result;
        }

        public string WG()
        {
            string result = text7;
            return result;
        }

        public string Wu()
        {
            string result = text8;
            return result;
        }

        public string WT()
        {
            string result = text9;
            return result;
        }

        public string WV()
        {
            string result = text10;
            return result;
        }

        public string Wi()
        {
            string result = pair1First;
            return result;
        }

        public string Wh()
        {
            string result = pair1Second;
            return result;
        }

        public string Wy()
        {
            string result = pair2First;
            return result;
        }

        public string Wx()
        {
            string result = pair2Second;
            return result;
        }

        public string We()
        {
            string result = pair3First;
            return result;
        }

        public string WD()
        {
            string result = pair3Second;
            return result;
        }

        public string WF()
        {
            string result = pair4First;
            return result;
        }

        public string WM()
        {
            string result = pair4Second;
            return result;
        }

        public int WK()
        {
            int result = paidStatus;
            return result;
        }

        public string jl()
        {
            string result = text11;
            return result;
        }

        public int jG()
        {
            int result = itemType;
            return result;
        }

        public string ju()
        {
            string result = text12;
            return result;
        }

        public string jT()
        {
            string result = thirdDate;
            return result;
        }

        public int jV()
        {
            int result = accountType;
            return result;
        }

        public string ji()
        {
            string result = text13;
            return result;
        }

        public string jh()
        {
            string result = text14;
            return result;
        }

        /// <summary>
        /// Runs the value through DateField's date handling and returns that object's text form.
        /// </summary>
        private string ve(string value)
        {
            DateField date = new DateField();
            date.SetText(value);
            string result = date.GetValue();
            return result;
        }

        private string vC(string value)
        {
            // A new AmountField is made on every call, given the input through ChangeValue, and
            // asked for GetValue, so the stored amount is whatever that field reports back.
            AmountField amount = new AmountField();
            amount.ChangeValue(value);
            string result = amount.GetValue();
            return result;
        }

        public string jy()
        {
            string result;
            // The order of the cases doesn't matter: 16 sits between 10 and 11 but still yields
            // NonPosting. For example, vF(9) then jy() gives Income, and after Reset jy() gives an
            // empty string through default.
            switch (jV())
            {
                case 1:
                    result = "AccountsPayable";
                    break;
                case 2:
                    result = "AccountsReceivable";
                    break;
                case 3:
                    result = "Bank";
                    break;
                case 4:
                    result = "CostOfGoodsSold";
                    break;
                case 5:
                    result = "CreditCard";
                    break;
                case 6:
                    result = "Equity";
                    break;
                case 7:
                    result = "Expense";
                    break;
                case 8:
                    result = "FixedAsset";
                    break;
                case 9:
                    result = "Income";
                    break;
                case 10:
                    result = "LongTermLiability";
                    break;
                case 16:
                    result = "NonPosting";
                    break;
                case 11:
                    result = "OtherAsset";
                    break;
                case 12:
                    result = "OtherCurrentAsset";
                    break;
                case 13:
                    result = "OtherCurrentLiability";
                    break;
                case 14:
                    result = "OtherExpense";
                    break;
                case 15:
                    result = "OtherIncome";
                    break;
                default:
                    result = "";
                    break;
            }
            return result;
        }
    }
}
