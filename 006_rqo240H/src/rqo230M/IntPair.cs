/*
 * Holds two mutable public integers as a reference-type pair; a new pair starts at zero, zero.
 */
using System.Data.Common;
using System.Security.Cryptography.X509Certificates;
using System.IO.Compression;
using System.Net.Mail;

namespace rqo230M {
  internal sealed class IntPair
  {
    public int First;
    public int Second;
    public IntPair()
    {
    }
  }
}
