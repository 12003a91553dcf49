/*
 * Keeps a list of ship-to addresses as AddressField items and renders the ones that hold a value.
 * A single enabled flag, false by default and set through C, is passed to each address through p.
 * This happens when AddItem creates an address and again on every ToXml call, so a later C call
 * still reaches existing items.
 */
using System.Transactions;
using System.Xml.XPath;
using rqo240H;

namespace rqo240H {
  internal sealed class ShipToAddressList : LineList {
    private bool enabled = false;
    public void C(bool value) {
      enabled = value;
    }

    internal ShipToAddressList(object parent, string name, string groupName, string retName, string groupRetName, int access1, int access2, int access3) : base(parent, name, groupName, retName, groupRetName, access1, access2, access3) {
      enabled = false;
    }
    public override void AddItem(string source) {
      if (T == null) T = new ItemList();
      AddressField address;
      address = new AddressField(V(), "", "ShipToAddress", "ShipToAddress", 1, 1, 2);
      address.p(enabled);
      address.h("12.0");
      ((QbField)address).SetMinModVersion("12.0");
      address.i(source, false);
      T.Add(address);
    }
    internal override string ToXml() {
      string s;
      int i;
      AddressField address;
      string s1;
      if (T == null) s1 = "";
      else {
        s = "";
        for (i = 0; i < T.Count; i++) {
          address = (AddressField)T[i];
          // Addresses added by x never get the flag when created, so this reassignment is what
          // gives them the current value.
          address.p(enabled);
          if (!address.HasValue()) continue;
          s += address.ToXml();
        }// end For
        s1 = s;
      }
      return s1;
    }
    public int l() {
      int i = T == null ? 0 : T.Count;
      return i;
    }
    public void x(int count) {
      if (T == null) T = new ItemList();
      // Same resize rule as the notes list: with 1 address, x(3) adds 2 empty ones and x(0)
      // truncates the list to none.
      int i = count - l();
      if (i < 0) {
        T.Truncate(count);
        return;
      }// else
      AddressField address;
      while (i > 0) {
        address = new AddressField(V(), "", "ShipToAddress", "ShipToAddress", 1, 1, 2);
        address.h("12.0");
        ((QbField)address).SetMinModVersion("12.0");
        T.Add(address);
        i--;
      }// end while
    }
  }
}
