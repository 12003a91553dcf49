using System.Collections.Generic;

namespace rqo240H {
/// <summary>
/// Base of a set of connection properties: reset all (ResetAll) or one (Reset), the names (Names), existence (Exists),
/// get (TryGet), set (Set), display name (GetDisplayName) and export (Export). Names compare ignoring case (NameComparer).
/// </summary>
internal abstract class ConnectionPropertiesBase {
  protected static readonly System.StringComparer NameComparer = System.StringComparer.OrdinalIgnoreCase;

  public abstract void ResetAll();
  public abstract bool Reset(string propertyName);
  public abstract List<string> Names();
  public abstract bool Exists(string propertyName);
  public abstract bool TryGet(string propertyName, out object value);
  public abstract bool Set(string propertyName, object value);
  public abstract string GetDisplayName(string propertyName);
  public abstract void Export(LookupTable properties);
}
}
