/*
 * Wraps an NNf behind a flat set of accessors: each getter returns what the matching NNf member
 * returns, and each setter forwards its value and rethrows any NRd as RLx. The constructor creates
 * the NNf and gives its properties starting values. Two item lists, reached through u() and V(),
 * and a nested object reached through jO() get their own indexed or forwarding accessors. oU, G,
 * Y, IC and oI pass each call on to an optional RtU listener. Dispose releases the NNf, after
 * which the accessors can no longer be used.
 */
#define QA1
using System;
using System.Resources;
using EvdeFen.RealtimeCloudServices;
namespace rqo220j
{
	/// <summary>
	/// Owns the NNf it creates, which Dispose releases.
	/// </summary>
	internal class bkO : bkk,bWW,LU,System.IDisposable
	{
		/// <summary>
		/// Creates a wrapper with no listener, so the callback methods do nothing.
		/// </summary>
		public bkO() : this((RtU)null)
		{
		}
		public bkO(RtU owner) : this(owner,null)
		{
		}
		/// <summary>
		/// Created by the constructor and set to null by Dispose. Every accessor dereferences it,
		/// so any call after Dispose throws NullReferenceException, which the NRd handlers do not
		/// catch.
		/// </summary>
		private NNf component = null;
		/// <summary>
		/// Receives the forwarded callbacks. When it is null the callbacks are dropped.
		/// </summary>
		private RtU listener = null;
		public bkO(RtU owner,object source)
		{
			this.listener = owner;
			try
			{
				// NNf gets this wrapper plus the source object, which falls back to this wrapper
				// when source is null.
				component = new NNf(this,source == null ? this : source);
				// Starting values are empty strings, "0" for three string-valued properties and 0
				// for the two int ones. If any of these calls throws NRd, the remaining
				// assignments are skipped and construction still completes.
				component.Cr("");
				component.Ck("");
				component.CY("");
				component.Ca("");
				component.CH("0");
				component.Cl("0");
				component.CG("0");
				component.CT("");
				component.xj(0);
				component.Cq("");
				component.Cs("");
				component.Cv("");
				component.CE("");
				((NtW)component).Tu("");
				component.K(0);
				component.Co("");
				component.CN("");
			}
			catch (NRd)
			{
			}
		}
		/// <summary>
		/// A second call does nothing, because component is already null.
		/// </summary>
		public void Dispose()
		{
			if(component != null)
			{
				component.Dispose();
				component = null;
			}
		}
		/// <summary>
		/// None of the getters catch NRd. Only setters and operations translate it to RLx.
		/// </summary>
		public string c()
		{
			string result = component.jC();
			return result;
		}
		public void c(string value)
		{
			try
			{
				component.Cr(value);
			}
			catch (NRd ex)
			{
				throw new RLx(ex);
			}
		}
		public string R()
		{
			string result = component.jT();
			return result;
		}
		public void R(string value)
		{
			try
			{
				component.Ck(value);
			}
			catch (NRd ex)
			{
				throw new RLx(ex);
			}
		}
		public string S()
		{
			string result = component.D();
			return result;
		}
		public void Q(string value)
		{
			try
			{
				component.CY(value);
			}
			catch (NRd ex)
			{
				throw new RLx(ex);
			}
		}
		public string W()
		{
			string result = component.jR();
			return result;
		}
		public void O(string value)
		{
			try
			{
				component.Ca(value);
			}
			catch (NRd ex)
			{
				throw new RLx(ex);
			}
		}
		public string K()
		{
			string result = component.K();
			return result;
		}
		public void D(string value)
		{
			try
			{
				component.CH(value);
			}
			catch (NRd ex)
			{
				throw new RLx(ex);
			}
		}
		public string i()
		{
			string result = component.p();
			return result;
		}
		public void A(string value)
		{
			try
			{
				component.Cl(value);
			}
			catch (NRd ex)
			{
				throw new RLx(ex);
			}
		}
		public void y(string value)
		{
			try
			{
				component.CG(value);
			}
			catch (NRd ex)
			{
				throw new RLx(ex);
			}
		}
		public string A()
		{
			string result = component.i();
			return result;
		}
		public void L(string value)
		{
			try
			{
				component.CT(value);
			}
			catch (NRd ex)
			{
				throw new RLx(ex);
			}
		}
		public int u()
		{
			int result = component.Q();
			return result;
		}
		public void p(int value)
		{
			try
			{
				component.xj(value);
			}
			catch (NRd ex)
			{
				throw new RLx(ex);
			}
		}
		/// <summary>
		/// Access to the u() list: n appends a new NNV, L counts the entries, and the pairs t/c,
		/// Z/R and cw/Q read and write one NNV field each at a 0-based index. The cast throws
		/// InvalidCastException for an entry that is not an NNV.
		/// </summary>
		public void B(int index)
		{
			component.u().RemoveAt(index);
		}
		public void B()
		{
			component.u().Clear();
		}
		public void n()
		{
			component.u().Add(new NNV());
		}
		public int L()
		{
			int result = component.u().Count;
			return result;
		}
		public string t(int index)
		{
			string result = ((NNV)component.u()[index]).Q();
			return result;
		}
		public void c(int index,string value)
		{
			try
			{
				((NNV)component.u()[index]).u(value);
			}
			catch (NRd ex)
			{
				throw new RLx(ex);
			}
		}
		public string Z(int index)
		{
			string result = ((NNV)component.u()[index]).R();
			return result;
		}
		public void R(int index,string value)
		{
			try
			{
				((NNV)component.u()[index]).X(value);
			}
			catch (NRd ex)
			{
				throw new RLx(ex);
			}
		}
		public string cw(int index)
		{
			string result = ((NNV)component.u()[index]).c();
			return result;
		}
		public void Q(int index,string value)
		{
			try
			{
				((NNV)component.u()[index]).m(value);
			}
			catch (NRd ex)
			{
				throw new RLx(ex);
			}
		}
		public string e()
		{
			string result = component.jj();
			return result;
		}
		public void cc(string value)
		{
			try
			{
				component.Cq(value);
			}
			catch (NRd ex)
			{
				throw new RLx(ex);
			}
		}
		public string h()
		{
			string result = component.jx();
			return result;
		}
		public void cx(string value)
		{
			try
			{
				component.Cs(value);
			}
			catch (NRd ex)
			{
				throw new RLx(ex);
			}
		}
		public string O()
		{
			string result = component.jf();
			return result;
		}
		public void cN(string value)
		{
			try
			{
				component.Cv(value);
			}
			catch (NRd ex)
			{
				throw new RLx(ex);
			}
		}
		public string vc()
		{
			string result = component.jW();
			return result;
		}
		public void ck(string value)
		{
			try
			{
				component.CE(value);
			}
			catch (NRd ex)
			{
				throw new RLx(ex);
			}
		}
		/// <summary>
		/// These accessors go through the object jO() returns, calling jO() afresh on every access
		/// instead of keeping a reference.
		/// </summary>
		public string vR()
		{
			string result = component.jO().h();
			return result;
		}
		public void cE(string value)
		{
			try
			{
				component.jO().Q(value);
			}
			catch (NRd ex)
			{
				throw new RLx(ex);
			}
		}
		public string vS()
		{
			string result = component.jO().e();
			return result;
		}
		public void cR(string value)
		{
			try
			{
				component.jO().h(value);
			}
			catch (NRd ex)
			{
				throw new RLx(ex);
			}
		}
		public string vW()
		{
			string result = component.jO().c();
			return result;
		}
		public void cQ(string value)
		{
			try
			{
				component.jO().F(value);
			}
			catch (NRd ex)
			{
				throw new RLx(ex);
			}
		}
		public string vK()
		{
			string result = component.jO().K();
			return result;
		}
		public void cj(string value)
		{
			try
			{
				component.jO().O(value);
			}
			catch (NRd ex)
			{
				throw new RLx(ex);
			}
		}
		public string vi()
		{
			string result = component.jO().W();
			return result;
		}
		public void cO(string value)
		{
			try
			{
				component.jO().V(value);
			}
			catch (NRd ex)
			{
				throw new RLx(ex);
			}
		}
		public string vA()
		{
			string result = component.jO().X();
			return result;
		}
		public void cH(string value)
		{
			try
			{
				component.jO().L(value);
			}
			catch (NRd ex)
			{
				throw new RLx(ex);
			}
		}
		public string vu()
		{
			string result = component.jO().L();
			return result;
		}
		public void cD(string value)
		{
			try
			{
				component.jO().B(value);
			}
			catch (NRd ex)
			{
				throw new RLx(ex);
			}
		}
		public string vB()
		{
			string result = component.jO().A();
			return result;
		}
		public void cG(string value)
		{
			try
			{
				component.jO().m(value);
			}
			catch (NRd ex)
			{
				throw new RLx(ex);
			}
		}
		public string vn()
		{
			string result = component.jO().g();
			return result;
		}
		public void cU(string value)
		{
			try
			{
				component.jO().p(value);
			}
			catch (NRd ex)
			{
				throw new RLx(ex);
			}
		}
		public string vL()
		{
			string result = component.jO().y();
			return result;
		}
		public void cs(string value)
		{
			try
			{
				component.jO().J(value);
			}
			catch (NRd ex)
			{
				throw new RLx(ex);
			}
		}
		public string ve()
		{
			string result = component.jO().Z();
			return result;
		}
		public void cA(string value)
		{
			try
			{
				component.jO().t(value);
			}
			catch (NRd ex)
			{
				throw new RLx(ex);
			}
		}
		/// <summary>
		/// Iw reaches Tu through the NtW interface view, the same member the constructor sets to an
		/// empty string.
		/// </summary>
		public void Iw(string value)
		{
			try
			{
				((NtW)component).Tu(value);
			}
			catch (NRd ex)
			{
				throw new RLx(ex);
			}
		}
		public string xP()
		{
			string result = component.g();
			return result;
		}
		public void IM(int value)
		{
			try
			{
				component.K(value);
			}
			catch (NRd ex)
			{
				throw new RLx(ex);
			}
		}
		public string xd()
		{
			string result = component.tf();
			return result;
		}
		public void Ib(string value)
		{
			try
			{
				component.xE(value);
			}
			catch (NRd ex)
			{
				throw new RLx(ex);
			}
		}
		public void If(string value)
		{
			try
			{
				component.xT(value);
			}
			catch (NRd ex)
			{
				throw new RLx(ex);
			}
		}
		public string vh()
		{
			string result = component.B();
			return result;
		}
		public string vO()
		{
			string result = component.jQ();
			return result;
		}
		public void cy(string value)
		{
			try
			{
				component.Co(value);
			}
			catch (NRd ex)
			{
				throw new RLx(ex);
			}
		}
		public string Rc()
		{
			string result = component.jG();
			return result;
		}
		public void cL(string value)
		{
			try
			{
				component.CN(value);
			}
			catch (NRd ex)
			{
				throw new RLx(ex);
			}
		}
		/// <summary>
		/// The V() list mirrors the u() accessors for NdR entries: RR appends, RS counts, cI and Rv
		/// remove, and cf/O and cM/D read and write fields at a 0-based index.
		/// </summary>
		public void cI(int index)
		{
			component.V().RemoveAt(index);
		}
		public void Rv()
		{
			component.V().Clear();
		}
		public void RR()
		{
			component.V().Add(new NdR());
		}
		public int RS()
		{
			int result = component.V().Count;
			return result;
		}
		public string cf(int index)
		{
			string result = ((NdR)component.V()[index]).p();
			return result;
		}
		public void O(int index,string value)
		{
			try
			{
				((NdR)component.V()[index]).i(value);
			}
			catch (NRd ex)
			{
				throw new RLx(ex);
			}
		}
		public string cM(int index)
		{
			string result = ((NdR)component.V()[index]).Q();
			return result;
		}
		public void D(int index,string value)
		{
			try
			{
				((NdR)component.V()[index]).g(value);
			}
			catch (NRd ex)
			{
				throw new RLx(ex);
			}
		}
		/// <summary>
		/// RT, RW and Rq each run one NNf operation (wd, tx and wI) with the same NRd to RLx
		/// translation as the setters.
		/// </summary>
		public void RT()
		{
			try
			{
				component.wd();
			}
			catch (NRd ex)
			{
				throw new RLx(ex);
			}
		}
		/// <summary>
		/// Ij goes through the Ntd interface view and, unlike the setters, returns the string that
		/// call produces.
		/// </summary>
		public string Ij(string value)
		{
			try
			{
				string result = ((Ntd)component).i(value);
				return result;
			}
			catch (NRd ex)
			{
				throw new RLx(ex);
			}
		}
		public void RW()
		{
			try
			{
				component.tx();
			}
			catch (NRd ex)
			{
				throw new RLx(ex);
			}
		}
		public void cp(string value)
		{
			try
			{
				component.xk(value);
			}
			catch (NRd ex)
			{
				throw new RLx(ex);
			}
		}
		public void cB(string value)
		{
			try
			{
				component.xP(value);
			}
			catch (NRd ex)
			{
				throw new RLx(ex);
			}
		}
		public void A(string name,string value)
		{
			try
			{
				component.S(name,value);
			}
			catch (NRd ex)
			{
				throw new RLx(ex);
			}
		}
		public void Rq()
		{
			try
			{
				component.wI();
			}
			catch (NRd ex)
			{
				throw new RLx(ex);
			}
		}
		/// <summary>
		/// Being virtual, these callbacks can be overridden. The base versions forward unchanged to
		/// the listener (oU to EM, G to Hf, Y to zv, IC to zE, oI to Eb) and do nothing without
		/// one.
		/// </summary>
		public virtual void oU(int code,string message)
		{
			if(listener != null)
			{
				listener.EM(code,message);
			}
		}
		public virtual void G(byte[] data,string first,string second,string third,bool[] flags)
		{
			if(listener != null)
			{
				listener.Hf(data,first,second,third,flags);
			}
		}
		public virtual void Y(string message)
		{
			if(listener != null)
			{
				listener.zv(message);
			}
		}
		public virtual void IC(string message)
		{
			if(listener != null)
			{
				listener.zE(message);
			}
		}
		public virtual void oI(int code,string message)
		{
			if(listener != null)
			{
				listener.Eb(code,message);
			}
		}
	}
}
