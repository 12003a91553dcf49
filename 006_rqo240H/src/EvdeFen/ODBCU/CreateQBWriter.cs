using System;
using rqo240H;

namespace EvdeFen.ODBCU {
  /// <summary>
  /// The Item list entity of one item type (qbXML Item&lt;type&gt;Add/Query, ListDel): its type sets the request and
  /// response element names (ItemInventoryAddRq, ItemServiceRet…). Written for ItemAdd through CreateQBWriter.
  /// </summary>
  internal sealed class Item : GFM {
    internal string kind = "Service";

    internal GZx isActiveField;

    internal override string Zo() {
      return "Item" + kind;
    }

    public Item(object owner, object parent) : base(parent) {
      if (owner is lMD) {
        exq = (lMD) owner;
      }
      ZP();
    }

    protected internal override void ZP() {
      isActiveField = new GZx(this, true, "IsActive", "IsActive", 1, 1, 2);
      base.o = new GFZ[] {
        new GZu(this, "", "Id", "ListID", 2, 0, 2),
        new GZu(this, "", "TimeCreated", "TimeCreated", 2, 2, 0),
        new GZu(this, "", "TimeModified", "TimeModified", 2, 2, 0),
        new GZu(this, "", "EditSequence", "EditSequence", 2, 0, 2),
        new GZu(this, "", "Name", "Name", 0, 1, 2, 31),
        new GZu(this, "", "FullName", "FullName", 2, 2, 0),
        isActiveField,
        new GZn(this, "", "Parent", "ParentRef", 1, 1, 2) };
      eyx = base.o.Length;
    }
  }

  /// <summary>
  /// The Item wrapper (entity Item) bound to an operation context, in the form of the other wrappers (lMS):
  /// ItemAdd uses its lSc members (Sd batch mode, Hq request text, Sk config); AbstractExecute its fields and Add.
  /// </summary>
  internal class CreateQBWriter : lMD, lSc, IDisposable {
    internal Item client = null;

    public CreateQBWriter() {
      client = new Item(this, this);
    }

    public CreateQBWriter(llT settings) : this() {
      lSy.cU(settings, this);
    }

    public void Dispose() {
      if (client != null) {
        client.Dispose();
        client = null;
      }
    }

    public void Add() {
      try {
        client.Zn();
      } catch (GKa ex) {
        throw new Bqa(ex);
      }
    }

    public String Sk(String value) {
      try {
        return client.Hj(value);
      } catch (GKa ex) {
        throw new Bqa(ex);
      }
    }

    public String Hq() {
      return client.M();
    }

    public String HX() {
      return client.K();
    }

    public void SB(String value) {
      try {
        client.Xd(value);
      } catch (GKa ex) {
        throw new Bqa(ex);
      }
    }

    public void Sd(Int32 value) {
      try {
        client.y(value);
      } catch (GKa ex) {
        throw new Bqa(ex);
      }
    }

    public void SP(String value) {
      try {
        client.XI(value);
      } catch (GKa ex) {
        throw new Bqa(ex);
      }
    }

    public void Sv(String value) {
      try {
        client.hl(value);
      } catch (GKa ex) {
        throw new Bqa(ex);
      }
    }

    // No listener: the component's events end here.
    public virtual void a(Int32 level, String message) {
    }

    public virtual void tt(Int32 code, String message) {
    }

    public virtual void St(String text) {
    }

    public virtual void m(String text) {
    }

    public virtual void f(Byte[] certificate, String subject, String issuer, String status, bool[] accept) {
    }
  }
}
