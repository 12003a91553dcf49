namespace rqo240H {
  internal class GGW:GGo, ComponentWrapper {
    public GGW() {
    }

    public GGW(OperationContext rows) {
      /// Subscribe to events
      lSy.cU(rows,this) ;
    }
  }
}
