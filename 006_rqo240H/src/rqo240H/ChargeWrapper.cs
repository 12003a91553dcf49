namespace rqo240H {
  internal class ChargeWrapper:ChargeWrapperBase, ComponentWrapper {
    public ChargeWrapper() {
    }

    public ChargeWrapper(OperationContext rows) {
      /// Subscribe to events
      OperationBase.ApplyConnectionSettings(rows,this) ;
    }
  }
}
