/*
 * Wraps one inner GMV instance behind named Get and Set methods for connection, OAuth, proxy and
 * query settings, plus a few actions and event forwarders. Getters read straight from the inner
 * object. Setters and actions forward their value and rethrow any GKa as a Bqa built from it,
 * while the constructor swallows GKa instead. The wrapper itself is passed into the inner object's
 * constructor, and the virtual Fire methods pass their arguments on to an optional BMD sink.
 * CustomerComponent adds only a constructor that hands a context and the new instance to lSy.cU.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.Versioning;
using System.Xml.XPath;
namespace rqo240H
{		internal class ConnectionComponent : lMD, lSV, WM, System.IDisposable {
		
		/// <summary>
		/// Chains to the sink constructor with no sink, so every Fire method on an instance built
		/// this way does nothing.
		/// </summary>
		public ConnectionComponent() : this((BMD)null) {}
		
		/// <summary>
		/// No owner is given, so the three-argument constructor passes this wrapper as the owner
		/// too.
		/// </summary>
		public ConnectionComponent(BMD sink) : this(sink, (object)null) {}
		
		/// <summary>
		/// Null after Dispose, or if the GMV constructor threw GKa; every accessor dereferences it
		/// without a null check.
		/// </summary>
		private GMV component = null;
		/// <summary>
		/// Receiver for the Fire methods; when null, events are dropped.
		/// </summary>
		private BMD eventSink = null;
		
		public ConnectionComponent(BMD sink, object owner) {
			eventSink = sink;
			// A GKa thrown anywhere in this block is swallowed, so construction never fails with
			// it, but every seeding call after the one that threw is skipped.
			try {
				
				// The wrapper goes in as the first argument; the second is owner, falling back to
				// this wrapper when owner is null, so new ConnectionComponent(sink) passes this
				// twice.
				this.component = new GMV(this, ((owner == null)) ? this : owner);
				// Seeds initial values; each call is the same one a public setter below uses, for
				// example cz matches SetAccessToken and O(true) matches SetKeepAlive.
				this.component.cz("");
				this.component.u("");
				this.component.cy("");
				this.component.cG("");
				this.component.J("");
				this.component.D("");
				// Seeded with "0", unlike its neighbours; cT is the call SetRefreshToken uses.
				this.component.cT("0");
				this.component.G("");
				this.component.Gc("");
				this.component.GP("");
				this.component.cV("");
				this.component.cJ("");
				this.component.O(true);
				this.component.Ga("");
				// y is overloaded: this string form is what SetInitiateOAuthFirstAccessToken uses,
				// while the int form below is what SetHttpUseProxyAuth uses.
				this.component.y("");
				this.component.Q("");
				this.component.cQ("");
				this.component.hl("");
				this.component.y(0);
				this.component.cN("");
				this.component.GR("");
				this.component.GQ("");
				this.component.cO("");
				this.component.cu("");
				this.component.cD("");
				this.component.cF("");
				this.component.cx("");
				this.component.GO("");
				this.component.GG("");
			}
			catch(rqo240H.GKa){}
		}
		
		/// <summary>
		/// A second call sees a null component and does nothing. After disposal, any Get, Set or
		/// action throws NullReferenceException.
		/// </summary>
		public void Dispose() {
			bool isDisposed = (this.component == null);
			if (!(isDisposed)) {
				this.component.Dispose();
				// Clearing the field is what marks the instance as disposed.
				this.component = null;
			}
		}
		
		/// <summary>
		/// Getters have no try block, unlike setters, so a GKa raised while reading reaches the
		/// caller unwrapped.
		/// </summary>
		public string GetAccessToken() {
			string value = this.component.WF();
			return value;
		}
		
		/// <summary>
		/// This is the pattern for every setter and action below: forward the value, and turn a GKa
		/// into a Bqa constructed from the caught exception.
		/// </summary>
		public void SetAccessToken(string value) {
			try {
				
				this.component.cz(value);
			}
			catch(rqo240H.GKa ex) {
				throw new rqo240H.Bqa(ex);
			}
		}
		
		public string GetBaseUri() {
			string value = this.component.D();
			return value;
		}
		
		public void SetBaseUri(string value) {
			try {
				
				this.component.u(value);
			}
			catch(rqo240H.GKa ex) {
				throw new rqo240H.Bqa(ex);
			}
		}
		
		public string GetClientId() {
			string value = this.component.Wl();
			return value;
		}
		
		public void SetClientId(string value) {
			try {
				
				this.component.cy(value);
			}
			catch(rqo240H.GKa ex) {
				throw new rqo240H.Bqa(ex);
			}
		}
		
		public string GetRedirectUri() {
			string value = this.component.We();
			return value;
		}
		
		public string GetSecret() {
			string value = this.component.F();
			return value;
		}
		
		public void SetSecret(string value) {
			try {
				
				this.component.cG(value);
			}
			catch(rqo240H.GKa ex) {
				throw new rqo240H.Bqa(ex);
			}
		}
		
		public string GetExpiresIn() {
			string value = this.component.h();
			return value;
		}
		
		public void SetExpiresIn(string value) {
			try {
				
				this.component.J(value);
			}
			catch(rqo240H.GKa ex) {
				throw new rqo240H.Bqa(ex);
			}
		}
		
		public string GetInitiateOAuth() {
			string value = this.component.e();
			return value;
		}
		
		public void SetInitiateOAuth(string value) {
			try {
				
				this.component.D(value);
			}
			catch(rqo240H.GKa ex) {
				throw new rqo240H.Bqa(ex);
			}
		}
		
		/// <summary>
		/// Proxy accessors go one level deeper, through the object returned by the component's l(),
		/// which is called again on each access.
		/// </summary>
		public string GetProxyAuthType() {
			string value = this.component.l().l();
			return value;
		}
		
		public void SetProxyAuthType(string value) {
			try {
				
				this.component.l().D(value);
			}
			catch(rqo240H.GKa ex) {
				throw new rqo240H.Bqa(ex);
			}
		}
		
		/// <summary>
		/// Proxy port and SSL type are ints, while most other settings here pass through as
		/// strings.
		/// </summary>
		public int GetProxyPort() {
			int value = this.component.l().G();
			return value;
		}
		
		public void SetProxyPort(int value) {
			try {
				
				this.component.l().y(value);
			}
			catch(rqo240H.GKa ex) {
				throw new rqo240H.Bqa(ex);
			}
		}
		
		public int GetProxySslType() {
			int value = this.component.l().u();
			return value;
		}
		
		public void SetProxySslType(int value) {
			try {
				
				this.component.l().A(value);
			}
			catch(rqo240H.GKa ex) {
				throw new rqo240H.Bqa(ex);
			}
		}
		
		public string GetProxyUser() {
			string value = this.component.l().T();
			return value;
		}
		
		public void SetProxyUser(string value) {
			try {
				
				this.component.l().s(value);
			}
			catch(rqo240H.GKa ex) {
				throw new rqo240H.Bqa(ex);
			}
		}
		
		public string GetProxyPassword() {
			string value = this.component.l().V();
			return value;
		}
		
		public void SetProxyPassword(string value) {
			try {
				
				this.component.l().Q(value);
			}
			catch(rqo240H.GKa ex) {
				throw new rqo240H.Bqa(ex);
			}
		}
		
		public string GetProxyAutoDetect() {
			string value = this.component.l().i();
			return value;
		}
		
		public void SetProxyAutoDetect(string value) {
			try {
				
				this.component.l().l(value);
			}
			catch(rqo240H.GKa ex) {
				throw new rqo240H.Bqa(ex);
			}
		}
		
		public string GetRefreshToken() {
			string value = this.component.WD();
			return value;
		}
		
		public void SetRefreshToken(string value) {
			try {
				
				this.component.cT(value);
			}
			catch(rqo240H.GKa ex) {
				throw new rqo240H.Bqa(ex);
			}
		}
		
		public string GetState() {
			string value = this.component.u();
			return value;
		}
		
		public void SetState(string value) {
			try {
				
				this.component.G(value);
			}
			catch(rqo240H.GKa ex) {
				throw new rqo240H.Bqa(ex);
			}
		}
		
		public string GetVerifier() {
			string value = this.component.WK();
			return value;
		}
		
		public void SetVerifier(string value) {
			try {
				
				this.component.Gc(value);
			}
			catch(rqo240H.GKa ex) {
				throw new rqo240H.Bqa(ex);
			}
		}
		
		public string GetProfile() {
			string value = this.component.WM();
			return value;
		}
		
		public void SetProfile(string value) {
			try {
				
				this.component.GP(value);
			}
			catch(rqo240H.GKa ex) {
				throw new rqo240H.Bqa(ex);
			}
		}
		
		public string GetAuthServer() {
			string value = this.component.Wu();
			return value;
		}
		
		public void SetAuthServer(string value) {
			try {
				
				this.component.cV(value);
			}
			catch(rqo240H.GKa ex) {
				throw new rqo240H.Bqa(ex);
			}
		}
		
		public string GetAuthorizationScope() {
			string value = this.component.WG();
			return value;
		}
		
		public void SetAuthorizationScope(string value) {
			try {
				
				this.component.cJ(value);
			}
			catch(rqo240H.GKa ex) {
				throw new rqo240H.Bqa(ex);
			}
		}
		
		public bool GetKeepAlive() {
			bool value = this.component.T();
			return value;
		}
		
		public void SetKeepAlive(bool value) {
			try {
				
				this.component.O(value);
			}
			catch(rqo240H.GKa ex) {
				throw new rqo240H.Bqa(ex);
			}
		}
		
		public string GetInitiateOAuthRequestToken() {
			string value = this.component.jV();
			return value;
		}
		
		public void SetInitiateOAuthRequestToken(string value) {
			try {
				
				this.component.Ga(value);
			}
			catch(rqo240H.GKa ex) {
				throw new rqo240H.Bqa(ex);
			}
		}
		
		public string GetInitiateOAuthFirstAccessToken() {
			string value = this.component.i();
			return value;
		}
		
		public void SetInitiateOAuthFirstAccessToken(string value) {
			try {
				
				this.component.y(value);
			}
			catch(rqo240H.GKa ex) {
				throw new rqo240H.Bqa(ex);
			}
		}
		
		public string GetInitiateOAuthRefreshToken() {
			string value = this.component.V();
			return value;
		}
		
		public void SetInitiateOAuthRefreshToken(string value) {
			try {
				
				this.component.Q(value);
			}
			catch(rqo240H.GKa ex) {
				throw new rqo240H.Bqa(ex);
			}
		}
		
		public string GetOther() {
			string value = this.component.K();
			return value;
		}
		
		public void SetOther(string value) {
			try {
				
				this.component.cQ(value);
			}
			catch(rqo240H.GKa ex) {
				throw new rqo240H.Bqa(ex);
			}
		}
		
		/// <summary>
		/// Write-only; there is no matching getter.
		/// </summary>
		public void SetVerifyPeer(string value) {
			try {
				
				this.component.hl(value);
			}
			catch(rqo240H.GKa ex) {
				throw new rqo240H.Bqa(ex);
			}
		}
		
		/// <summary>
		/// The explicit cast throws InvalidCastException at run time if the instance is not a GFq;
		/// GetLastResponse and ResetHeaders cast the same way.
		/// </summary>
		public string GetLastRequest() {
			string value = ((rqo240H.GFq) this.component).M();
			return value;
		}
		
		/// <summary>
		/// Uses the int overload of y, not the string y behind SetInitiateOAuthFirstAccessToken.
		/// </summary>
		public void SetHttpUseProxyAuth(int value) {
			try {
				
				this.component.y(value);
			}
			catch(rqo240H.GKa ex) {
				throw new rqo240H.Bqa(ex);
			}
		}
		
		public string GetLastResponse() {
			string value = ((rqo240H.GFq) this.component).K();
			return value;
		}
		
		/// <summary>
		/// Neither this setter nor SetMaxRows has an initial value seeded in the constructor.
		/// </summary>
		public void SetHttpUserAgent(string value) {
			try {
				
				this.component.Xd(value);
			}
			catch(rqo240H.GKa ex) {
				throw new rqo240H.Bqa(ex);
			}
		}
		
		public string GetMaxRows() {
			string value = this.component.mO();
			return value;
		}
		
		public void SetMaxRows(string value) {
			try {
				
				this.component.XI(value);
			}
			catch(rqo240H.GKa ex) {
				throw new rqo240H.Bqa(ex);
			}
		}
		
		/// <summary>
		/// There is no SetTimeout; G with a string argument is the call SetState uses.
		/// </summary>
		public string GetTimeout() {
			string value = this.component.G();
			return value;
		}
		
		public string GetNoSql() {
			string value = this.component.Wx();
			return value;
		}
		
		public void SetNoSql(string value) {
			try {
				
				this.component.cN(value);
			}
			catch(rqo240H.GKa ex) {
				throw new rqo240H.Bqa(ex);
			}
		}
		
		public string GetIdsMaxCount() {
			string value = this.component.jT();
			return value;
		}
		
		public void SetIdsMaxCount(string value) {
			try {
				
				this.component.GR(value);
			}
			catch(rqo240H.GKa ex) {
				throw new rqo240H.Bqa(ex);
			}
		}
		
		public string GetOffline() {
			string value = this.component.ju();
			return value;
		}
		
		public void SetOffline(string value) {
			try {
				
				this.component.GQ(value);
			}
			catch(rqo240H.GKa ex) {
				throw new rqo240H.Bqa(ex);
			}
		}
		
		public string GetQueryPassthrough() {
			string value = this.component.M();
			return value;
		}
		
		public void SetQueryPassthrough(string value) {
			try {
				
				this.component.cO(value);
			}
			catch(rqo240H.GKa ex) {
				throw new rqo240H.Bqa(ex);
			}
		}
		
		public string GetOAuthClientId() {
			string value = this.component.Wi();
			return value;
		}
		
		public void SetOAuthClientId(string value) {
			try {
				
				this.component.cu(value);
			}
			catch(rqo240H.GKa ex) {
				throw new rqo240H.Bqa(ex);
			}
		}
		
		public string GetOtherProfileParameters() {
			string value = this.component.WV();
			return value;
		}
		
		public void SetOtherProfileParameters(string value) {
			try {
				
				this.component.cD(value);
			}
			catch(rqo240H.GKa ex) {
				throw new rqo240H.Bqa(ex);
			}
		}
		
		public string GetPageSize() {
			string value = this.component.Wy();
			return value;
		}
		
		public void SetPageSize(string value) {
			try {
				
				this.component.cF(value);
			}
			catch(rqo240H.GKa ex) {
				throw new rqo240H.Bqa(ex);
			}
		}
		
		public string GetOAuthAccessTokenExpiry() {
			string value = this.component.Wh();
			return value;
		}
		
		public void SetOAuthAccessTokenExpiry(string value) {
			try {
				
				this.component.cx(value);
			}
			catch(rqo240H.GKa ex) {
				throw new rqo240H.Bqa(ex);
			}
		}
		
		public string GetSchema() {
			string value = this.component.jG();
			return value;
		}
		
		public void SetSchema(string value) {
			try {
				
				this.component.GO(value);
			}
			catch(rqo240H.GKa ex) {
				throw new rqo240H.Bqa(ex);
			}
		}
		
		public string GetTables() {
			string value = this.component.jl();
			return value;
		}
		
		public void SetTables(string value) {
			try {
				
				this.component.GG(value);
			}
			catch(rqo240H.GKa ex) {
				throw new rqo240H.Bqa(ex);
			}
		}
		
		/// <summary>
		/// Actions such as this one, ResetHeaders and ReleaseConnection take no value but wrap GKa
		/// the same way setters do.
		/// </summary>
		public void ResetAccessToken() {
			try {
				this.component.Zn();
			}
			catch(rqo240H.GKa ex) {
				throw new rqo240H.Bqa(ex);
			}
		}
		
		/// <summary>
		/// Despite the Get prefix, this passes a value in and is wrapped like a setter, so a GKa
		/// from it arrives as a Bqa; it returns whatever Hj returns.
		/// </summary>
		public string GetOAuthAccessToken(string value) {
			try {
				return this.component.Hj(value);
			}
			catch(rqo240H.GKa ex) {
				throw new rqo240H.Bqa(ex);
			}
		}
		
		public void ResetHeaders() {
			try {
				((rqo240H.GFq) this.component).WG();
			}
			catch(rqo240H.GKa ex) {
				throw new rqo240H.Bqa(ex);
			}
		}
		
		public void SetOAuthAccessToken(string value) {
			try {
				this.component.XB(value);
			}
			catch(rqo240H.GKa ex) {
				throw new rqo240H.Bqa(ex);
			}
		}
		
		public void SetOAuthPKCEVerifier(string value) {
			try {
				this.component.Xk(value);
			}
			catch(rqo240H.GKa ex) {
				throw new rqo240H.Bqa(ex);
			}
		}
		
		/// <summary>
		/// Generic setter that takes a name and a value and forwards both to the two-argument J;
		/// the one-argument J is what SetExpiresIn uses.
		/// </summary>
		public void Set(string name, string value) {
			try {
				this.component.J(name, value);
			}
			catch(rqo240H.GKa ex) {
				throw new rqo240H.Bqa(ex);
			}
		}
		
		public void ReleaseConnection() {
			try {
				this.component.ZW();
			}
			catch(rqo240H.GKa ex) {
				throw new rqo240H.Bqa(ex);
			}
		}
		
		/// <summary>
		/// Each Fire method is virtual; the base version forwards to the sink only when one was
		/// supplied, so with the default constructors nothing happens.
		/// </summary>
		public virtual void FireError(int code, string description) {
			bool noSink = eventSink == null;
			if (!noSink) {
				eventSink.Hj(code, description);
			}
		}
		
		/// <summary>
		/// The accept array is shared by reference, so anything the sink writes into it, such as
		/// accept[0] = true, is visible to the caller of this method afterwards.
		/// </summary>
		public virtual void FireServerAuthentication(byte[] certificate, string fingerprint, string issuer, string status, bool[] accept) {
			bool noSink = eventSink == null;
			if (!noSink) {
				eventSink.LS(certificate, fingerprint, issuer, status, accept);
			}
		}
		
		public virtual void FireMessage(string message) {
			bool noSink = eventSink == null;
			if (!noSink) {
				eventSink.UtZ(message);
			}
		}
		
		public virtual void FireTrace(string message) {
			bool noSink = eventSink == null;
			if (!noSink) {
				eventSink.Uvf(message);
			}
		}
		
		public virtual void FireStatus(int code, string message) {
			bool noSink = eventSink == null;
			if (!noSink) {
				eventSink.HI(code, message);
			}
		}
	}	}
namespace rqo240H
{	internal class CustomerComponent : ConnectionComponent, lSc {
		
		/// <summary>
		/// Runs the parameterless base constructor, so the instance has no event sink.
		/// </summary>
		public CustomerComponent() {}
		
		/// <summary>
		/// The base constructor, including the seeding of initial values, finishes before lSy.cU
		/// receives the context and this instance, and it runs with no sink.
		/// </summary>
		public CustomerComponent(llT context) {
			lSy.cU(context, this);
		}
	}}
