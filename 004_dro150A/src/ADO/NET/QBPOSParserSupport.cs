using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;
using rqo240H;

namespace ADO.NET
{
/// <summary>
/// A path on disk: whether it exists, and whether it is a file.
/// </summary>
internal sealed class FileEntry
{
  private string path;
  public FileEntry(string path)
  {
    this.path = path;
  }
  public bool Exists()
  {
    return File.Exists(path) || Directory.Exists(path);
  }
  public bool IsFile()
  {
    return File.Exists(path);
  }
}
/// <summary>
/// Reads a file.
/// </summary>
internal sealed class FileInput : FileStream
{
  public FileInput(string path) : base(path, FileMode.Open, FileAccess.Read)
  {
  }
}
/// <summary>
/// Collects bytes and gives them back as text.
/// </summary>
internal sealed class ByteBuffer : MemoryStream
{
  public string ToText()
  {
    return StringHelpers.FromUtf8Bytes(ToArray());
  }
}
internal static class TextUtil
{
  public static string ToHex(byte[] data)
  {
    return BitConverter.ToString(data).Replace("-", "");
  }
}
internal static class RandomUtil
{
  public static byte[] NextBytes(int count)
  {
    byte[] data = new byte[count];
    new RNGCryptoServiceProvider().GetBytes(data);
    return data;
  }
}
/// <summary>
/// The providers registered when their settings load: the driver's operation lookup (ExecutorBase.registry) finds their
/// operations, and the language service it hands on carries what their query item works out.
/// </summary>
internal static class ProviderRegistry
{
  public static void Register(QBPOSProviderItem provider)
  {
    ExecutorBase.registry.Register(provider.Operations, provider.QueryItems);
  }
}
/// <summary>
/// The QuickBooks POS provider: its operations (QBPOSProviderSettings.Operations) and its query item factory.
/// </summary>
internal sealed class QBPOSProviderItem
{
  public ValueMap<string, Type> Operations = QBPOSProviderSettings.Operations;
  public QueryItemFactory QueryItems = new dro150A.QBPOSQueryItemFactory();
}
}
