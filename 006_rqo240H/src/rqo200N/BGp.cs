/*
 * Runs a named operation as a keyword. The constructor turns the statement's attributes into
 * deferred values and checks how they are combined. pA drives one run through the static D: W
 * resets per-run state, loads the operation, fills the HTTP and proxy settings, and pushes the
 * input, output and meta scopes. Then either j or the operation's ES runs, and Ap receives
 * results, applies paging, and either buffers them in bzt or passes them to l. The flags W sets
 * tell D's outer finally which context pushes to undo. pw writes the keyword as code for three
 * writer types.
 */
using System;
using System.IO;
using rqo200N;

namespace rqo200N {
	sealed class BGp : Bkj, BGc, SWH {
		/// <summary>
		/// Catch sections (BGV) collected by pv; processExceptionExtended tries them in order until
		/// one reports the exception handled.
		/// </summary>
		protected internal Bfj g;

		/// <summary>
		/// From the "return"/"diff" attribute; when set, D runs j instead of calling the loaded
		/// operation.
		/// </summary>
		protected internal BnG byu;
		protected internal BnG L;
		protected internal BnG byv;

		/// <summary>
		/// Set by Ap for every result, including results that paging drops, and reset in W; D uses
		/// it to run either the last section (e) or the else section (t).
		/// </summary>
		protected internal bool U;

		protected internal BGq y;
		/// <summary>
		/// Supplies keywordName through D(k); hA returns that name as the error code for most Bky
		/// errors here.
		/// </summary>
		static internal Boq byr = new Boq("call", "rsb:call", "api:call", "arc:call", new string[0]);

		private string keywordName=null;

		protected internal string S=null;
		protected internal string I=null;

		/// <summary>
		/// Input reference from "in", "input" or "item"; W splits its value and copies each
		/// referenced scope into y.
		/// </summary>
		protected internal BnG byz;

		protected internal BGq A;

		/// <summary>
		/// Starts as the literal "_meta" in the constructor, so the meta scope is set up even
		/// without a "meta" attribute.
		/// </summary>
		protected internal BnG bzc;

		/// <summary>
		/// From "httpMethod"; the constructor rejects it unless an input item is also given.
		/// </summary>
		protected internal BnG F;

		protected internal Btq c;

		protected internal BGq bzd;
		protected internal BGq bze;

		/// <summary>
		/// Output scope built in W from bzj; j loads rows into it and the final Ap in D passes it
		/// on.
		/// </summary>
		protected internal BGq R;

		protected internal BnG bzf;

		public BnG a;
		protected internal BnG bzi;
		protected internal BnG bzn;
		/// <summary>
		/// bzo, bzp, bzq and bzr record which context pushes W made, so D's outer finally pops
		/// exactly those.
		/// </summary>
		protected internal bool bzo;
		protected internal bool bzp;
		protected internal bool bzq;
		protected internal bool bzr;

		protected internal BnG v=null;
		protected internal Bny bys=null;
		protected internal BnG bzv;
		protected internal BnG bzw;

		/// <summary>
		/// When true, K copies h.H() into h.jF after the children run.
		/// </summary>
		private bool passOutput=false;

		private string ignorePrefix;

		public string byt=null;

		/// <summary>
		/// Set in D's finally just before the last Ap call, so that call goes to l instead of being
		/// buffered by u.
		/// </summary>
		protected internal bool H=false;

		protected internal Bkj r=null;

		/// <summary>
		/// Keeps the first section to one run per execution; W clears it and l sets it after the
		/// first result.
		/// </summary>
		protected internal bool w=false;

		/// <summary>
		/// Name from the "cache"/"save" attribute; W sets it to "feed" when byt is set and no name
		/// was given.
		/// </summary>
		protected internal string Q=null;

		protected internal Bnt byw=null;
		protected internal Brt byx=null;

		protected internal BnG d=null;
		protected internal bool byy=false;

		/// <summary>
		/// Result counter, reset in W; after the increment in Ap the first result is 1.
		/// </summary>
		protected internal int bza=0;

		protected internal BoE h=null;

		protected internal int T = 1;

		/// <summary>
		/// Holds _op, _index and the byt entry; W copies it into R.
		/// </summary>
		protected internal BGq n = new BGq("rsb:call magicattrs", false, false);

		public string bzb = "_meta";
		public Bkq bzg=null;
		protected internal string bzh=null;

		public string bzj = "_out";

		/// <summary>
		/// bzk is the page number, bzl the page size (-1 until paging sets it), and bzm turns
		/// paging on.
		/// </summary>
		protected internal int bzk = 1;
		protected internal int bzl = -1;
		protected internal bool bzm = false;
		protected internal BkM bzs= null;

		/// <summary>
		/// Buffer for saving: index 0 holds the meta scope, and each later entry holds one result
		/// copy; s stores it under bzu.
		/// </summary>
		protected internal Bfj bzt = null;
		protected internal string bzu = null;

		/// <summary>
		/// W may overwrite h.cee.g with the authtoken value; D's outer finally puts this saved
		/// value back.
		/// </summary>
		string savedAuthToken=null;

		Bry httpSettings=new Bry();

		BnG separator=null;

		string baseLocation=null;
		string sourceLocation=null;
		BnG proxyHost=null;
		BnG proxyPort=null;
		BnG proxyUser=null;
		BnG proxyPassword=null;
		BnG proxyAuthType=null;
		BnG proxySslType=null;
		BnG sslEnabledProtocols=null;

		/// <summary>
		/// When non-null, o, e, t, K and processExceptionExtended call these instead of the
		/// interpreted sections.
		/// </summary>
		BGj firstHandler=null;
		BGj lastHandler=null;
		BGj elseHandler=null;
		BGj childrenHandler=null;
		BGl exceptionHandler=null;

		public BGp(Btq k) {
			U = false;
			this.c = k;

			// T is copied so that pA can hand it to h.jS on every run.
			keywordName=byr.D(k);
			T = this.c.T;

			baseLocation = this.c.cvx.cwu;
			sourceLocation = this.c.cvx.cwt;

			int cycle1 = 0;
			g = new Bfj();

			// Default meta prefix; a "meta" attribute later in the loop replaces it.
			bzc = new BnG("_meta", this.c);

			Bft iterator = k.r.R();
			while (iterator.kX()) {
				Bti child = (Bti)iterator.kE();

				string localName = child.G();
				string value = child.e();

				// Attributes whose value passes Brc.D are skipped completely, so they neither set
				// a field nor raise the unknown-keyword error.
				if(Brc.D(value)) continue;

				// Matches any name that starts with "op" after Brc.u, so "op" and "operation" both
				// set a.
				if (Brc.u(localName).StartsWith("op")) {
					a = new BnG(value, this.c);
				} else if (Bar.F(localName, "in") || Bar.F(localName, "input")) {
					byz = new BnG(value, this.c);
				} else if (Bar.F(localName, "out") || Bar.F(localName, "output")) {
					bzf = new BnG(value, this.c);
				} else if (Bar.F(localName, "meta")) {
					bzc = new BnG(value, this.c);
				} else if (Bar.F(localName, "return") || Bar.F(localName, "diff")) {
					byu = new BnG(value, this.c);
				} else if (Bar.F(localName, "format")) {
					d = new BnG(value, this.c);
				} else if (Bar.F(localName, "cache") || Bar.F(localName, "save")) {
					// The value must parse through Brc.Db, and a rule with T or g set is rejected;
					// only its X part is kept as Q.
					BrD ruleP3 = Brc.Db(value);

					if (ruleP3 == null || ruleP3.T || ruleP3.g) {
						throw new Bky(hA(), "Invalid attribute name in feed parameter of " + hA() + " Name used :" + value, this.c);
					} else {
						Q = ruleP3.X;
					}

				} else if (Bar.F(localName, "page")) {
					L = new BnG(value, this.c);
				} else if (Bar.F(localName, "ignoreprefix")) {
					ignorePrefix = value;
				} else if (Bar.F(localName, "user")) {
					bzv = new BnG(value, this.c);
				} else if (Bar.F(localName, "authtoken")) {
					bzw = new BnG(value, this.c);
				} else if (Bar.F(localName, "httpMethod")) {
					F = new BnG(value, this.c);
				} else if (Bar.F(localName, "password")) {
					bzn = new BnG(value, this.c);
				} else if (localName.StartsWith("sep")) {
					separator = new BnG(value, this.c);
				} else if (Bar.F(localName, "http_headers")) {
					bzi = new BnG(value, this.c);
				} else if (Bar.F(localName, "authtype")) {
					v = new BnG(value, this.c);
					// The scheme is checked here only for literal values; when v.B() holds, W
					// checks the evaluated value at run time.
					if(!v.B() && !Bar.F(value, "basic") && !Bar.F(value, "digest")) {
						throw new Bky("http:auth", "Only 'basic' and 'digest' authentication schemes are supported in this version.", this.c);
					}
				} else if (Bar.F(localName, "pagesize")) {
					byv = new BnG(value, this.c);
				} else if (Bar.F(localName, "item")) {
					// An "in" or "out" that came earlier conflicts with "item", which sets both to
					// the same value.
					if (byz != null || bzf != null) {
						throw new Bky(hA(), "Either parameters in & out or parameter item can be specified, not both.", this.c);
					}
					byz = new BnG(value, this.c);
					bzf = new BnG(value, this.c);
				} else if (Bar.F(localName, "proxyHost")) {
					proxyHost = new BnG(value, this.c);
				} else if (Bar.F(localName, "proxyPort")) {
					proxyPort = new BnG(value, this.c);
				} else if (Bar.F(localName, "proxyuser")) {
					proxyUser = new BnG(value, this.c);
				} else if (Bar.F(localName, "proxyPassword")) {
					proxyPassword = new BnG(value, this.c);
				} else if (Bar.F(localName, "proxyAuthType")) {
					proxyAuthType = new BnG(value, this.c);
					if(!proxyAuthType.B() && !Bar.F(value, "basic") && !Bar.F(value, "digest")) {
						throw new Bky("proxy:auth", "Only 'basic' and 'digest' authentication schemes are supported in this version.", this.c);
					}
				} else if (Bar.F(localName, "proxySSLType")) {
					proxySslType = new BnG(value, this.c);
					value = Brc.u(value);
					// Only prefixes are compared, so "automatic" and "auto" both pass; W maps
					// these same prefixes to the numbers 0 to 3.
					if(!proxySslType.B() && !value.StartsWith("auto") && !value.StartsWith("always") && !value.StartsWith("never") && !value.StartsWith("tunnel")) {
						throw new Bky("proxy:ssl", "Only 'automatic', 'always', 'never' and 'tunnel' proxy types are supported in this version.", this.c);
					}
				} else if (Bar.F(localName, "sslEnabledProtocols")) {
					sslEnabledProtocols = new BnG(value, this.c);
				} else {
					throw new Bky(hA(), "Unknown keyword parameter " + localName + ".", this.c);
				}
				++cycle1;
			}

			// bzg is still null during construction, so this check requires op.
			if (bzg == null && a == null) {
				throw new Bky(hA(), "The parameter op must be specified.", this.c);
			}

			if (F != null && byz == null) {
				throw new Bky("http:method", "Input item (parameter in) must be specified when HttpMethod parameter is used. ", this.c);
			}

			// The user, password and authtype parameters must be given all together or not at all;
			// a partial set throws.
			if ((bzv == null && bzn == null && v == null) || (bzv != null && bzn != null && v != null)) {
			} else {
				throw new Bky("http:auth", "All the parameters 'user', 'password' and 'auth' are required for http authentication.", this.c);
			}

			if((proxyUser == null && proxyPassword == null && proxyAuthType == null) || (proxyUser != null && proxyPassword != null && proxyAuthType != null)) {
			} else {
				throw new Bky("proxy:auth", "All the parameters 'proxyuser', 'password' and 'proxyauth' are required for proxy authentication.", this.c);
			}
		}

		protected internal void u(BoG h) {
			// Matches the condition in D that decides whether s runs, and bzt exists only under
			// it, because W creates bzt when Q or paging is set.
			if ((Q != null || (bzm && !this.byy)) && !H) {
				BGq cache;
				// On the first buffered result, the meta scope is inserted at index 0 ahead of the
				// results.
				if (0 == bzt.H()) {
					cache = new BGq(hA() + " saved feed - meta");
					cache.Xg(h.G(), false);
					bzt.K(0, cache);
				}

				try {
					cache = new BGq(hA() + " saved_feed");
					cache.Xg(h.H(), false);
					bzt.Add(cache);
				} catch (System.Exception) {
				}
			}
		}

		public void Y(bool v ) {
			passOutput = v;
		}

		protected internal void i(BoG h) {
			if (byx != null && bzs != null) {
				// Before the operation runs, the template formatter writes a header from the meta
				// scope, with "operation" set temporarily to the op name and cleared in finally.
				BGq scope = h.G();
				scope.Xv("operation", n.Xq("_op", true));
				try {
					String output = byx.Eb(new Boj(h.G()), null);

					if (!Brc.D(output)) {
						bzs.pO(Bto.V(output));
					}
				} catch (IOException e) {
					throw new DG(hA(), "Could not write the formatted output as RSBTemplate response. The write failed becasue of the following error. "
					 + Btf.V(e));
				} finally {
					scope.Xv("operation", (Bfj)null);
				}
			}
		}

		protected internal void x() {
			if (byx != null && bzs != null) {
				try {
					// Footer output from the formatter; D's finally calls this even when the
					// operation failed.
					string formattedFeedOutput = byx.JM();

					if (!Brc.D(formattedFeedOutput)) {
						bzs.pO(Bto.V(formattedFeedOutput));
					}
				} catch (IOException) {
					throw new DG(hA(), "Unable to write feed formatter output to template stream.");
				}
			}
		}

		public void pA(BoG h) {
			// Registers this keyword with the context for the run; h.Y reports a DG before it is
			// rethrown, and h.o always deregisters.
			h.jS(T);
			h.K(this);
			try {
				D(this, h);
			} catch(DG r) {
				h.Y(this, r);
				throw;
			}
			finally { h.o(this); }
		}

		public static void D(BGp Me, BoG h) {

			bool caught = false;
			try {

				// Fixed order: W prepares state, i writes the header, the operation or j produces
				// results, then x, e or t, s, and the byt pass run in the finally blocks.
				Me.W(h);

				Me.i(h);

				try {
					if (Me.byu != null) {
						Me.j(h);
					} else {
						if (Me.bzm) {
							Me.D(h);
						}

						// The loaded operation runs with ES unless byy is set.
						if (!Me.byy) {
							Me.bzg.ES(h, false);
						}
					}
				} catch (Bkt) {
				} catch (DG caughtEx) {
					DG[] ranOutExArray = new DG[1];

					// processExceptionExtended returns true when a catch section handled the
					// error; otherwise the original or the handler's own DG is rethrown, and
					// caught skips the e, t and s steps.
					caught = !Me.processExceptionExtended(caughtEx, h, ranOutExArray);
					if (caught) {
						// If out of steam.. throw the same exception
						if (ranOutExArray[0] == null) {
							throw;
						} else {
							throw ranOutExArray[0];
						}
					}
				} catch(Exception exr) {
					// Other exceptions become a Bky whose text starts with, for example,
					// "Operation getX failed with the error: ".
					string opname = Me.n.Xq("_op", true);
					if (opname == null) opname = ""; else opname += " ";
					throw new Bky(Me.hA(), "Operation " + opname + "failed with the error: " + Btf.V(exr), Me.c );
				} finally {
					Me.x();
					try {
						if (!caught) {
							// When any result arrived the last section runs; when none arrived the
							// else section runs instead.
							if (Me.U) {
								Me.e(h);
							}

							if (!Me.U) {
								Me.t(h);
							}
						}
					} catch (DG caughtEx) {
						DG[] ranOutExArray = new DG[1];

						caught = !Me.processExceptionExtended(caughtEx, h, ranOutExArray);
						if (caught) {
							// If out of steam.. throw the same exception
							if (ranOutExArray[0] == null) {
								throw;
							} else {
								throw ranOutExArray[0];
							}
						}
					} finally {
						if (!caught && !(Me.Q == null && (!Me.bzm || Me.byy))) {
							Me.s(h);
						}

						// Records bzu in n under the byt name, then sends R through Ap with H set
						// so it reaches l directly.
						if (Me.byt != null) {
							Me.n.XO(Me.byt, Me.bzu);
							Me.H = true;

							Me.Ap(h, Me.R);
						}
					}
				}
			} finally {
				// Each pop runs only if W made the matching push: jp/l, jj/m, jW/o, jl/i.
				if (Me.bzo) {
					h.l();
				}

				if (Me.bzp) {
					h.m();
				}

				if (Me.bzr) {
					h.o();
				}

				if (Me.I != null) {
					h.K().Remove(Me.I);
				}

				if (Me.S != null) {
					h.K().Remove(Me.S);
				}

				if (Me.bzq) {
					h.i();
				}

				h.cee.g = Me.savedAuthToken;
				// httpSettings.u is the op name set in W, so once W has got that far the settings
				// are handed back to h.e.
				if (Me.httpSettings.u != null) {
					h.e(Me.httpSettings);
				}

				// Restores the scopes that W saved in bze and bzd under the out and meta prefixes.
				if (Me.bzf != null && Me.bze != null) {
					string retPrefix = Brc.Dw(Me.bzf.V(h));
					h.K().Y(retPrefix, Me.bze);
				}

				if (Me.bzc != null && Me.bzd != null) {
					string retPrefix = Brc.Dw(Me.bzc.V(h));
					h.K().Y(retPrefix, Me.bzd);
				}

			}
		}

		protected internal void o(BoG h) {
			if(firstHandler != null) {
				firstHandler.Invoke(h);
				return;
			}

			if (byw != null) {
				byw.pA(h);
			}
		}

		protected internal void e(BoG h) {
			if(lastHandler != null) {
				lastHandler.Invoke(h);
				return;
			}

			if (this.h != null) {
				this.h.pA(h);
			}
		}

		protected internal void t(BoG h) {
			if(elseHandler != null) {
				elseHandler.Invoke(h);
				return;
			}

			if (r != null) {
				r.pA(h);
			}
		}

		protected internal void K(BoG h) {
			if(childrenHandler != null) {
				childrenHandler.Invoke(h);
				return;
			}

			// Runs the object of each child statement in order, so that statement's own behaviour
			// handles the current result.
			if (this.c != null) {
				Bfj statementCont = this.c.G();

				for(int cycle4 = 0; cycle4 < statementCont.H(); ++cycle4) {
					Btq stmt = (Btq)statementCont.Q(cycle4);
					Bkj baseObj = (Bkj)(stmt.cvw);

					if (baseObj != null) {
						baseObj.pA(h);
					}
				}
			}

			if (passOutput) {
				h.jF(h.H());
			}
		}
		public void Ap(BoG h, BGq result) {
			bza ++;
			this.U = true;
			// Paging keeps results whose count lies in ((bzk-1)*bzl, bzk*bzl]; with bzk=2 and
			// bzl=10 only results 11 to 20 pass, although U is already set for every result.
			if (bzm && (bza <= (bzk - 1) * bzl || bza > bzk * bzl)) {
				return;
			}

			if (result == null) {
				return ;
			}

			// While byt is set and the final pass has not started, results are only buffered by u;
			// otherwise l processes them.
			if (byt != null && !H) {
				u(h);
			} else {
				l(h, result);
			}
		}
		protected internal void l(BoG cvm, BGq result) {
			if (Brk.N(10)) {
				n.XO("_index", bza.ToString());
			}
			try {
				// Pushes the result with jj and jW; the finally block undoes these with m and o.
				cvm.jj(result);
				cvm.jW(result);

				// The first section runs only before the first result that reaches l in a run.
				if (!w) {
					o(cvm);
				}

				w = true;
				K(cvm);

				if (byx != null && bzs != null) {
					B(result);
				}
				// Buffers the result after the children have run when saving or paging is active.
				u(cvm);
			} catch (BGo) {
			} catch (DG caughtEx) {
				DG[] ranOutExArray = new DG[1];

				if (!processExceptionExtended(caughtEx, cvm, ranOutExArray)) {
					// Out of steam case.. we are not handling it either, so throw the original exception
					if (ranOutExArray[0] == null) {
						throw;
					} else {
						throw ranOutExArray[0];
					}
				}
			} finally {
				try {
					if (bys != null) {
						bys.pA(cvm);
					}
				} finally {
					// pr("*") is applied to the result unless cvm.cee.bwy is set and Brk.N(40) is
					// false.
					if(!(cvm.cee != null && cvm.cee.bwy && !Brk.N(40))) {
						result.pr("*");
					}
					cvm.m();
					cvm.o();
				}
			}
		}

		protected internal void B(BGq result) {
			if(byx != null && bzs != null) {
				try {
					// Formats a copy of the result made by BGq.G and writes it to the template
					// stream.
					string formattedOutput = byx.ny(new Boj(BGq.G(result, false)));

					if (!Brc.D(formattedOutput)) {
						bzs.pO(Bto.V(formattedOutput));
					}
				} catch (IOException e) {
					throw new DG(hA(), "Could not write the formatted output as RSBTemplate response. The write failed becasue of the following error. "
					 + Btf.V(e));
				}
			}
		}

		private bool processExceptionExtended(DG r, BoG h, DG[] childEx) {
			if(exceptionHandler != null) {
				try {
					// A DG thrown by a handler goes into childEx[0] and the method returns false,
					// so the caller throws that DG instead of the original.
					return exceptionHandler.Invoke(r, h);
				} catch(DG re) {
					childEx[0] = re;
					return false;
				}
			} else {
				bool processed = false;
				try {
					for (int cycle8 = 0; cycle8 < g.H(); cycle8++) {
						BGV aCatch = (BGV)(g.s(cycle8));
						aCatch.P(r);
						aCatch.pA(h);
						// Each catch section receives the exception through P and runs; the loop
						// stops at the first one whose l() returns true.
						if (processed = aCatch.l()) break;
					}
				} catch (DG re) {
					childEx[0] = re;
					return false;
				}
				return processed;
			}
		}

		protected internal void W(BoG h) {

			// Per-run state is reset here because the same instance runs every time its statement
			// executes.
			w = false;
			U = false;
			bza = 0;
			bzr = false;
			bzp = false;
			bzq = false;
			bzo = false;
			bzm = false;
			bzk = 1;
			bzl = -1;
			savedAuthToken = h.cee.g;

			string opname = a.V(h);
			try {
				n.Xv("_op", opname);
				// Loads the operation by name relative to baseLocation, and any failure becomes a
				// Bky that names the op.
				bzg = Brc.l(h, baseLocation, opname);
			} catch (DG r) {
				throw new Bky(hA(), "Unable to load the operation " + opname + "." + r.R(), this.c);
			}

			if (byt != null && Q == null) {
				Q = "feed";
			}

			httpSettings.u = a.V(h);

			if(bzv != null)
				httpSettings.m = bzv.V(h);
			if(bzn != null)
				httpSettings.D = bzn.V(h);
			// The authtoken also replaces h.cee.g for the rest of the run; D's outer finally
			// restores it.
			if(bzw != null)
				httpSettings.s = h.cee.g = bzw.V(h);
			if(F != null)
				httpSettings.g = F.V(h);
			// Checked again here because an evaluated authtype skips the check in the constructor.
			if(v != null) {
				string vstr = v.V(h);
				if(Bar.F(vstr, "basic")) 
					httpSettings.W = 0;
				else if(Bar.F(vstr, "digest")) 
					httpSettings.W = 1;
				else
					throw new Bky("http:auth", "Only 'basic' and 'digest' authentication schemes are supported in this version.", this.c);
			}
			if(bzi != null)
				httpSettings.h = bzi.V(h);
			if(proxyHost != null)
				httpSettings.f = proxyHost.V(h);
			if(proxyPort != null)
				httpSettings.B = Brc.Dh(proxyPort.V(h));
			if(proxyUser != null)
				httpSettings.x = proxyUser.V(h);
			if(proxyPassword != null)
				httpSettings.Q = proxyPassword.V(h);
			if(proxyAuthType != null) {
				string vstr = proxyAuthType.V(h);
				if(Bar.F(vstr, "basic")) 
					httpSettings.c = 0;
				else if(Bar.F(vstr, "digest")) 
					httpSettings.c = 1;
				else
					throw new Bky("proxy:auth", "Only 'basic' and 'digest' authentication schemes are supported in this version.", this.c);
			}
			if(proxySslType != null) {
				string vstr = proxySslType.V(h);
				vstr = Brc.u(vstr);
				if(vstr.StartsWith("auto")) 
					httpSettings.p = 0;
				else if(vstr.StartsWith("always")) 
					httpSettings.p = 1;
				else if(vstr.StartsWith("never")) 
					httpSettings.p = 2;
				else if(vstr.StartsWith("tunnel")) 
					httpSettings.p = 3;
				else
					throw new Bky("proxy:ssl", "Only 'automatic', 'always', 'never' and 'tunnel' proxy types are supported in this version.", this.c);
			}
			if(h.cee != null) {
				httpSettings.bxi = h.cee.F;
			}
			// The SSL protocols default to the context's h.cee.F, and the sslEnabledProtocols
			// attribute overrides them.
			if(sslEnabledProtocols != null) {
				httpSettings.bxi = Brc.Dv(sslEnabledProtocols.V(h));
			}
			h.j(httpSettings);

			// A numeric page turns paging on with size 10 or pagesize; page 0 without pagesize
			// leaves bzl at -1, so Ap drops every result.
			if (L != null) {
				string pre = L.V(h);
				if (Brc.DQ(pre)) {
					bzk = Brc.Dh(pre);
					if (bzk > 0) {
						bzl = 10;
						if (byv != null) {
							string sz = byv.V(h);
							int size = Brc.Dh(sz);
							if (size > 0) {
								bzl = size;
							}
						}
					}
					bzm = true;
				}
			}
			// pagesize alone turns paging on with page 1; page="3" with pagesize="0" gives bzk 3
			// and bzl 10, so results 21 to 30 pass.
			if (byv != null) {
				string pre = (L != null) ? L.V(h) : "1";
				if (Brc.DQ(pre)) {
					bzk = Brc.Dh(pre);
				} else {
					bzk = 1;
				}
				string sz = byv.V(h);
				int size = Brc.Dh(sz);
				if (size > 0) {
					bzl = size;
				} else {
					bzl = 10;
				}
				bzm = true;
			}
			if(d != null) {
				byx = h.V(d.V(h));
			}

			h.jp(this);
			bzo = true;
			bzs = h.D();

			this.I = h.m(this.bzj);

			this.R = h.u(this.I);

			if (ignorePrefix != null) {
				// ignoreprefix is split on commas and passed to R.j when at least one entry
				// results.
				Bfj prefixes = Brc.bh(ignorePrefix, ",");
				if (prefixes.H() > 0) {
					this.R.j(prefixes);
				}
			}

			this.R.hJ();
			this.R.pT(n);

			this.S = h.m(this.bzb);
			this.A = h.u(this.S);

			if (byz != null) {
				Bfj refs = Brc.bh(byz.V(h), null);
				this.y = new BGq(hA() + " input_reference");

				// Input references are read from last to first, and every attribute of each scope
				// matching "*" is copied into y; a missing scope throws.
				for(int cycle5 = refs.H() - 1; cycle5 >= 0; cycle5 --) {
					BGq scope = h.D((string)refs.s(cycle5));
					if (scope == null) {
						throw new Bky(hA(), "Item " + byz.V(h) + " used as an input item does not exist.", this.c);
					}
					Bfj scopeDef = scope.XX("*", true);

					for(int cycle6 = 0; cycle6 < scopeDef.H(); cycle6 ++ ) {
						string defName = (string)scopeDef.s(cycle6);
						Bfj defValue = scope.XE(defName, true);
						this.y.Xv(defName, defValue);
					}
				}
			}

			if(bzf != null) {
				string outPrefix = Brc.Dw(bzf.V(h));
				// The scope already under the out prefix is kept in bze and copied into R, and R
				// then takes its place; D's finally restores it.
				this.bze = h.u(outPrefix);
				R.pT(this.bze);

				h.K().Y(outPrefix, R);
			}
			if(bzc != null) {
				string metaPrefix = Brc.Dw(bzc.V(h));
				this.bzd = h.u(metaPrefix);
				this.A.pT(this.bzd);

				h.K().Y(metaPrefix, A);
			}

			if (this.Q != null || bzm) {
				this.bzt = new Bfj();
				bzu = this.Q + "/" + this.a.V( h );

				String paramsForUri = Brc.N( h.R( ) );
				if ( !paramsForUri.Equals( "" ) ) {
					int idx = this.bzu.IndexOf( '?' );
					this.bzu = this.bzu + ( idx == -1 ? "?" : "&" ) + paramsForUri;
				}

				this.bzu = "rsbcache://local/mem/" + Brc.Du(this.bzu);
			}

			if(this.y != null) {
				h.jj(this.y);
				this.bzp = true;
			}
			if(this.R != null) {
				h.jW(this.R);
				this.bzr = true;
			}
			if(this.A != null) {
				h.jl(this.A);
				this.bzq = true;
			}
			this.R.pT(h.R());
		}

		protected internal void D(BoG h) {
		}

		protected internal void j(BoG h) {
			Bna scn = new Bna(Brc.j(this.sourceLocation), this.a.V(h));
			scn.V = Bna.O;
			scn.ccv = Bna.H;
			scn.ccs = Brc.bG(h, this.byu.V(h));
			scn.S = true;
			scn.j(h);
			// Row 0 from the scanner is skipped; each later row is loaded into R, passed to h.je,
			// and R then gets pr("*").
			for(int cycle7 = 1; cycle7 < scn.P(); cycle7 ++) {
				this.R.Xg(scn.t(cycle7), false);
				h.je(this.R);
				this.R.pr("*");
			}
		}

		public void pv(Btq stmt) {
			// Sorts child statements by kind: catch, else, first and last sections, plus the
			// finally section, which may appear only once.
			if (stmt.cvw is BGV) {
				this.c.e(stmt);
				g.l(stmt.cvw);
			} else if (stmt.cvw is Bnr) {
				this.c.e(stmt);
				this.r = (Bnr)(stmt.cvw);
			} else if (stmt.cvw is Bnt) {
				this.c.e(stmt);
				this.byw = (Bnt)stmt.cvw;
			} else if (stmt.cvw is BoE) {
				this.c.e(stmt);
				this.h = (BoE)stmt.cvw;
			} else if (stmt.cvw is Bny) {
				if(this.bys == null) {
					this.bys = (Bny)stmt.cvw;
				} else {
					throw new Bky(Boq.W(hA(), "script"), Boq.W(hA(), "finally") + " can not be repeated within a " + Boq.W(hA(), "script") + " section.", this.c);
				}
				this.c.e(stmt);
			}
		}

		protected internal void s(BoG h) {
			if (this.Q != null) {
				BrD cacheRule = Brc.Db(this.Q);
				// Stores the cache key in the "_feeds" scope under the rule's a name and stores
				// the buffered bzt in h.cec under that key.
				BGq cacheScope = h.u( "_feeds" );
				cacheScope.Xb(cacheRule.a, this.bzu);
				h.cec.Y(bzu, bzt);
			}
		}

		public string hA() {
			string fxG = keywordName;
			return fxG;
		}

		public void pw(BuM bje) {
			if(bje is Buz) {
				this.WriteCompiled((Buz)bje);
			} else if(bje is BrW) {
				this.WriteCall((BrW)bje);
			} else if(bje is BrS) {
				this.WriteScriptCall((BrS)bje);
			} else {
				bje.V(this.hA());
			}
		}

		private void WriteCompiled(Buz lCJ) {
			if (this.c != null) {
				lCJ.j(this.c).hL();
			}
			lCJ.m("RSBCallKeyWord.Exec(");
			// The argument order here is positional and must match what the generated call
			// expects.
			lCJ.t("RSBCallKeyWord", new object[] {
					this.hA(), this.a, this.byz, this.bzf, this.bzc, this.byu, this.d, this.Q, this.L, this.ignorePrefix, this.bzv, this.bzw, this.F, this.bzn, this.separator, this.bzi, this.v, this.byv, "getWorkingDirectory()", "getFileBeingParsed()", this.proxyHost, this.proxyPort, this.proxyUser, this.proxyPassword, this.proxyAuthType, this.proxySslType, this.passOutput, this.sslEnabledProtocols
					});

			Bfj statementCont = this.c.G();
			if (this.byw != null || statementCont.H() > 0 || this.h != null || this.r != null || this.g.H() > 0) {
				lCJ.o(1).m("/*@*/) {/*@*/").hL().JM();
				if (this.byw != null) {
					lCJ.m("/*@*/protected void execFirst/*@*//*#, delegate#*/(RSBIntContext ").m(lCJ.hg()).m(") throws RSBException {").hL().JM();
					this.byw.pw(lCJ);
					lCJ.JZ().m("}").hL();

					lCJ.hw();
				} else {
					lCJ.m("/*#, null#*/");
				}
				if (statementCont.H() > 0) {
					lCJ.m("/*@*/protected void execChildren/*@*//*#, delegate#*/(RSBIntContext ").m(lCJ.hg()).m(") throws RSBException {").hL().JM();
					Bft iterator = statementCont.R();
					while (iterator.kX()) {
						Btq stmt = (Btq)(iterator.kE());
						Bkj baseObj = (Bkj)(stmt.cvw);
						if (baseObj != null) {
							baseObj.pw(lCJ);
						}
					}
					lCJ.JZ().m("}").hL();

					lCJ.hw();
				} else {
					lCJ.m("/*#, null#*/");
				}
				if (this.h != null) {
					lCJ.m("/*@*/protected void execLast/*@*//*#, delegate#*/(RSBIntContext ").m(lCJ.hg()).m(") throws RSBException {").hL().JM();
					this.h.pw(lCJ);
					lCJ.JZ().m("}").hL();

					lCJ.hw();
				} else {
					lCJ.m("/*#, null#*/");
				}
				if (this.r != null) {
					lCJ.m("/*@*/protected void execElse/*@*//*#, delegate#*/(RSBIntContext ").m(lCJ.hg()).m(") throws RSBException {").hL().JM();
					this.r.pw(lCJ);
					lCJ.JZ().m("}").hL();

					lCJ.hw();
				} else {
					lCJ.m("/*#, null#*/");
				}
				if (this.g.H() > 0) {
					lCJ.m("/*@*/protected boolean processException/*@*//*#, delegate#*/(RSBException ").m(lCJ.P("exr")).m(", RSBIntContext ").m(lCJ.hg()).m(") throws RSBException {").hL().JM();
					lCJ.m("boolean ").m(lCJ.P("caughtEx")).m(" = false").hI();
					lCJ.m("/*##if !OFFICE365#*/").hL();
					for (int cycle1 = 0; cycle1 < (this.g.H()); cycle1++) {
						BGV aCatch = (BGV)(this.g.s(cycle1));
						aCatch.pw(lCJ);
					}
					lCJ.m("/*##endif#*/").hL();

					lCJ.m("return caughtEx").hI();
					lCJ.JZ().m("}").hL().hL();
					// Releases the generated names caughtEx and exr after the processException
					// body is written.
					lCJ.N("caughtEx");
					lCJ.N("exr");

					lCJ.hw();
				} else {
					lCJ.m("/*#, null#*/");
				}
				lCJ.JZ().m("/*@*/}/*@*//*#)#*/");
			} else {
				lCJ.o(1).m("/*#, null, null, null, null, null#*/)");
			}
			lCJ.m(", ").m(lCJ.hA()).m(")").hI();
		}
		private void WriteCall(BrW ldD) {
			if (!this.a.B()) {
				// Literal op names are quoted and expressions are wrapped in Eval; ToLower turns
				// passOutput into "true" or "false", for example .Call("getX", true).
				ldD.m(ldD.hA()).m(".Call(\"").m(this.a.V(null)).m(("\", " + this.passOutput).ToLower()).m(")").hI();
			} else {
				ldD.m(ldD.hA()).m(".Call(").m(ldD.hA()).m("Eval(").m(this.a.ToString()).m(("), " + this.passOutput).ToLower()).m(")").hI();
			}
		}
		private void WriteScriptCall(BrS lCQ) {
			if (!this.a.B()) {
				// Same as WriteCall, with lowercase call and eval for the script writer.
				lCQ.m(lCQ.hA()).m(".call(\"").m(this.a.V(null)).m(("\", " + this.passOutput).ToLower()).m(")").hI();
			} else {
				lCQ.m(lCQ.hA()).m(".call(").m(lCQ.hA()).m("eval(").m(this.a.ToString()).m(("), " + this.passOutput).ToLower()).m(")").hI();
			}
		}
	}
}
