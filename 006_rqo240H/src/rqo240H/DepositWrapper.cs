using System.Data.Common;
namespace rqo240H {
    /// <summary>
    /// A wrapper bound to a request.
    /// </summary>
    internal class DepositWrapper : DepositWrapperBase, ComponentWrapper {
        public DepositWrapper() {
        }
        /// <summary>
        /// Passes the request and this wrapper to OperationBase.ApplyConnectionSettings once the base constructor has set up the
        /// component with no listener.
        /// </summary>
        public DepositWrapper(OperationContext request) {
            OperationBase.ApplyConnectionSettings(request, this);
        }
    }
}
