/*
 * Serializes a list of ControlSizer items as one element tagged with this type's Level of 49.
 * CreateChild supplies ControlSizer instances, so children built while decoding have that type.
 */
namespace Codec {
using System;
using System.IO;

internal sealed class ItemProcessor : ProtocolHandlerBase
{
  public ItemProcessor() : base()
  {
    Level = 49;
  }

  public override void WriteTo(ByteCursor target)
  {
    ByteCursor cursor = new ByteCursor();

    for (int index = 0; index < base.Items.ႳႠ(); index++)
    {
      // Any item of another type throws CodedException 222. Items before it were already written
      // to the scratch cursor, but nothing reaches target.
      if (!(base.Items.ႳႥ(index) is ControlSizer))
      {
        throw new CodedException(222, LoginInfo.DecodeString(1162234195, 2, '\u008E'));
      }

      ((ControlSizer) base.Items.ႳႥ(index)).WriteTo(cursor);
    }

    // The tag is set only after every child has been written.
    cursor.SetTag(Level);
    target.WriteElement(cursor.BuildEncoded());
  }

  protected internal override StreamDecoder CreateChild()
  {
    return new ControlSizer();
  }
  static ItemProcessor() {
    nsoftware.ZenviRio.EditUser.EnsureInitialized();
  }

  internal static string FormatNumber(long value, int toBase, char seedA, int seedB)
  {
    return Convert.ToString(value, toBase);
  }

  internal static bool ValuesEqual<T0, T1>(T0 first, T1 second,
   int seedA, char seedB)
  {
    // A null first argument throws NullReferenceException.
    return ((object) first).Equals(second);
  }

  internal static bool DirectoryExists<T0>(T0 path, short seedA, char seedB)
   where T0 : class
  {
    // Directory.Exists returns false for a null or invalid path instead of throwing.
    return Directory.Exists((string) (object) path);
  }
}
}
