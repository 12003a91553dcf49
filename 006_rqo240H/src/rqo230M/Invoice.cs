/*
 * Models an invoice record whose field objects are built in ac, each registered at a fixed slot of
 * a 50-slot array, with public accessors that forward to those objects. The constructor stores an
 * optional gXU context and then calls ac, so every field exists before any accessor or rf runs. rf
 * maps request keys to fields: "LineItems.*" keys pick one entry of the line collection fcz, cast
 * it to sYV and then read or write it, and unmatched keys go to the base. sYV is the line entry,
 * which adds a LinkToTxn field to its inherited slots, and sYW is a three-field BarCode group.
 */
using rqo230M;

namespace rqo230M {
  sealed internal class sYt :
  sfP
 {
    internal override string aB() { return "Invoice"; }
    /// <summary>
    /// 40 is also the evm slot that holds the line collection fcz, assigned near the end of ac.
    /// </summary>
    internal override int zy() { return 40; }
    internal override int zW() { return -1; }

    internal sXb J;
    internal sXb X;
    internal sXb c;
    internal sXH O;
    internal sHJ fcy;
    internal sHt p;
    internal sYl fcz;
    sXz financeCharge;
    sXb balanceInHomeCurrency;
    sXN creditAggregate;
    /// <summary>
    /// base.ac runs before the invoice's own fields are created, and several evm slots below store
    /// inherited members such as u, d and base.f rather than fields made here.
    /// </summary>
    protected internal override void ac() {
      base.ac();
      // evm and n are set together; resizing one without the other would leave the declared count
      // and the array length out of step.
      evm = new sAt[50];
      n = 50;
      this.J = new sXb(this,"","AppliedAmount","AppliedAmount",2,2,0);
      X = new sXb(this,"","BalanceRemaining","BalanceRemaining",2,2,0);
      c = new sXb(this,"","SuggestedDiscountAmount","SuggestedDiscountAmount",2,2,0);
      this.O = new sXH(this,"","SuggestedDiscountDate","SuggestedDiscountDate",2,2,0);
      V = new sHQ(this,"LinkedTxn","","LinkedTxn","",2,2,0);
      fcy = new sHJ(this,false,"IsPaid","IsPaid",2,2,0);
      exw = new sHm(this,"","Template","TemplateRef",1,1,2);
      p = new sHt(this,"LinkToTxnID","","","",1,2,2);
      ezp = new sXY(this,"","Other","Other",1,1,2);
      ((sfW)this).F = new sHJ(this,false,"IsToBeEmailed","IsToBeEmailed",1,1,2);
      ezo = new sHJ(this,false,"IsTaxIncluded","IsTaxIncluded",1,1,2);
      fcz = new sYl(this,"InvoiceLine","InvoiceLineGroup","InvoiceLineRet","InvoiceLineGroupRet",1,1,2);
      financeCharge = new sXz(this,0,"FinanceCharge","IsFinanceCharge",1,2,2);
      ((sAH)this).f = new sHO(this,"","ExchangeRate","ExchangeRate",1,1,2);
      balanceInHomeCurrency = new sXb(this,"","BalanceInHomeCurrency","BalanceRemainingInHomeCurrency",2,2,0);
      creditAggregate = new sXN(this,"","","",1,1,1);
      // Only the fields listed here receive a K string; J, X, c, O, V, fcy and fcz get no K call
      // in this method.
      exw.K("3.0");
      p.K("6.0");
      ezp.K("6.0");
      ((sfW)this).F.K("6.0");
      ezo.K("6.0");
      financeCharge.K("8.0");
      ((sAH)this).f.K("8.0");
      balanceInHomeCurrency.K("8.0");
      creditAggregate.K("10.0");
      // The assignments are not in index order, but each slot from 0 to 49 is set exactly once, so
      // the index, not the statement order, fixes a field's position.
      evm[0] = u;
      evm[1] = d;
      evm[2] = base.f;
      evm[3] = base.J;
      evm[4] = ezb;
      evm[5] = ezc;
      evm[7] = ezq;
      evm[10] = s;
      evm[9] = h;
      evm[20] = ezd;
      evm[17] = eze;
      evm[40] = fcz;
      evm[12] = E;
      evm[11] = base.O;
      evm[21] = ezf;
      evm[22] = t;
      evm[23] = ezg;
      evm[25] = ezh;
      evm[26] = J;
      evm[27] = X;
      evm[28] = m;
      evm[29] = ezi;
      evm[30] = y;
      evm[18] = B;
      evm[13] = ezs;
      evm[14] = financeCharge;
      evm[15] = ezr;
      evm[16] = L;
      evm[34] = c;
      evm[35] = O;
      evm[33] = ezj;
      evm[24] = Q;
      evm[19] = ezk;
      evm[6] = ezl;
      evm[41] = V;
      evm[42] = fcy;
      evm[43] = ((sAH)this).L;
      evm[44] = ((sAH)this).o;
      evm[45] = r;
      evm[8] = exw;
      evm[31] = ((sfW)this).F;
      evm[32] = ezo;
      evm[36] = ezp;
      evm[38] = p;
      evm[46] = ezm;
      evm[47] = ezn;
      evm[37] = ((sAH)this).f;
      evm[48] = ((sfW)this).L;
      evm[49] = balanceInHomeCurrency;
      evm[39] = creditAggregate;
    }
    /// <summary>
    /// A context that is not a gXU is ignored and leaves ((sAb)this).f as the base constructor left
    /// it.
    /// </summary>
    public sYt(object context, object parent) : base(parent) {
      if (context is gXU) {
        ((sAb)this).f = (gXU) context;
      }
      ac();
    }
    protected internal override void aL() {
      bool supported;
      // If S reports that 2.1 is not supported, aL throws sNc with code 752 and modifying the
      // invoice stops there.
      supported = ((sAb)this).S("2.1");
      if (!supported) {
        throw new sNc(752,"QBXMLVersion must be 2.1 or higher to modify invoices.");
      }
    }
    /// <summary>
    /// Each accessor from here down forwards to one field object: S reads J, F reads X, A reads
    /// financeCharge and w reads fcy.
    /// </summary>
    public string S() {
      string value;
      value = J.g();
      return value;
    }
    public string F() {
      string value;
      value = X.g();
      return value;
    }
    public int A() {
      int value;
      value = financeCharge.g();
      return value;
    }
    public bool w() {
      bool value;
      value = fcy.H();
      return value;
    }
    /// <summary>
    /// For exw, H is read by T() and written by j(string), while M is read by j() and written by
    /// x(string), so the getter and setter with the same name j touch different members.
    /// </summary>
    public string T() {
      string value;
      value = exw.H();
      return value;
    }
    public string j() {
      string value;
      value = exw.M();
      return value;
    }
    public string e() {
      string value;
      value = p.S();
      return value;
    }
    public szd v() {
      szd value;
      value = V.g();
      return value;
    }
    /// <summary>
    /// Returns the same collection that rf indexes for every "LineItems.*" key.
    /// </summary>
    public override szd zc() {
      szd value;
      value = fcz.g();
      return value;
    }
    public void g(int value) {
      financeCharge.l(value);
    }
    public void j(string value) {
      exw.H(value);
    }
    public void x(string value) {
      exw.M(value);
    }
    public void i(string value) {
      p.i(value);
    }
    protected internal override string rf(cPU request) {
      int index;
      bool matched;
      matched = request.T("LineItems.InventorySiteId");
      if (matched) {
        index = request.P();
        matched = request.T();
        if (matched) {
          return ((sYV)fcz.g()[index]).zB();
        } else {
          ((sYV)fcz.g()[index]).IJ(request.q());
        }
      } else {
        matched = request.T("LineItems.InventorySiteName");
        if (matched) {
          index = request.P();
          matched = request.T();
          if (matched) {
            return ((sYV)fcz.g()[index]).zp();
          } else {
            ((sYV)fcz.g()[index]).Ir(request.q());
          }
        } else {
          matched = request.T("LineItems.InventorySiteLocationId");
          if (matched) {
            index = request.P();
            matched = request.T();
            if (matched) {
              return ((sYV)fcz.g()[index]).v();
            } else {
              ((sAA)(sYV)fcz.g()[index]).i(request.q());
            }
          } else {
            matched = request.T("LineItems.InventorySiteLocationName");
            if (matched) {
              index = request.P();
              matched = request.T();
              if (matched) {
                return ((sAA)(sYV)fcz.g()[index]).e();
              } else {
                ((sYV)fcz.g()[index]).x(request.q());
              }
            } else {
              matched = request.T("LineItems.SerialNumber");
              if (matched) {
                index = request.P();
                matched = request.T();
                if (matched) {
                  return ((sYV)fcz.g()[index]).op();
                } else {
                  ((sYV)fcz.g()[index]).hg(request.q());
                }
              } else {
                matched = request.T("LineItems.LotNumber");
                if (matched) {
                  index = request.P();
                  matched = request.T();
                  if (matched) {
                    return ((sYV)fcz.g()[index]).or();
                  } else {
                    ((sYV)fcz.g()[index]).hj(request.q());
                  }
                } else {
                  matched = request.T("LineItems.OverrideUOMSetName");
                  if (matched) {
                    index = request.P();
                    matched = request.T();
                    if (matched) {
                      return ((sYV)fcz.g()[index]).P();
                    } else {
                      ((sYV)fcz.g()[index]).n(request.q());
                    }
                  } else {
                    matched = request.T("LineItems.OverrideUOMSetId");
                    if (matched) {
                      index = request.P();
                      matched = request.T();
                      if (matched) {
                        return ((sYV)fcz.g()[index]).A();
                      } else {
                        ((sYV)fcz.g()[index]).H(request.q());
                      }
                    } else {
                      // ResetRate and ResetRatePercent act only when both tests succeed and return
                      // no value. If the key matches but T() is false, the chain keeps testing the
                      // later keys and can end in base.rf.
                      matched = request.T("LineItems.ResetRate") && request.T();
                      if (matched) {
                        ((sYV)fcz.g()[request.P()]).Y();
                      } else {
                        matched = request.T("LineItems.ResetRatePercent") && request.T();
                        if (matched) {
                          ((sYV)fcz.g()[request.P()]).H();
                        } else {
                          matched = request.T("LineItems.Rate");
                          if (matched) {
                            index = request.P();
                            matched = request.T();
                            if (matched) {
                              return ((sYV)fcz.g()[index]).g();
                            } else {
                              ((sYV)fcz.g()[index]).Id(request.q());
                            }
                          } else {
                            matched = request.T("LineItems.RatePercent");
                            if (matched) {
                              index = request.P();
                              matched = request.T();
                              if (matched) {
                                return ((sYV)fcz.g()[index]).R();
                              } else {
                                ((sYV)fcz.g()[index]).Ia(request.q());
                              }
                            } else {
                              // Other belongs to the invoice itself, so it takes no line index.
                              matched = request.T("Other");
                              if (matched) {
                                matched = request.T();
                                if (matched) {
                                  return ezp.g();
                                } else {
                                  ezp.dy(request.q());
                                }
                              } else {
                                matched = request.T("LinkToTxnIdCount");
                                if (matched) {
                                  matched = request.T();
                                  if (matched) {
                                    // Concatenation turns the integer from p.A() into its decimal
                                    // text, for example 3 becomes "3".
                                    return "" + p.A() + "";
                                  } else {
                                    // Both LinkToTxnId keys write from request.w() instead of
                                    // request.q().
                                    p.v(request.w());
                                  }
                                } else {
                                  matched = request.T("LinkToTxnIdIndex");
                                  if (matched) {
                                    matched = request.T();
                                    if (matched) {
                                      return "" + p.F() + "";
                                    } else {
                                      p.g(request.w());
                                    }
                                  } else {
                                    // SetCreditAggregate is write-only; when T() is true the whole
                                    // test fails and the request goes to base.rf.
                                    matched = request.T("SetCreditAggregate") && !request.T();
                                    if (matched) {
                                      creditAggregate.dy(request.q());
                                    } else {
                                      return base.rf(request);
                                    }
                                  }
                                }
                              }
                            }
                          }
                        }
                      }
                    }
                  }
                }
              }
            }
          }
        }
      }
      // Every write branch and every reset falls through to here, so a write returns an empty
      // string.
      return "";
    }
  }

  /// <summary>
  /// sYV is an invoice line that keeps the inherited line fields and adds one LinkToTxn field,
  /// which zO appends as the last slot.
  /// </summary>
  sealed internal class sYV :
  sAf
 {
    private sHe linkToTxn;
    public sYV() {
      fs("InvoiceLine",1,1,2);
    }
    public sYV(string value) {
      fs("InvoiceLine",1,1,2);
      // The string form runs Iy and also stores the value into ((sAW)this).K, in addition to the
      // shared fs setup.
      Iy(value);
      ((sAW)this).K = value;
    }
    protected internal override void zO() {
      base.zO();
      // Unlike the invoice fields, this field is created with null as its first argument.
      this.linkToTxn = new sHe(null,"LinkToTxn","LinkToTxn",1,2,1);
      this.linkToTxn.K("6.0");
      ((sAV)this).A = 0;
      Q = new sAt[23];
      Q[((sAV)this).A++] = ewn;
      Q[((sAV)this).A++] = f;
      Q[((sAV)this).A++] = ewm;
      Q[((sAV)this).A++] = c;
      Q[((sAV)this).A++] = y;
      Q[((sAV)this).A++] = ewo;
      Q[((sAV)this).A++] = this.J;
      Q[((sAV)this).A++] = base.O;
      Q[((sAV)this).A++] = ewu;
      Q[((sAV)this).A++] = ewt;
      Q[((sAV)this).A++] = ((sAA)this).J;
      Q[((sAV)this).A++] = ews;
      Q[((sAV)this).A++] = U;
      Q[((sAV)this).A++] = ewq;
      Q[((sAV)this).A++] = ((sAA)this).H;
      Q[((sAV)this).A++] = ewr;
      Q[((sAV)this).A++] = ewv;
      Q[((sAV)this).A++] = C;
      Q[((sAV)this).A++] = p;
      Q[((sAV)this).A++] = W;
      Q[((sAV)this).A++] = eww;
      Q[((sAV)this).A++] = ewx;
      Q[((sAV)this).A++] = this.linkToTxn;
      // After the slots are filled, the four names used for lines, groups and their returned forms
      // are set.
      K("InvoiceLine");
      ((sAP)this).v("InvoiceLineGroup");
      ((sAP)this).i("InvoiceLineRet");
      ((sAP)this).g("InvoiceLineGroupRet");
    }
    /// <summary>
    /// These four overrides read and write only linkToTxn: zV and zG read g and R, and Im and II
    /// write l and R.
    /// </summary>
    public override string zV() {
      string value;
      value = linkToTxn.g();
      return value;
    }
    public override string zG() {
      string value;
      value = linkToTxn.R();
      return value;
    }
    public override void Im(string value) {
      linkToTxn.l(value);
    }
    public override void II(string value) {
      linkToTxn.R(value);
    }
  }

  /// <summary>
  /// sYW is a BarCode group with three fields; its tag methods return "&lt;BarCode&gt;" and
  /// "&lt;/BarCode&gt;" for both the opening and the closing pairs.
  /// </summary>
  sealed internal class sYW :
  sAV
 {
    internal sXY O;
    internal sHJ fdc;
    internal sHJ J;
    public sYW(object owner, string name, string xmlName, int mode, int access, int flags) : base(owner,name,xmlName,mode,access,flags) {
      this.O = new sXY(this,"","BarCodeValue","BarCodeValue",1,1,2);
      fdc = new sHJ(this,false,"AssignEvenIfUsed","AssignEvenIfUsed",1,1,2);
      this.J = new sHJ(this,false,"AllowOverride","AllowOverride",1,1,2);
      // Q has exactly three slots, so the three base.A++ stores fit only if A is 0 when the base
      // constructor returns.
      Q = new sAt[3];
      Q[base.A++] = this.O;
      Q[base.A++] = fdc;
      Q[base.A++] = this.J;
      K("12.0");
      b();
    }
    public override string zt() {
      string value = "<BarCode>";
      return value;
    }
    public override string zN() {
      string value = "</BarCode>";
      return value;
    }
    public override string zs() {
      string value = "<BarCode>";
      return value;
    }
    public override string zk() {
      string value = "</BarCode>";
      return value;
    }
    /// <summary>
    /// T(string) writes the BarCodeValue field O, while the overload T() reads fdc, so the two
    /// methods named T touch different fields.
    /// </summary>
    public void T(string value) {
      O.Y(value);
    }
    public void Y(bool value) {
      fdc.P(value);
    }
    public void D(bool value) {
      J.P(value);
    }
    public string A() {
      string value;
      value = O.g();
      return value;
    }
    public bool T() {
      bool value;
      value = fdc.H();
      return value;
    }
    public bool x() {
      bool value;
      value = J.H();
      return value;
    }
  }
}
