/*
 * Makes this object's text by passing itself and h to another object.
 */
using System.Runtime;
using System.Security.Cryptography;
using System.Web;
using ABM8ut;
namespace rqo240H
{
 internal class RF:RS
 {
  internal int h=1;
  internal RF()
  {}
  public override string ToString()
  {
// A new one is built on each call, so the current h is used.
var renderer=new RD(this,h);
return renderer.ToString();
 }
}
}
