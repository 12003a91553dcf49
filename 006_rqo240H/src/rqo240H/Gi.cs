/*
 * Routes setting strings and server-certificate loads to many unrelated component types by runtime
 * type tests, because the types share no common interface in this code. F, M and T each walk a
 * fixed chain of `is` checks, cast to the first matching type, and forward the arguments to that
 * type's own method. If no type matches, they throw a plain Exception. C combines the three: it
 * may try M and then T as a fallback, and it always ends with an F call. Each failure in C is
 * logged and swallowed. x ignores its argument and returns GG.V.
 */
using System;

/// <summary>
/// Helpers for configuring network components.
/// </summary>
namespace rqo240H {
	/// <summary>
	/// Holds no fields, so calls on the static methods share no state and can come in any order; C
	/// is the only member that calls the others.
	/// </summary>
	class Gi {
		/// <summary>
		/// Apply the specified configuration setting to a component and return its result.
		/// </summary>
		public static string F(Object component, String setting) {
			// The branches are tested top to bottom and the first match wins, so if one listed
			// type derives from another, the earlier branch decides which method runs. The string
			// returned is whatever the matched type's method returns, passed back unchanged. The
			// method name differs per type, so adding a type means adding a branch here with that
			// type's own method.
			if (component is jW) {
				return ((jW)component).gL(setting);
			} else if (component is jT) {
				return ((jT)component).u(setting);
			} else if (component is TWx) {
				return ((TWx)component).G(setting);
			} else if (component is Toh) {
				return ((Toh)component).G(setting);
			} else if (component is BZB) {
				return ((BZB)component).O(setting);
			} else if (component is BZV) {
				return ((BZV)component).M(setting);
			} else if (component is ToF) {
				return ((ToF)component).C(setting);
			} else if (component is TjB) {
				return ((TjB)component).i(setting);
			} else if (component is BPx) {
				return ((BPx)component).x(setting);
			} else if (component is BPe) {
				return ((BPe)component).b(setting);
			} else if (component is BPa) {
				return ((BPa)component).w(setting);
			} else if (component is BPF) {
				return ((BPF)component).A(setting);
			} else if (component is BPM) {
				return ((BPM)component).w(setting);
			} else if (component is BPP) {
				return ((BPP)component).A(setting);
			} else if (component is BZo) {
				return ((BZo)component).p(setting);
			} else if (component is BZj) {
				return ((BZj)component).K(setting);
			} else if (component is BZG) {
				return ((BZG)component).h(setting);
			} else if (component is BZR) {
				return ((BZR)component).G(setting);
			} else if (component is BZh) {
				return ((BZh)component).A(setting);
			} else if (component is BZy) {
				return ((BZy)component).G(setting);
			} else if (component is BZx) {
				return ((BZx)component).G(setting);
			} else if (component is BZe) {
				return ((BZe)component).i(setting);
			} else if (component is BZa) {
				return ((BZa)component).T(setting);
			} else if (component is BZF) {
				return ((BZF)component).F(setting);
			} else if (component is BZM) {
				return ((BZM)component).r(setting);
			} else if (component is BZP) {
				return ((BZP)component).x(setting);
			} else if (component is Too) {
				return ((Too)component).M(setting);
			} else if (component is Toj) {
				return ((Toj)component).b(setting);
			} else if (component is ToG) {
				return ((ToG)component).i(setting);
			} else if (component is ToB) {
				return ((ToB)component).T(setting);
			} else if (component is ToV) {
				return ((ToV)component).UdB(setting);
			} else if (component is ToR) {
				return ((ToR)component).N(setting);
			} else if (component is Tox) {
				return ((Tox)component).V(setting);
			} else if (component is Toe) {
				return ((Toe)component).l(setting);
			} else if (component is Toa) {
				return ((Toa)component).N(setting);
			} else if (component is ToM) {
				return ((ToM)component).UdP(setting);
			} else if (component is ToP) {
				return ((ToP)component).i(setting);
			} else if (component is TWo) {
				return ((TWo)component).b(setting);
			} else if (component is TWj) {
				return ((TWj)component).Q(setting);
			} else if (component is TWG) {
				return ((TWG)component).l(setting);
			} else if (component is TWB) {
				return ((TWB)component).Q(setting);
			} else if (component is ju) {
				return ((ju)component).i(setting);
			} else if (component is TWT) {
				return ((TWT)component).x(setting);
			} else if (component is ji) {
				return ((ji)component).b(setting);
			} else if (component is TWi) {
				return ((TWi)component).F(setting);
			} else if (component is TWR) {
				return ((TWR)component).V(setting);
			} else if (component is TWh) {
				return ((TWh)component).l(setting);
			} else if (component is TWe) {
				return ((TWe)component).i(setting);
			} else if (component is TWa) {
				return ((TWa)component).G(setting);
			} else if (component is TWF) {
				return ((TWF)component).i(setting);
			} else if (component is TWM) {
				return ((TWM)component).N(setting);
			} else if (component is TWP) {
				return ((TWP)component).G(setting);
			} else if (component is Tjo) {
				return ((Tjo)component).K(setting);
			} else if (component is Tjj) {
				return ((Tjj)component).G(setting);
			} else if (component is TjG) {
				return ((TjG)component).N(setting);
			} else if (component is TjV) {
				return ((TjV)component).M(setting);
			} else if (component is TjR) {
				return ((TjR)component).C(setting);
			} else if (component is Tjh) {
				return ((Tjh)component).A(setting);
			} else if (component is Tjx) {
				return ((Tjx)component).l(setting);
			} else if (component is Tje) {
				return ((Tje)component).s(setting);
			} else if (component is Tja) {
				return ((Tja)component).V(setting);
			} else if (component is TjF) {
				return ((TjF)component).x(setting);
			} else if (component is laR) {
				return ((laR)component).My(setting);
			} else if (component is TjM) {
				return ((TjM)component).K(setting);
			} else if (component is TjP) {
				return ((TjP)component).b(setting);
			} else if (component is Tlo) {
				return ((Tlo)component).V(setting);
			} else if (component is Tlj) {
				return ((Tlj)component).M(setting);
			} else if (component is TlG) {
				return ((TlG)component).b(setting);
			} else if (component is TlB) {
				return ((TlB)component).M(setting);
			} else if (component is WZ) {
				return ((WZ)component).c(setting);
			} else if (component is TlV) {
				return ((TlV)component).O(setting);
			} else if (component is TlR) {
				return ((TlR)component).F(setting);
			} else if (component is Tlh) {
				return ((Tlh)component).p(setting);
			} else if (component is Tlx) {
				return ((Tlx)component).p(setting);
			} else if (component is Tle) {
				return ((Tle)component).r(setting);
			} else if (component is Tla) {
				return ((Tla)component).i(setting);
			} else if (component is jy) {
				return ((jy)component).p(setting);
			} else if (component is TlF) {
				return ((TlF)component).i(setting);
			} else if (component is TlM) {
				return ((TlM)component).G(setting);
			} else if (component is TlP) {
				return ((TlP)component).y(setting);
			} else if (component is TGo) {
				return ((TGo)component).F(setting);
			} else if (component is je) {
				return ((je)component).G(setting);
			} else if (component is TGj) {
				return ((TGj)component).p(setting);
			} else if (component is TGG) {
				return ((TGG)component).p(setting);
			} else if (component is TGB) {
				return ((TGB)component).i(setting);
			} else if (component is TGV) {
				return ((TGV)component).i(setting);
			} else if (component is TGR) {
				return ((TGR)component).l(setting);
			} else if (component is TGh) {
				return ((TGh)component).M(setting);
			} else if (component is TGx) {
				return ((TGx)component).M(setting);
			} else if (component is TGe) {
				return ((TGe)component).l(setting);
			} else if (component is TGa) {
				return ((TGa)component).F(setting);
			} else if (component is TGF) {
				return ((TGF)component).w(setting);
			} else if (component is TGM) {
				return ((TGM)component).T(setting);
			} else if (component is TGP) {
				return ((TGP)component).l(setting);
			} else if (component is Tuo) {
				return ((Tuo)component).h(setting);
			} else if (component is Tuj) {
				return ((Tuj)component).O(setting);
			} else if (component is Tul) {
				return ((Tul)component).WG(setting);
			} else if (component is Tuu) {
				return ((Tuu)component).b(setting);
			} else if (component is TuT) {
				return ((TuT)component).A(setting);
			} else if (component is ja) {
				return ((ja)component).Z(setting);
			} else if (component is Tui) {
				return ((Tui)component).K(setting);
			} else if (component is Tuc) {
				return ((Tuc)component).T(setting);
			} else if (component is Tuy) {
				return ((Tuy)component).M(setting);
			} else {
				// A null component fails every `is` test and lands here. Concatenating null gives
				// an empty string, so the message reads "Object  is not a configurable component".
				// The exception is the base System.Exception type, so callers must catch Exception
				// itself to handle it, as C does.
				throw new Exception("Object " + component + " is not a configurable component");
			}
		}

		/// <summary>
		/// Load the SSL server certificate of an SSL-enabled component from the specified source.
		/// </summary>
		public static void M(Object component, String certificate) {
			// Same dispatch pattern as F but with no result, and over a narrower set of types. For
			// example, BPx and BZj have branches in F but none here, so they reach the throw at
			// the end. M and T accept exactly the same types in the same order.
			if (component is jW) {
				((jW)component).gD(certificate);
			} else if (component is jT) {
				((jT)component).i(certificate);
			} else if (component is TWx) {
				((TWx)component).l(certificate);
			} else if (component is Toh) {
				((Toh)component).s(certificate);
			} else if (component is BZB) {
				((BZB)component).G(certificate);
			} else if (component is BZV) {
				((BZV)component).D(certificate);
			} else if (component is ToF) {
				((ToF)component).e(certificate);
			} else if (component is TjB) {
				((TjB)component).b(certificate);
			} else if (component is BPe) {
				((BPe)component).i(certificate);
			} else if (component is BPa) {
				((BPa)component).M(certificate);
			} else if (component is BPF) {
				((BPF)component).s(certificate);
			} else if (component is BPM) {
				((BPM)component).K(certificate);
			} else if (component is BPP) {
				((BPP)component).F(certificate);
			} else if (component is BZo) {
				((BZo)component).T(certificate);
			} else if (component is BZG) {
				((BZG)component).b(certificate);
			} else if (component is BZR) {
				((BZR)component).K(certificate);
			} else if (component is BZx) {
				((BZx)component).s(certificate);
			} else if (component is BZM) {
				((BZM)component).w(certificate);
			} else if (component is Toa) {
				((Toa)component).M(certificate);
			} else if (component is ToM) {
				((ToM)component).UdB(certificate);
			} else if (component is TWa) {
				((TWa)component).w(certificate);
			} else if (component is TWM) {
				((TWM)component).M(certificate);
			} else if (component is Tjj) {
				((Tjj)component).w(certificate);
			} else if (component is Tje) {
				((Tje)component).x(certificate);
			} else if (component is TjF) {
				((TjF)component).A(certificate);
			} else if (component is laR) {
				((laR)component).Mn(certificate);
			} else if (component is TjM) {
				((TjM)component).y(certificate);
			} else if (component is WZ) {
				((WZ)component).T(certificate);
			} else if (component is TlV) {
				((TlV)component).M(certificate);
			} else if (component is Tlh) {
				((Tlh)component).T(certificate);
			} else if (component is Tle) {
				((Tle)component).Q(certificate);
			} else if (component is jy) {
				((jy)component).T(certificate);
			} else if (component is je) {
				((je)component).l(certificate);
			} else if (component is TGj) {
				((TGj)component).T(certificate);
			} else if (component is TGF) {
				((TGF)component).M(certificate);
			} else if (component is ja) {
				((ja)component).g(certificate);
			} else {
				// The message differs from F's, so a logged failure shows whether the setting
				// dispatch or a certificate dispatch rejected the type. Null gives the same
				// empty-name message as in F.
				throw new Exception("Object " + component + " is not an SSL-enabled component");
			}
		}

		/// <summary>
		/// Set the SSL server certificate of an SSL-enabled component from a certificate store.
		/// </summary>
		public static void T(Object component, int storeType, String store, String password, String subject) {
			// The four arguments are forwarded untouched; what storeType, store, password and
			// subject mean is up to the matched type's method. The chain of types and its order
			// match M exactly, so a type unsupported by M also throws here.
			if (component is jW) {
				((jW)component).P(storeType, store, password, subject);
			} else if (component is jT) {
				((jT)component).i(storeType, store, password, subject);
			} else if (component is TWx) {
				((TWx)component).K(storeType, store, password, subject);
			} else if (component is Toh) {
				((Toh)component).b(storeType, store, password, subject);
			} else if (component is BZB) {
				((BZB)component).y(storeType, store, password, subject);
			} else if (component is BZV) {
				((BZV)component).h(storeType, store, password, subject);
			} else if (component is ToF) {
				((ToF)component).N(storeType, store, password, subject);
			} else if (component is TjB) {
				((TjB)component).M(storeType, store, password, subject);
			} else if (component is BPe) {
				((BPe)component).l(storeType, store, password, subject);
			} else if (component is BPa) {
				((BPa)component).b(storeType, store, password, subject);
			} else if (component is BPF) {
				((BPF)component).p(storeType, store, password, subject);
			} else if (component is BPM) {
				((BPM)component).D(storeType, store, password, subject);
			} else if (component is BPP) {
				((BPP)component).l(storeType, store, password, subject);
			} else if (component is BZo) {
				((BZo)component).l(storeType, store, password, subject);
			} else if (component is BZG) {
				((BZG)component).l(storeType, store, password, subject);
			} else if (component is BZR) {
				((BZR)component).s(storeType, store, password, subject);
			} else if (component is BZx) {
				((BZx)component).w(storeType, store, password, subject);
			} else if (component is BZM) {
				((BZM)component).F(storeType, store, password, subject);
			} else if (component is Toa) {
				((Toa)component).i(storeType, store, password, subject);
			} else if (component is ToM) {
				((ToM)component).K(storeType, store, password, subject);
			} else if (component is TWa) {
				((TWa)component).T(storeType, store, password, subject);
			} else if (component is TWM) {
				((TWM)component).mL(storeType, store, password, subject);
			} else if (component is Tjj) {
				((Tjj)component).T(storeType, store, password, subject);
			} else if (component is Tje) {
				((Tje)component).w(storeType, store, password, subject);
			} else if (component is TjF) {
				((TjF)component).T(storeType, store, password, subject);
			} else if (component is laR) {
				((laR)component).F(storeType, store, password, subject);
			} else if (component is TjM) {
				((TjM)component).u(storeType, store, password, subject);
			} else if (component is WZ) {
				((WZ)component).i(storeType, store, password, subject);
			} else if (component is TlV) {
				((TlV)component).D(storeType, store, password, subject);
			} else if (component is Tlh) {
				((Tlh)component).D(storeType, store, password, subject);
			} else if (component is Tle) {
				((Tle)component).l(storeType, store, password, subject);
			} else if (component is jy) {
				((jy)component).h(storeType, store, password, subject);
			} else if (component is je) {
				((je)component).P(storeType, store, password, subject);
			} else if (component is TGj) {
				((TGj)component).G(storeType, store, password, subject);
			} else if (component is TGF) {
				((TGF)component).w(storeType, store, password, subject);
			} else if (component is ja) {
				((ja)component).s(storeType, store, password, subject);
			} else {
				// C depends on this throw, together with the one in M, to fall through to its
				// logging paths for types that only F supports.
				throw new Exception("Object " + component + " is not an SSL-enabled component");
			}
		}

		/// <summary>
		/// Apply the trusted server certificate to a component, logging any failure.
		/// </summary>
		public static void C(Object component, String serverCert, TV logger) {
			// When Ro.bo returns true for serverCert, C returns at once: no certificate is loaded,
			// no setting is applied and nothing is logged.
			if (Ro.bo(serverCert)) {
				return;
			}
			
			// When Ro.uN returns true for "*" and serverCert, both certificate-loading attempts
			// are skipped, and only the SSLServerCACerts setting further down is applied.
			bool acceptAny = Ro.uN("*", serverCert);
			// Records whether M succeeded, so the T call below runs only as a fallback when the
			// file-based load was skipped or failed.
			bool loaded = false;

			if (!acceptAny) {
				// When Ro.gb returns false, the M attempt is skipped entirely and control goes
				// straight to the T call.
				if (Ro.gb(serverCert)) {
					try {
						// If M throws for any reason, including an unsupported component type, the
						// next line is skipped and loaded stays false, which triggers the
						// fallback.
						M(component, serverCert);
						loaded = true;
					} catch (Exception ex) {
						// The exception is not rethrown; it is logged at level 4 under Vc.q, with
						// the "File" tag marking which step failed and Ro.qj(ex) filling the {0}
						// placeholder. With a null logger the failure vanishes silently.
						if (logger != null) logger.t(4, Vc.q, "SSLServerCert File: {0}", Ro.qj(ex));
					}
				}

				if (!loaded) {
					try {
						// Passes store type 9, the value Ro.l derives from serverCert as the
						// store, and "*" as the subject. loaded is not updated afterwards because
						// nothing later reads it.
						T(component, 9, Ro.l(serverCert, false), "", "*");
					} catch (Exception ex) {
						// Same swallow-and-log handling as the file attempt, tagged "Encoded" so
						// the two fallback steps can be told apart in the log.
						if (logger != null) logger.t(4, Vc.q, "SSLServerCert Encoded: {0}", Ro.qj(ex));
					}
				}
			}

			// Runs whatever happened above, including when acceptAny was true. Trace for a BPx
			// component: M throws and is logged, then T throws and is logged, then this F call
			// succeeds, because BPx has a branch in F.
			try {
				// Builds a name=value setting string, "SSLServerCACerts=" followed by
				// Ro.l(serverCert, false), the same derived value passed to T. The string F
				// returns is discarded.
				F(component, "SSLServerCACerts=" + Ro.l(serverCert, false));
			} catch (Exception ex) {
				// A failure here is also only logged, so C itself never throws from any of its
				// three dispatch calls. With a null logger all three failures go unreported.
				if (logger != null) logger.t(4, Vc.q, "SSLServerCACert: {0}", Ro.qj(ex));
			}
		}

		/// <summary>
		/// Return the default instance to use for a component.
		/// </summary>
		public static Gl x(ec source) {
			// The source argument is never read, so every call returns the same GG.V whatever is
			// passed, null included.
			return GG.V;
		}
	}
}
