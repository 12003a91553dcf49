/*
 * Treats T as a full name and P, K, C and q as its first to fourth parts. w reads the name back,
 * gS fills all five from a string through GZG, and gE and gq pass a state to the parts or to all
 * five.
 */
using System;

namespace rqo240H
{
	internal sealed class uoW : GFP
	{
		internal GZu T;
		internal GZu K;
		internal GZu C;
		internal GZu q;
		internal GZu P;
		internal uoW(GZu fullField, GZu firstField, GZu secondField, GZu thirdField, GZu fourthField)
		: base(new Object())
		{
			this.T = fullField;
			this.K = secondField;
			C = thirdField;
			q = fourthField;
			P = firstField;
		}

		/// <summary>
		/// A non-empty full value wins. Otherwise the non-empty parts are joined with spaces and q
		/// is always appended, so parts "A", "", "C", "D" give "A C D".
		/// </summary>
		internal String w()
		{
			String result;
			if (T.r().Equals("") == false)
			{
				result = T.r();
			}
			else
			{
				String combined = "";
				if (P.r().Equals("") == false)
				{
					combined = combined + P.r() + " ";
				}
				if (K.r().Equals("") == false)
				{
					combined = combined + K.r() + " ";
				}
				if (C.r().Equals("") == false)
				{
					combined = combined + C.r() + " ";
				}
				combined = combined + q.r();
				result = combined;
			}
			return result;
		}

		internal void gS(String value)
		{
			GZG parser = new GZG();
			if (value == null || value.Length == 0)
			{
				T.gW("");
				P.gW("");
				K.gW("");
				C.gW("");
				q.gW("");
			}
			else
			{
				parser.G(value);
				T.gW(parser.p());
				P.gW(parser.s());
				K.gW(parser.M());
				C.gW(parser.w());
				q.gW(parser.i());
			}
			// State 2 goes to the parts when T's ZX() is true and K's ow() is non-zero, and state
			// 1 goes to them when ZX() is false. Otherwise no state is set.
			if (T.ZX() && K.ow() != 0)
			{
				gE(2);
			}
			else if (!T.ZX())
			{
				gE(1);
			}
		}

		internal void gH(String value)
		{
			T.u(true);
			K.u(true);
			C.u(true);
			q.u(true);
			P.u(true);
			gS(value);
		}

		public void gE(int state)
		{
			K.i(state);
			C.i(state);
			q.i(state);
			P.i(state);
		}

		public void gq(int state)
		{
			gE(state);
            T.i(state);
		}

    }
}
