/*
 * Time tracking wrapper whose context constructor applies connection settings from the operation
 * context, while the parameterless one keeps the base defaults.
 */
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.Management;

namespace rqo240H {
internal class TimeTrackingWrapper : TimeTrackingWrapperBase,ComponentWrapper {
public TimeTrackingWrapper() {}
public TimeTrackingWrapper(OperationContext input) {
OperationBase.ApplyConnectionSettings(input,this);
}
}
}
