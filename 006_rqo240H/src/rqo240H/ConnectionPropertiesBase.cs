using System.Collections.Generic;

namespace rqo240H {
/// <summary>
/// Base of a set of connection properties: reset all (d) or one (L), the names (B), existence (j),
/// get (R), set (L), display name (I) and export (Y). Names compare ignoring case (v).
/// </summary>
internal abstract class ConnectionPropertiesBase {
  protected static readonly System.StringComparer v = System.StringComparer.OrdinalIgnoreCase;

  public abstract void d();
  public abstract bool L(string propertyName);
  public abstract List<string> B();
  public abstract bool j(string propertyName);
  public abstract bool R(string propertyName, out object value);
  public abstract bool L(string propertyName, object value);
  public abstract string I(string propertyName);
  public abstract void Y(lVj properties);
}
}
