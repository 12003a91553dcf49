/*
 * Concrete, sealed subtype of RecordBase whose constructor passes its id and name unchanged to the
 * base constructor.
 */
using System.ServiceProcess;
using System.Runtime.Remoting;
using System.Runtime.Remoting.Channels;

namespace App.QuickBooks.CreditCardCredit {
  internal sealed class NamedRecord : RecordBase {

    public NamedRecord(int id, string name) : base(id, name) {
    }
  }
}
