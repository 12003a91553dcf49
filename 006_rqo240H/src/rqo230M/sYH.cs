/*
 * Holds journal entry lines: dE wraps each line's text in a new sYU added to O, and C returns O.
 */
namespace rqo230M
{
    internal sealed class sYH : sAN
	{
		internal sYH(object fr, int t, int a, int flgs)
            : base(fr, "", "", "JournalCreditLine", "JournalDebitLine", t, a, flgs)
        { }

        public override void dE(string vv)
        {
            O.Add(new sYU(vv));
        }

        public szd C()
        {
            szd ret;

            ret = O;

            return ret;
        }
    }
}
