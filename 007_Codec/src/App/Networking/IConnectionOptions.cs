/*
 * Declares three internal contracts: a wide option set of paired getters and setters plus
 * stream-style write, read and record methods, a sink for requests, logs and attachments, and an
 * extended sink that adds notification, dialog and transfer calls. Only signatures are given, so
 * each implementer decides the behavior.
 */
namespace App.Networking {
  internal interface IConnectionOptions {
    object GetPayload();
    void SetPayload(object value);
    string GetLabel();
    void SetLabel(string value);
    int GetIndex();
    void SetIndex(int value);
    string GetTitle();
    void SetTitle(string value);
    int GetPriority();
    void SetPriority(int value);
    /// <summary>
    /// IsCompressed is read-only here: unlike the neighbouring flags it has no matching setter, so
    /// implementers choose how the value is produced.
    /// </summary>
    bool IsCompressed();
    bool IsEncrypted();
    void SetEncrypted(bool value);
    bool IsBinary();
    void SetBinary(bool value);
    long GetSize();
    void SetSize(long value);
    bool IsHidden();
    void SetHidden(bool value);
    bool IsLocked();
    void SetLocked(bool value);
    bool IsSealed();
    void SetSealed(bool value);
    int GetOffset();
    void SetOffset(int value);
    bool IsDirty();
    void SetDirty(bool value);
    int GetCount();
    void SetCount(int value);
    bool IsReady();
    void SetReady(bool value);
    bool IsActive();
    void SetActive(bool value);
    int GetDepth();
    void SetDepth(int value);
    bool IsOpen();
    void SetOpen(bool value);
    bool IsValid();
    void SetValid(bool value);
    bool IsSynced();
    void SetSynced(bool value);
    int GetWidth();
    void SetWidth(int value);
    int GetHeight();
    void SetHeight(int value);
    int GetMode();
    void SetMode(int value);
    int GetFlags();
    void SetFlags(int value);
    byte[] GetData();
    void SetData(byte[] value);
    int GetTimeout();
    void SetTimeout(int value);
    bool CanRetry();
    void SetCanRetry(bool value);
    bool IsStreaming();
    void SetStreaming(bool value);
    bool IsSecure();
    void SetSecure(bool value);
    bool IsCached();
    void SetCached(bool value);
    bool IsConnected();
    void SetConnected(bool value);
    void Reset();
    void SetTracing(bool value);
    void ConfigureOptions(bool first, bool second);
    /// <summary>
    /// WriteBytes, WriteRange and WriteBlock take the same array with growing parameter lists,
    /// adding an offset and count, then a flags integer.
    /// </summary>
    void WriteBytes(byte[] data);
    void WriteRange(byte[] data, int offset, int count);
    void WriteBlock(byte[] data, int offset, int count, int flags);
    int GetAvailable();
    void ReadInto(byte[] buffer);
    void Flush();
    /// <summary>
    /// SetStream and GetStream pair over an ISecureChannel, the only members here typed to that
    /// interface.
    /// </summary>
    void SetStream(ISecureChannel channel);
    ISecureChannel GetStream();
    void Close();
    /// <summary>
    /// AddRecord, InsertRecord and UpdateRecord each take a CryptoException as the record object.
    /// </summary>
    void AddRecord(CryptoException record);
    void InsertRecord(CryptoException record);
    void WriteWithFlag(byte[] data, bool flag);
    void UpdateRecord(CryptoException record);
    void Release();
    void WriteAt(int position, byte[] data);
  }

  internal interface IRecordSink {
    void SendRequest(string first, string second, string third, string[] values, bool flag);
    void LogMessage(string message);
    void LogEvent(int code, string first, string second);
    void SaveAttachment(byte[] data, string first, string second, string third, string fourth, string fifth, bool[] flags);
    void ReportErrors(string[] errors);
  }

  /// <summary>
  /// Implementing this interface also requires the five IRecordSink members, so an extended sink
  /// can be passed wherever an IRecordSink is expected.
  /// </summary>
  internal interface IExtendedRecordSink : IRecordSink {
    void NotifyProgress(int value, string text);
    void NotifyStatus(string text, int value, string detail);
    void SendNotice(int code, string text);
    void RaiseAlert(int code, string text);
    void ShowMessage(string text);
    void SendBinary(string name, byte[] data);
    void Acknowledge(string text);
    void ShowDialog(string first, string second, string third, int value, string fourth, int other, bool[] flags);
    void SendPayload(string first, string second, byte[] data, bool[] flags);
    void SendFile(string first, string second, byte[] data);
    void Warn(string text);
    void SendStatusReport(string text, int v1, int v2, int v3, int v4, int v5, int v6, int v7, bool[] flags);
    void Notify(string text);
  }
}
