using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.Management;

namespace rqo240H {
internal class GGu : GGG,ComponentWrapper {
public GGu() {}
public GGu(OperationContext input) {
OperationBase.ApplyConnectionSettings(input,this);
}
}
}
