/*
 * sYP is a collection of sYY entries whose shared flag O marks assembly lines rather than group
 * lines. P sets that flag and, through U and A, the element names that go with it. zE copies the
 * current flag into every entry before the base builds the output.
 */
using rqo230M;

namespace rqo230M {
  sealed internal class sYP :
  sAN
 {
   internal bool O = false;
    // constructors
    internal sYP(object owner, string name, string groupName, string retName, string groupRetName, int mode, int access, int flags) : 
      base(owner,name,groupName,retName,groupRetName,mode,access,flags) 
    {
    }
    public override void dE(string value) {
      // Each new entry is given the flag as it stands when the entry is added.
      base.O.Add(new sYY(value, O));
    }
    internal override string zE() {
      // Re-applying w() here means a call to P made after entries were added still takes effect on
      // every entry at output time.
      for (int index = 0; index < base.O.Count; index++) {
        ((sYY)base.O[index]).l(w());
      }
      return base.zE();
    }
    public bool w() {
      bool value = O;
      return value;
    }
    public void P(bool isAssembly) {
      // false selects the "ItemGroupLine" names and true selects "ItemInventoryAssemblyLine".
      bool isGroup = !isAssembly;
      if (isGroup) {
        U("ItemGroupLine");
        A("ItemGroupLine");
      } else {
        U("ItemInventoryAssemblyLine");
        A("ItemInventoryAssemblyLine");
      }
      O = isAssembly;
    }
    internal void F(sNP source, bool isAssembly) {
      // P runs before F(source), so the element names and the flag are set before the source is
      // applied.
      P(isAssembly);
      F(source);
    }
  }
}
