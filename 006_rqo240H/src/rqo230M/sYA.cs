/*
 * sYA is a collection whose dE wraps each incoming string in an sXs and appends it to O. zE builds
 * its text by joining each entry's x() in insertion order, and yields "" when O is empty.
 */
using rqo230M;

namespace rqo230M {
  sealed internal class sYA :
  sAN
 {
    internal sYA(object owner, string name, string groupName, string retName, string groupRetName, int mode, int access, int flags) : 
      base(owner,name,groupName,retName,groupRetName,mode,access,flags) 
    {
    }
    public override void dE(string value) {
      O.Add(new sXs(value));
    }
    internal override string zE() {
      string result = "";
      for (int index = 0; index < O.Count; index++) {
        result += ((sXs)O[index]).x();
      }
      return result;
    }
  }
}
