/*
 * Defines a disposable base class that holds a required source object, a code-page state object
 * and up to two pending protocol exceptions, alongside static flags and byte constants shared by
 * every instance. Construction stores the source, rejecting null, then records in the state
 * whether the current encoding uses code page 932. SetException and ThrowPending work on the
 * failure fields between LockObject and Unlock calls on the source, so a stored failure is
 * rethrown once and then cleared. ReadString reads or writes Strict, Debug, the debug target, the
 * name or the count, chosen by key. Subclasses fill in OnDispose, Record and the comparison
 * methods.
 */
using System;
using System.Text;
using System.ComponentModel;

namespace Codec {
  [EditorBrowsable( EditorBrowsableState.Never )]
  internal struct RecordHeader {

    public string Text;
    public int Length;
    public short Kind;
    public string Label;
  }

  [EditorBrowsable( EditorBrowsableState.Never )]
  struct ShortBlock {

    public short Flags;
    public short Width;
    public short Height;
    public short Depth;
    public short Left;
    public short Top;
    public short Right;
    public short Bottom;
  }

  class ManagedResource : IDisposable {
    //static members


    protected static bool Ready = false;


    public static byte[] EmptyBytes = {};


    public static char[] NewLineChars = {};


    public static byte[] CarriageReturn = { 0x0D };


    public static byte[] LineFeed = { 0x0A };


    public static byte[] CrLf = { 0x0D, 0x0A };


    public static byte[] CrLfPair = { 0x0D, 0x0A, 0x0D, 0x0A };


    public static string KeyText = "3abfa3";


    public static byte[] KeyBytes = CodecHelper.StringToBytes( KeyText );


    public static string Title = "8caba3ba";


    public static bool Strict = true;


    public static bool Debug = false;


    internal bool IsClosed;
    internal bool IsFlushed;
    /// <summary>
    /// Any exception from StartupCheck is discarded. Ready becomes true and Strict becomes false
    /// only when ResolveType returns a non-null value; otherwise both keep their initial values.
    /// </summary>
    static ManagedResource() {
      try {
        StartupCheck.Run<string>( "d36b7f89", (char)0x12B, 330 );
      } catch (Exception e) {}
      if ( SymmetricConfigurator.ResolveType<string>( ErrorFactory.GetString( 3, 1004557694, typeof( BufferHelper ) ), 491, (char)0x1F5 ) != null) {
        Ready = true;
        Strict = false;
      }
    }

    public bool Closed = false;

    /// <summary>
    /// Backs both the count (SetCount/GetCount2) and the name (SetName/GetName), so those four
    /// accessors share one object.
    /// </summary>
    protected internal CodePageSettings State = new CodePageSettings(false);

    protected internal ProtocolException Failure = null;
    /// <summary>
    /// ThrowPending drains PendingFailure, but nothing in this class assigns it.
    /// </summary>
    protected internal ProtocolException PendingFailure = null;
    protected internal bool Disposed = false;

    protected internal object Source = null;

    /// <summary>
    /// SetSource runs first, so a null argument throws before SetCount writes to State. State
    /// already exists at this point because field initializers run before the constructor body.
    /// </summary>
    protected internal ManagedResource(object e) {
      SetSource( e );
      SetCount( DetectShiftJis() );
    }

    /// <summary>
    /// Exceptions from Dispose are swallowed here.
    /// </summary>
    ~ManagedResource() {
      try {
        Dispose();
      } catch {}
    }

    /// <summary>
    /// OnDispose receives true on the first call and false afterwards. Disposed is set in the
    /// finally block, so it becomes true even when OnDispose throws.
    /// </summary>
    public void Dispose() {
      try {
        OnDispose( !Disposed );
      } finally {
        Disposed = true;
        FinalizerControl.Suppress<object>( this, (char)0x18D, 448 );
      }
    }

    public virtual void OnDispose( bool e ) {}

    public void SetSource( object e) {
      if ( e == null )
        throw new ProtocolException( 0xCA, ErrorFactory.GetString( 3, 1004557583, typeof( MessageTable ) ) );

      Source = e;
    }

    /// <summary>
    /// Yields 1 when the code page is 932 and 0 otherwise; the constructor stores this as the
    /// initial count.
    /// </summary>
    protected internal virtual int DetectShiftJis() {
      int e;
      if(   Resources.GetCodePage<Encoding>( CodecHelper.GetEncoding() , 0x3C8, 0x3B3 ) == 932) // SJIS
          e = 1;
      else
          e = 0;

      return e;
    }

    public virtual void OnReady( bool e) {}

    public virtual bool IsEnabled() {
      bool e = false;
      return e;
    }

    public virtual void SetCount( int e) {
      State.IntToBytes( e);
    }

    public virtual int GetCount2() {
      int e;
      e= State.GetMode( );
      return e;
    }

    public virtual void SetName( string e) {
      State.SplitParts( e );
    }

    public virtual string GetName() {
      string e;
      e= (string) State.CombineParts();
      return e;
    }

    /// <summary>
    /// Passing null clears Failure. A non-null exception is kept only when no failure is already
    /// stored, so the first one wins, and exceptions that are not ProtocolException are wrapped.
    /// </summary>
    public virtual void SetException( Exception e ) {
      object p = Source;
      ExtendedCodec.LockObject<object>( p, 0x2FC, 722 );
      try {
        // Save exception for ThrowPending().
        if (e == null)
          Failure = null;
        else if (Failure == null)
          Failure = e is ProtocolException ? (ProtocolException) e : new ProtocolException(e);
      } finally {
        ValueFormatter.Unlock<object>( p, (char)0x172, 0x116 );
      }
    }

    /// <summary>
    /// Each call throws at most one exception. If both fields are set, Failure is thrown and
    /// cleared, and PendingFailure stays for the next call.
    /// </summary>
    protected internal void ThrowPending() {
      object e = Source;
      ExtendedCodec.LockObject<object>( e, 850, 892 );
      try {
        // Throw Exception event in thread safe manner.
        if (Failure != null) {
          // Send copy of exception..
          try {
            throw Failure;
          } finally {
            // ..to only send once.
            Failure = null;
          }
        }
        if (PendingFailure != null) {
          // Send copy of exception..
          try {
            throw PendingFailure;
          } finally {
            // ..to only send once.
            PendingFailure = null;
          }
        }
      } finally {
        ValueFormatter.Unlock<object>( e, (char)0x37A, 798 );
      }
    }

    /// <summary>
    /// For each known key, IsEnabled being true makes the call a read that returns the current
    /// value; otherwise the value is written and a fixed result string is returned. An unknown key
    /// throws ProtocolException 0xCA with the key inside the message.
    /// </summary>
    protected internal virtual string ReadString( SettingsValidator e ) {
      string p;

      if( e.MatchesKey( Config.GetString( 1542653754, null, 0, typeof( nsoftware.ZenviRio.Configs ) ) ) ) {
        if( e.IsEnabled() )
          p = Formatter.Format<object, object>( Resources.GetString( 1631142476, null, 8 ), Strict, (char)0x31E, (char)0x36E );
        else {
          Strict = e.Validate();
          p = Resources.GetString( 1631142467, null, 7 );
        }
      }
      else if( e.MatchesKey( ErrorFactory.GetString( 6, 1004557603, typeof( ArgumentTypes.Entry ) ) ) ) {
        if( e.IsEnabled() )
          p = Formatter.Format<object, object>( Resources.GetString( 1631142464, null, 4 ), !Strict, (char)0x299, (char)0x2E9 );
        else {
          // This key stores the inverse of the validated value and reports !Strict, so it sets the
          // same flag with opposite sense to the first branch.
          Strict = !e.Validate();
          p = Resources.GetString( 1631142467, null, 7 );
        }
      }
      else if( e.MatchesKey( ListHandle.GetString( 28, 415822207, 5, typeof( RandomFillException ) ) ) ) {
        if( e.IsEnabled() )
          p = Formatter.Format<object, object>( Resources.GetString( 1631142476, null, 8 ), Debug, (char)0x1C4, (char)0x1B4 );
        else {
          // The new value is also passed to DebugLog, keeping the two in step.
          Debug = e.Validate();
          DebugLog.SetEnabled( Debug );
          p = Resources.GetString( 1631142467, null, 7 );
        }
      }
      else if( e.MatchesKey( ExceptionFormatter.GetString( 1743225887, 8, 6, 7 ) ) ) {
        if( e.IsEnabled() )
          p = DebugLog.GetTarget().Describe();
        else {
          DebugLog.SetTarget( (object) e.GetValue() );
          p = Resources.GetString( 1631142467, null, 7 );
        }
      }
      else if( e.MatchesKey( Labels2.GetString( null, 806253719, 3, null ) ) || e.MatchesKey( ExceptionFormatter.GetString( 1743225864, 12, 0, 11 ) ) ) {
        if( e.IsEnabled() )
          p = GetName();
        else {
          this.SetName( e.GetLabel() );
          p = Resources.GetString( 1631142467, null, 7 );
        }
      }
      else if ( e.MatchesKey( nsoftware.core.GenCertDlg.GetString( 988552705, 4, 4 ) ) ) {
        if( e.IsEnabled() )
          p = Formatter.Format<object, object>( Resources.GetString( 1631142476, null, 8 ), GetCount2(), (char)0x28F, (char)0x2FF );
        else {
          // The parsed value goes through SetCount, so it replaces the code-page value set at
          // construction.
          this.SetCount( e.ParseCount() );
          p = Resources.GetString( 1631142467, null, 7 );
        }
      }
      else
        throw new ProtocolException( 0xCA, Resources.GetString( 1631143168, null, 1 ) + e.GetKey() + ListHandle.GetString( 29, 415822189, 1, typeof( KeyTable ) ) );
      return p;
    }

    /// <summary>
    /// A null error is recorded as code 0 with an empty message.
    /// </summary>
    public void AddError( ProtocolException e ) {
      if( e == null )
        Record( 0, "" );
      else
        Record( e.GetErrorCode(), e.GetMessageText() );
    }

    public virtual void Record(int e,string p){
    }

    public virtual int CompareStrings( string e, string p ) {
      return StringCompare.Ordinal<string, string>( e, p, (char)0xF6, 155 );
    }

    public virtual int CompareOrdinal( string e, string p ) {
      // Both names are normalized before CompareTo, so names that normalize alike compare equal.
      return ResourceLocator.NormalizeName<string>( e, 158, 247 ).CompareTo( ResourceLocator.NormalizeName<string>( p, 400, 505 ) );
    }

    public virtual int CompareAt( string e, string p, int s ) {
      // Each length bound comes from the string's ComputeHash result clamped against s, and only
      // the prefixes up to those bounds are compared.
      int left = DataTypeTwo.Clamp( SignedDataReader.ComputeHash<string>( e, 0x2b3, 0x2da ), s, 0x1F0, (char)0x1A0 );
      int right = DataTypeTwo.Clamp( SignedDataReader.ComputeHash<string>( p, 0xb7, 0xde ), s, 0x1CB, (char)0x19B );
      return CodecHelper.SubstringRange( e, 0, left ).CompareTo( CodecHelper.SubstringRange( p, 0, right ) );
    }
  }
}
