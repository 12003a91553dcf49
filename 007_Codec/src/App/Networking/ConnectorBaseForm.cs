using System.Windows.Forms;

namespace App.Networking
{
	/// <summary>
	/// The certificate dialog's base form: the panels and labels ConnectorForm lays out (their text
	/// comes from the form's resources) and the key it shows (dO / dX).
	/// </summary>
	internal class ConnectorBaseForm : Form
	{
		protected Panel X, w, h, b, F, U, p, e, M, S, al, aD, ac, aX, ap, aN, aS, az, Ta, Tc, Tp, Tz, la;
		protected Label Tk, aF, aO, aY, aa, ab, ah, ai, ak, z, a, D, q, c, V, R, aJ, aq, aw, ae, aM, aV, aR, TO, TT, Tl, TJ, Ti, TY, Tg, TD, Tq, TX, Tw, Th, Tb, TF, TU, Te, TN, TM, TS, TV, TR, lO, lT, ll, lJ;
		private SshKeyBase key;

		protected ConnectorBaseForm(bool runAsService)
		{
			X = new Panel();
			w = new Panel();
			h = new Panel();
			b = new Panel();
			F = new Panel();
			U = new Panel();
			p = new Panel();
			e = new Panel();
			M = new Panel();
			S = new Panel();
			al = new Panel();
			aD = new Panel();
			ac = new Panel();
			aX = new Panel();
			ap = new Panel();
			aN = new Panel();
			aS = new Panel();
			az = new Panel();
			Ta = new Panel();
			Tc = new Panel();
			Tp = new Panel();
			Tz = new Panel();
			la = new Panel();
			Tk = new Label();
			aF = new Label();
			aO = new Label();
			aY = new Label();
			aa = new Label();
			ab = new Label();
			ah = new Label();
			ai = new Label();
			ak = new Label();
			z = new Label();
			a = new Label();
			D = new Label();
			q = new Label();
			c = new Label();
			V = new Label();
			R = new Label();
			aJ = new Label();
			aq = new Label();
			aw = new Label();
			ae = new Label();
			aM = new Label();
			aV = new Label();
			aR = new Label();
			TO = new Label();
			TT = new Label();
			Tl = new Label();
			TJ = new Label();
			Ti = new Label();
			TY = new Label();
			Tg = new Label();
			TD = new Label();
			Tq = new Label();
			TX = new Label();
			Tw = new Label();
			Th = new Label();
			Tb = new Label();
			TF = new Label();
			TU = new Label();
			Te = new Label();
			TN = new Label();
			TM = new Label();
			TS = new Label();
			TV = new Label();
			TR = new Label();
			lO = new Label();
			lT = new Label();
			ll = new Label();
			lJ = new Label();
			Controls.AddRange(new Control[] { X, w, h, b, F, U, p, e, M, S, al, aD, ac, aX, ap, aN, aS, az, Ta, Tc, Tp, Tz, la, Tk, aF, aO, aY, aa, ab, ah, ai, ak, z, a, D, q, c, V, R, aJ, aq, aw, ae, aM, aV, aR, TO, TT, Tl, TJ, Ti, TY, Tg, TD, Tq, TX, Tw, Th, Tb, TF, TU, Te, TN, TM, TS, TV, TR, lO, lT, ll, lJ });
		}

		protected SshKeyBase dO() { return key; }
		protected void dX(SshKeyBase value) { key = value; }
	}
}
