/*
 * Passes table listing and the per-table lookup on to a private KGh instance and returns its
 * results unchanged.
 */
namespace dro150Q {    
  internal class KGp : GA {
    private KGh t = new KGh();

    public override KhG<string> dH() {
      KhG<string> tables = t.dH();

      return tables;
    }
    
    public override string JN(string a, Uj b) {
      string method = t.JN(a, b);
      
      return method;
    }
  }
}
