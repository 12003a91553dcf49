namespace rqo240H {
  internal class GGW:GGo, ComponentWrapper {
    public GGW() {
    }

    public GGW(OperationContext rows) {
      /// Subscribe to events
      OperationBase.ApplyConnectionSettings(rows,this) ;
    }
  }
}
