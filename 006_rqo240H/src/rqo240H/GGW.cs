namespace rqo240H {
  internal class GGW:GGo, lSc {
    public GGW() {
    }

    public GGW(OperationContext rows) {
      /// Subscribe to events
      lSy.cU(rows,this) ;
    }
  }
}
