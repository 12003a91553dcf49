/*
 * Pairs an object type name with its XML content; l returns the XML and Clone gives a member-wise
 * copy.
 */
using System;

namespace rqo240H
{
internal sealed class GPT : System.ICloneable
{
public object Clone() {
object copy = this.MemberwiseClone ();
return copy;
}
private string xml = "";
private string objectType = "";
public GPT(): this("", "") {
}
public GPT(string type, string content) {
this.xml =content;
objectType =type;
}
public string l() {
string value = this.xml;
return value;
}
}
}
