/*
 * Builds a form on top of ConnectorBaseForm that takes a Certificate and then restyles its
 * inherited controls from the form's embedded resources. The constructor passes its flag to the
 * base constructor, hands the certificate to SetHost, and only then runs v. GetHost reads an
 * SshKeyBase from dO and narrows it to Certificate, while SetHost passes its argument to dX. v
 * follows the WinForms designer pattern: suspend layout on the containers, reset and reload each
 * control's properties from resources keyed by field name, then resume layout.
 */
using System.Windows.Forms;
using App.Networking;

namespace App.Networking {
    internal sealed class ConnectorForm : ConnectorBaseForm {

        /// <summary>
        /// Mutable holder pairing an offset and length with a word array and a byte array; a fresh
        /// instance starts at zero offset and length with both arrays null, so the arrays must be
        /// allocated before anything indexes them.
        /// </summary>
        internal sealed class BufferState
        {
            internal int Offset = 0;
            internal int Length = 0;
            internal uint[] Words = null;
            internal byte[] Bytes = null;
        }

        /// <summary>
        /// f goes straight to the ConnectorBaseForm constructor; v runs after base construction
        /// because it reads controls inherited from the base class, and it would throw
        /// NullReferenceException if any of them were still null.
        /// </summary>
        public ConnectorForm(Certificate d, bool f) : base(f) {
            SetHost(d);
            v();
        }

        /// <summary>
        /// SpecialName sets the specialname metadata flag that compilers put on property accessors;
        /// C# callers still see and call GetHost as an ordinary method.
        /// </summary>
        [System.Runtime.CompilerServices.SpecialName]
        public Certificate GetHost()
        {
            // dO yields the base type SshKeyBase; the explicit cast throws InvalidCastException if
            // the object is another SshKeyBase subtype, while null passes through as null.
            SshKeyBase d = dO();
            return (Certificate) d;
        }
        
        [System.Runtime.CompilerServices.SpecialName]
        public void SetHost(Certificate d)
        {
            // The argument goes to dX unchanged, with no check of its own here.
            dX(d);
        }

        private void v() {
            // The manager reads the resource set embedded for ConnectorForm; ApplyResources below
            // resolves entries for the current UI culture and falls back to the neutral resources
            // when no localized value exists.
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ConnectorForm));
            // Layout is suspended on each container before any property changes, so the many size
            // and location updates below do not each trigger a relayout; every container suspended
            // here is resumed in the same order at the end, and a missing ResumeLayout would leave
            // that container's layout frozen.
            this.X.SuspendLayout();
            this.w.SuspendLayout();
            this.h.SuspendLayout();
            this.b.SuspendLayout();
            this.F.SuspendLayout();
            this.U.SuspendLayout();
            this.p.SuspendLayout();
            this.e.SuspendLayout();
            this.M.SuspendLayout();
            this.S.SuspendLayout();
            this.al.SuspendLayout();
            this.aD.SuspendLayout();
            this.ac.SuspendLayout();
            this.aX.SuspendLayout();
            this.ap.SuspendLayout();
            this.aN.SuspendLayout();
            this.aS.SuspendLayout();
            this.az.SuspendLayout();
            this.Ta.SuspendLayout();
            this.Tc.SuspendLayout();
            this.Tp.SuspendLayout();
            this.Tz.SuspendLayout();
            this.la.SuspendLayout();
            // The form itself is suspended after its containers and resumed after them at the end.
            this.SuspendLayout();
            // Each control follows the same pattern: accessibility text is cleared before
            // ApplyResources so only resource-supplied values remain, then BackgroundImage and
            // Font are nulled afterwards, which discards any image from resources and makes the
            // control fall back to its parent's ambient font.
            this.a.AccessibleDescription = null;
            this.a.AccessibleName = null;
            // The string key must match the control's resource prefix, so entries such as
            // a.Location or a.Text are applied to this control; renaming the field without
            // renaming the key applies nothing and raises no error.
            resources.ApplyResources(this.a, "a");
            this.a.BackgroundImage = null;
            this.a.Font = null;
            this.D.AccessibleDescription = null;
            this.D.AccessibleName = null;
            resources.ApplyResources(this.D, "D");
            this.D.BackgroundImage = null;
            this.D.Font = null;
            this.q.AccessibleDescription = null;
            this.q.AccessibleName = null;
            resources.ApplyResources(this.q, "q");
            this.q.BackgroundImage = null;
            this.q.Font = null;
            this.c.AccessibleDescription = null;
            this.c.AccessibleName = null;
            resources.ApplyResources(this.c, "c");
            this.c.BackgroundImage = null;
            this.c.Font = null;
            this.X.AccessibleDescription = null;
            this.X.AccessibleName = null;
            resources.ApplyResources(this.X, "X");
            this.X.BackgroundImage = null;
            this.X.Font = null;
            this.w.AccessibleDescription = null;
            this.w.AccessibleName = null;
            resources.ApplyResources(this.w, "w");
            this.w.BackgroundImage = null;
            this.w.Font = null;
            this.h.AccessibleDescription = null;
            this.h.AccessibleName = null;
            resources.ApplyResources(this.h, "h");
            this.h.BackgroundImage = null;
            this.h.Font = null;
            this.b.AccessibleDescription = null;
            this.b.AccessibleName = null;
            resources.ApplyResources(this.b, "b");
            this.b.BackgroundImage = null;
            this.b.Font = null;
            this.F.AccessibleDescription = null;
            this.F.AccessibleName = null;
            resources.ApplyResources(this.F, "F");
            this.F.BackgroundImage = null;
            this.F.Font = null;
            this.U.AccessibleDescription = null;
            this.U.AccessibleName = null;
            resources.ApplyResources(this.U, "U");
            this.U.BackgroundImage = null;
            this.U.Font = null;
            this.p.AccessibleDescription = null;
            this.p.AccessibleName = null;
            resources.ApplyResources(this.p, "p");
            this.p.BackgroundImage = null;
            this.p.Font = null;
            this.e.AccessibleDescription = null;
            this.e.AccessibleName = null;
            resources.ApplyResources(this.e, "e");
            this.e.BackgroundImage = null;
            this.e.Font = null;
            this.M.AccessibleDescription = null;
            this.M.AccessibleName = null;
            resources.ApplyResources(this.M, "M");
            this.M.BackgroundImage = null;
            this.M.Font = null;
            this.S.AccessibleDescription = null;
            this.S.AccessibleName = null;
            resources.ApplyResources(this.S, "S");
            this.S.BackgroundImage = null;
            this.S.Font = null;
            // V and R are reset like the other controls but are not among the suspended
            // containers, so changes to them are not batched by SuspendLayout.
            this.V.AccessibleDescription = null;
            this.V.AccessibleName = null;
            resources.ApplyResources(this.V, "V");
            this.V.BackgroundImage = null;
            this.V.Font = null;
            this.R.AccessibleDescription = null;
            this.R.AccessibleName = null;
            resources.ApplyResources(this.R, "R");
            this.R.BackgroundImage = null;
            this.R.Font = null;
            // z, aO and aa get only ApplyResources, so whatever accessibility text, background
            // image and font they already carry is kept unless the resources override it.
            resources.ApplyResources(this.z, "z");
            resources.ApplyResources(this.aO, "aO");
            resources.ApplyResources(this.aa, "aa");
            this.al.AccessibleDescription = null;
            this.al.AccessibleName = null;
            resources.ApplyResources(this.al, "al");
            this.al.BackgroundImage = null;
            this.al.Font = null;
            this.aJ.AccessibleDescription = null;
            this.aJ.AccessibleName = null;
            resources.ApplyResources(this.aJ, "aJ");
            this.aJ.BackgroundImage = null;
            this.aJ.Font = null;
            // Another run of resource-only controls, handled like z above.
            resources.ApplyResources(this.ak, "ak");
            resources.ApplyResources(this.ai, "ai");
            resources.ApplyResources(this.aY, "aY");
            this.aD.AccessibleDescription = null;
            this.aD.AccessibleName = null;
            resources.ApplyResources(this.aD, "aD");
            this.aD.BackgroundImage = null;
            this.aD.Font = null;
            this.aq.AccessibleDescription = null;
            this.aq.AccessibleName = null;
            resources.ApplyResources(this.aq, "aq");
            this.aq.BackgroundImage = null;
            this.aq.Font = null;
            this.ac.AccessibleDescription = null;
            this.ac.AccessibleName = null;
            resources.ApplyResources(this.ac, "ac");
            this.ac.BackgroundImage = null;
            this.ac.Font = null;
            this.aX.AccessibleDescription = null;
            this.aX.AccessibleName = null;
            resources.ApplyResources(this.aX, "aX");
            this.aX.BackgroundImage = null;
            this.aX.Font = null;
            this.aw.AccessibleDescription = null;
            this.aw.AccessibleName = null;
            resources.ApplyResources(this.aw, "aw");
            this.aw.BackgroundImage = null;
            this.aw.Font = null;
            resources.ApplyResources(this.ah, "ah");
            resources.ApplyResources(this.ab, "ab");
            resources.ApplyResources(this.aF, "aF");
            this.ap.AccessibleDescription = null;
            this.ap.AccessibleName = null;
            resources.ApplyResources(this.ap, "ap");
            this.ap.BackgroundImage = null;
            this.ap.Font = null;
            this.ae.AccessibleDescription = null;
            this.ae.AccessibleName = null;
            resources.ApplyResources(this.ae, "ae");
            this.ae.BackgroundImage = null;
            this.ae.Font = null;
            this.aN.AccessibleDescription = null;
            this.aN.AccessibleName = null;
            resources.ApplyResources(this.aN, "aN");
            this.aN.BackgroundImage = null;
            this.aN.Font = null;
            this.aM.AccessibleDescription = null;
            this.aM.AccessibleName = null;
            resources.ApplyResources(this.aM, "aM");
            this.aM.BackgroundImage = null;
            this.aM.Font = null;
            this.aS.AccessibleDescription = null;
            this.aS.AccessibleName = null;
            resources.ApplyResources(this.aS, "aS");
            this.aS.BackgroundImage = null;
            this.aS.Font = null;
            this.aV.AccessibleDescription = null;
            this.aV.AccessibleName = null;
            resources.ApplyResources(this.aV, "aV");
            this.aV.BackgroundImage = null;
            this.aV.Font = null;
            this.aR.AccessibleDescription = null;
            this.aR.AccessibleName = null;
            resources.ApplyResources(this.aR, "aR");
            this.aR.BackgroundImage = null;
            this.aR.Font = null;
            this.az.AccessibleDescription = null;
            this.az.AccessibleName = null;
            resources.ApplyResources(this.az, "az");
            this.az.BackgroundImage = null;
            this.az.Font = null;
            this.TO.AccessibleDescription = null;
            this.TO.AccessibleName = null;
            resources.ApplyResources(this.TO, "TO");
            this.TO.BackgroundImage = null;
            this.TO.Font = null;
            this.Ta.AccessibleDescription = null;
            this.Ta.AccessibleName = null;
            resources.ApplyResources(this.Ta, "Ta");
            this.Ta.BackgroundImage = null;
            this.Ta.Font = null;
            this.TT.AccessibleDescription = null;
            this.TT.AccessibleName = null;
            resources.ApplyResources(this.TT, "TT");
            this.TT.BackgroundImage = null;
            this.TT.Font = null;
            this.Tl.AccessibleDescription = null;
            this.Tl.AccessibleName = null;
            resources.ApplyResources(this.Tl, "Tl");
            this.Tl.BackgroundImage = null;
            this.Tl.Font = null;
            this.TJ.AccessibleDescription = null;
            this.TJ.AccessibleName = null;
            resources.ApplyResources(this.TJ, "TJ");
            this.TJ.BackgroundImage = null;
            this.TJ.Font = null;
            // Tk likewise keeps its existing values apart from what its resources set.
            resources.ApplyResources(this.Tk, "Tk");
            // Ti, like Tg, Tq, TX, Th, Te and TM below, keeps its BackgroundImage after
            // ApplyResources; only the font is reset to ambient.
            this.Ti.AccessibleDescription = null;
            this.Ti.AccessibleName = null;
            resources.ApplyResources(this.Ti, "Ti");
            this.Ti.Font = null;
            this.TY.AccessibleDescription = null;
            this.TY.AccessibleName = null;
            resources.ApplyResources(this.TY, "TY");
            this.TY.BackgroundImage = null;
            this.TY.Font = null;
            this.Tg.AccessibleDescription = null;
            this.Tg.AccessibleName = null;
            resources.ApplyResources(this.Tg, "Tg");
            this.Tg.Font = null;
            this.TD.AccessibleDescription = null;
            this.TD.AccessibleName = null;
            resources.ApplyResources(this.TD, "TD");
            this.TD.BackgroundImage = null;
            this.TD.Font = null;
            this.Tq.AccessibleDescription = null;
            this.Tq.AccessibleName = null;
            resources.ApplyResources(this.Tq, "Tq");
            this.Tq.Font = null;
            this.Tc.AccessibleDescription = null;
            this.Tc.AccessibleName = null;
            resources.ApplyResources(this.Tc, "Tc");
            this.Tc.BackgroundImage = null;
            this.Tc.Font = null;
            this.TX.AccessibleDescription = null;
            this.TX.AccessibleName = null;
            resources.ApplyResources(this.TX, "TX");
            this.TX.Font = null;
            this.Tw.AccessibleDescription = null;
            this.Tw.AccessibleName = null;
            resources.ApplyResources(this.Tw, "Tw");
            this.Tw.BackgroundImage = null;
            this.Tw.Font = null;
            this.Th.AccessibleDescription = null;
            this.Th.AccessibleName = null;
            resources.ApplyResources(this.Th, "Th");
            this.Th.Font = null;
            this.Tb.AccessibleDescription = null;
            this.Tb.AccessibleName = null;
            resources.ApplyResources(this.Tb, "Tb");
            this.Tb.BackgroundImage = null;
            this.Tb.Font = null;
            this.TF.AccessibleDescription = null;
            this.TF.AccessibleName = null;
            resources.ApplyResources(this.TF, "TF");
            this.TF.BackgroundImage = null;
            this.TF.Font = null;
            this.TU.AccessibleDescription = null;
            this.TU.AccessibleName = null;
            resources.ApplyResources(this.TU, "TU");
            this.TU.BackgroundImage = null;
            this.TU.Font = null;
            this.Tp.AccessibleDescription = null;
            this.Tp.AccessibleName = null;
            resources.ApplyResources(this.Tp, "Tp");
            this.Tp.BackgroundImage = null;
            this.Tp.Font = null;
            this.Te.AccessibleDescription = null;
            this.Te.AccessibleName = null;
            resources.ApplyResources(this.Te, "Te");
            this.Te.Font = null;
            this.TN.AccessibleDescription = null;
            this.TN.AccessibleName = null;
            resources.ApplyResources(this.TN, "TN");
            this.TN.BackgroundImage = null;
            this.TN.Font = null;
            this.TM.AccessibleDescription = null;
            this.TM.AccessibleName = null;
            resources.ApplyResources(this.TM, "TM");
            this.TM.Font = null;
            this.TS.AccessibleDescription = null;
            this.TS.AccessibleName = null;
            resources.ApplyResources(this.TS, "TS");
            this.TS.BackgroundImage = null;
            this.TS.Font = null;
            this.TV.AccessibleDescription = null;
            this.TV.AccessibleName = null;
            resources.ApplyResources(this.TV, "TV");
            this.TV.BackgroundImage = null;
            this.TV.Font = null;
            this.TR.AccessibleDescription = null;
            this.TR.AccessibleName = null;
            resources.ApplyResources(this.TR, "TR");
            this.TR.BackgroundImage = null;
            this.TR.Font = null;
            this.Tz.AccessibleDescription = null;
            this.Tz.AccessibleName = null;
            resources.ApplyResources(this.Tz, "Tz");
            this.Tz.BackgroundImage = null;
            this.Tz.Font = null;
            this.lO.AccessibleDescription = null;
            this.lO.AccessibleName = null;
            resources.ApplyResources(this.lO, "lO");
            this.lO.BackgroundImage = null;
            this.lO.Font = null;
            this.la.AccessibleDescription = null;
            this.la.AccessibleName = null;
            resources.ApplyResources(this.la, "la");
            this.la.BackgroundImage = null;
            this.la.Font = null;
            this.lT.AccessibleDescription = null;
            this.lT.AccessibleName = null;
            resources.ApplyResources(this.lT, "lT");
            this.lT.BackgroundImage = null;
            this.lT.Font = null;
            this.ll.AccessibleDescription = null;
            this.ll.AccessibleName = null;
            resources.ApplyResources(this.ll, "ll");
            this.ll.BackgroundImage = null;
            this.ll.Font = null;
            this.lJ.AccessibleDescription = null;
            this.lJ.AccessibleName = null;
            resources.ApplyResources(this.lJ, "lJ");
            this.lJ.BackgroundImage = null;
            this.lJ.Font = null;
            // The form's own accessibility text is cleared before its resources load, matching the
            // per-control pattern.
            this.AccessibleDescription = null;
            this.AccessibleName = null;
            // $this is the designer's resource prefix for the form itself, so form-level entries
            // are read under keys like $this.Text.
            resources.ApplyResources(this, "$this");
            this.BackgroundImage = null;
            this.Font = null;
            // Icon is cleared after resources load, so a resource icon is discarded and the form
            // shows the default icon.
            this.Icon = null;
            // Name is assigned after ApplyResources, so a Name entry in the resources would be
            // overwritten by this literal.
            this.Name = "JV";
            // ResumeLayout(false) re-enables layout without running it at once; pending changes
            // are laid out on the next layout pass.
            this.X.ResumeLayout(false);
            this.w.ResumeLayout(false);
            this.h.ResumeLayout(false);
            this.b.ResumeLayout(false);
            this.F.ResumeLayout(false);
            this.U.ResumeLayout(false);
            this.p.ResumeLayout(false);
            this.e.ResumeLayout(false);
            this.M.ResumeLayout(false);
            this.S.ResumeLayout(false);
            this.al.ResumeLayout(false);
            this.aD.ResumeLayout(false);
            this.ac.ResumeLayout(false);
            this.aX.ResumeLayout(false);
            this.ap.ResumeLayout(false);
            // Only the containers from ap onward get an explicit PerformLayout after resuming,
            // which lays them out immediately; the earlier ones wait for a later layout pass.
            this.ap.PerformLayout();
            this.aN.ResumeLayout(false);
            this.aN.PerformLayout();
            this.aS.ResumeLayout(false);
            this.aS.PerformLayout();
            this.az.ResumeLayout(false);
            this.az.PerformLayout();
            this.Ta.ResumeLayout(false);
            this.Ta.PerformLayout();
            this.Tc.ResumeLayout(false);
            this.Tc.PerformLayout();
            this.Tp.ResumeLayout(false);
            this.Tp.PerformLayout();
            this.Tz.ResumeLayout(false);
            this.Tz.PerformLayout();
            this.la.ResumeLayout(false);
            this.la.PerformLayout();
            // The form resumes without an immediate layout, so its pending changes are laid out on
            // its next layout pass.
            this.ResumeLayout(false);
        }
    }
}
