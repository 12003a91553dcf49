/*
 * Picks a concrete codec by name: Create compares the name with two strings from decoding helpers
 * and builds a KeyBuilder or EncodingProvider from the optional parameter, throwing for any other
 * name, while subclasses implement CreateResult and CreateSource.
 */
namespace Hashing
{
internal abstract class Codec
{
public abstract Item CreateResult(ConnectionBase p0);
public abstract OwnerRecord CreateSource(ConnectionBase p0);
protected string algorithm = null;
protected Codec(string name)
{
algorithm = name;
}

public static Codec Create(string name)
{
// Forwards a null parameter to the two-argument overload.
object codec = Create(name, null);
return (Codec)codec;
}

public static Codec Create(string name, string parameter)
{
object codec = null;
if (MessageDecoder.ValuesEqual<string, string>(name, AlgorithmInitializer.Ⴍ(1728600306, typeof(NativeBindings.ReadFn), null, 1), 851, 829))
{
codec = new KeyBuilder(parameter);
}
else if (MessageDecoder.ValuesEqual<string, string>(name, CbcCipher.DecodeString(4, 'Þ', 1103843624), 928, 974))
{
codec = new EncodingProvider(parameter);
}
else
{
// Names that match neither case throw, with the parameter appended to the message.
throw new System.Exception(StringTable.DecodeString(1, null, 730697514) + parameter);
}
return codec as Codec;
}

[System.Security.SecuritySafeCritical]
static Codec()
{
ControlPropertySetters.HookResourceResolve();
}

}
}
