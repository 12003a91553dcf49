/*
 * Keeps a worker's settings and lifecycle state on top of TextBufferBase and exposes them by name
 * through ReadField, which either formats a current value or assigns a new one, depending on the
 * request. Construction sets defaults and then calls OnClose, whose end flag depends on whether a
 * provider type can be found by reflection. RunCycle and SwapWorker track the current thread and
 * append each replaced one to chainState.Source. Shared state is guarded by locking the base
 * class's state object, and Execute records errors through CaptureError instead of throwing them.
 */
using System;
using System.Net.Sockets;
using System.Reflection;
using System.Threading;

using nsoftware.ZenviRio;

using Codec;

namespace Codec
{
internal class WorkerTask : TextBufferBase
{

  /// <summary>
  /// Set once by the static constructor; it is the fallback argument to OnClose when the first
  /// attempt in the instance constructor throws.
  /// </summary>
  private static bool initialized;
  internal static String[] LookupNames;
  
  /* #region Property Declarations */
   protected internal SettingsLoader Loader;

  /// <summary>
  /// A value of zero makes UpdateElapsed store 0 instead of a timestamp.
  /// </summary>
  protected internal int Limit;
  protected internal long Elapsed;
   protected internal bool IsEnabled;
   /// <summary>
   /// ReadField only ever assigns 1 or 1000 here, and it reports true only for 1.
   /// </summary>
   protected internal int PollInterval;

   protected internal Thread Worker;

   protected internal bool CancelRequested;
   private bool active;
   private bool atEnd;
   private FileWriter fileWriter;
   private String title;
   
   private String filePath;

   /// <summary>
   /// Source collects the threads replaced in SwapWorker, HasValue backs the option flag and Text
   /// backs the state name.
   /// </summary>
   private ChainedDecoder.ChainState chainState;
  /* #endregion */

  /* #region Fields */

   internal int Retries;
   internal int Version;

  /* #endregion Fields */
  

  /* #region Construction */
  
  static WorkerTask()
  {
    nsoftware.ZenviRio.EditUser.EnsureInitialized();
    initialized = true;
    LookupNames = new String[] {
      EnumHelper.DecodeString(null, 1536492348, null, 1),
      StringTables.DecodeString(1L, 1978553613, 1, 6),
      EnumHelper.DecodeString(null, 1536492341, null, 3)
    };
  }
  
  internal WorkerTask(Object e) : base(e)
  {
    
    Loader = null;
    Limit = 0;
    Elapsed = 0;
    IsEnabled = false;
    PollInterval = 1000;
    Worker = null;
    // initialize properties to default values
    
    chainState.Source = new TrackedArrayList();
    CancelRequested = false;
    active = true;
    atEnd = false;
    
    chainState.HasValue = true;
    
    chainState.Text = CertificateSaveDialog.DecodeString(23, 1902181544, 5);
    
    fileWriter = null;
    
    title = CertificateSaveDialog.DecodeString(23, 1902181549, 0);
    
    filePath = CertificateSaveDialog.DecodeString(18, 1902181550, 3);
    
    // If the first OnClose attempt throws, the inner catch falls through to OnClose(initialized).
    // A CodedException from that fallback is ignored, so construction still completes.
    try 
    {
	    try 
	    {
		    OnClose(StreamParser.GetSyncContext(403, 479) != null);
		    return;
	    } 
	    catch (Exception) 
	    {
	    }
	    
	    OnClose(initialized);
    }
    catch (CodedException)
    {
    }
    
  }
  
  /* #endregion */
  
  /* #region Methods */

  protected internal void SetActive(bool e)
  {
    active = e;
  }
  
  protected internal bool GetActive()
  {
    return active;
  }
  
  protected internal void SetCancelRequested(bool e)
  {
    CancelRequested = e;
  }
  
  protected internal bool GetCancelRequested()
  {
    return CancelRequested;
  }
  
  internal void RunCycle()
  {
  	// Does nothing while active is false, so SetActive(false) leaves Worker unchanged.
  	if (active) 
  	{
		SwapWorker(NetworkHelper.GetThread());
	}
  }
  
  internal void SwapWorker(Thread e)
  {
  	
  	// The outgoing thread, which is null on the first swap, is appended only when the thread
  	// actually changes. Passing the same thread twice appends nothing.
  	if (Worker != e) 
  	{
  	
    	chainState.Source.AddItem(Worker);
    	
  	}
  	
    
    Worker = e;
  }
  
  public String GetTitle()
  {
    return title;
  }

  public void SetTitle(String e)
  {
    title = e;
  }
  
  
  
  public String GetFilePath()
  {
	return filePath;
  }

  public void SetFilePath(String e)
  {
    
    filePath = e;
    
  }
  
  
  /// <summary>
  /// Acts as a named get/set. When e.IsActive(), the matching branch returns a label joined with
  /// the current value. Otherwise it assigns from e.CheckAccess() or e.GetRawString() and falls to
  /// the shared return at the end. Names that match no branch go to base.ReadField.
  /// </summary>
  protected internal override String ReadField(ProtectedValue e)
  {
    if (e.MatchesValue(NativeStrings.DecodeString(8, 818729637, typeof(FileEntry))))
    {
    	if (e.IsActive())
    	{
    		return NetworkInterop.ConcatPair<object, object>(CertificateSaveDialog.DecodeString(28, 1902181547, 6), GetEnabled(), '\u0143', '\u0176');
    	}
    	
    	this.SetEnabled(e.CheckAccess());
    }
    else if (e.MatchesValue(StringDecoder.DecryptString(null, 1, 1527738628)))
    {
    	if (e.IsActive())
    	{
    		return NetworkInterop.ConcatPair<object, object>(CertificateSaveDialog.DecodeString(21, 1902181546, 7), GetActive(), '\u0348', '\u037D');
    	}
    	
    	this.SetActive(e.CheckAccess());
    }
    else if (e.MatchesValue(LoginInfo.DecodeString(1162233409, 8, '\u00E7')))
    {
    	if (e.IsActive())
    	{
    		return NetworkInterop.ConcatPair<object, object>(CertificateSaveDialog.DecodeString(11, 1902181549, 0), GetCancelRequested(), '\u0124', '\u0111');
    	}
    	
    	SetCancelRequested(e.CheckAccess());
    }
    else if (e.MatchesValue(ErrorText.DecodeString(null, 8, '\u00B9', 1841367779)))
    {
    	if (e.IsActive())
    	{
    		return NetworkInterop.ConcatPair<object, object>(CertificateSaveDialog.DecodeString(20, 1902181548, 1), PollInterval == 1, '\u037D', '\u0348');
    	}
    	
    	// True gives 1 and false gives 1000. A read compares with 1, so a value set elsewhere, say
    	// 500, reads back as false.
    	PollInterval = e.CheckAccess() ? 1 : 1000;
    }
    else if (e.MatchesValue(CertificateSaveDialog.DecodeString(3, 1902179706, 0)))
    {
    	if (e.IsActive())
    	{
    		return NetworkInterop.ConcatPair<object, object>(CertificateSaveDialog.DecodeString(0, 1902181546, 7), IsAtEnd(), '\u00CE', '\u00FB');
    	}
    	
    	// Writing goes through OnClose, so writing true can read back false from IsAtEnd when the
    	// provider is found.
    	OnClose(e.CheckAccess());
    }
    else if (e.MatchesValue(ErrorFormatter.DecodeString(null, 915544015, 7)))
    {
    	if (e.IsActive())
    	{
    		return GetStateName();
    	}
    	
    	this.SetStateName(e.GetRawString());
    }
    else if (e.MatchesValue(ErrorText.DecodeString(null, 5, '\u0099', 1841367798)))
    {
    	if (e.IsActive())
    	{
    		return NetworkInterop.ConcatPair<object, object>(CertificateSaveDialog.DecodeString(26, 1902181551, 2), IsOptionEnabled(), '\u023D', '\u0208');
    	}
    	
    	SetOptionEnabled(e.CheckAccess());
    }
    else if (e.MatchesValue(EnumHelper.DecodeString(null, 1536492375, null, 5)))
    {
    	if (e.IsActive())
    	{
    		return GetTitle();
    	}
    	
    	SetTitle(e.GetRawString());
    }
    else if (e.MatchesValue(NativeStrings.DecodeString(3, 818729628, typeof(RsaKeyLoader))))
    {
    	if (e.IsActive())
    	{
    		return GetFilePath();
    	}
    	
    	SetFilePath(e.GetRawString());
    }
    else 
    {
    	
    	return base.ReadField(e);

    }
    
    // Every successful assignment returns this same fixed string.
    return CertificateSaveDialog.DecodeString(26, 1902181548, 1);

  }

  public virtual void SetEnabled(bool e)
  {
    IsEnabled = e;
  }
  
  public virtual bool GetEnabled()
  {
    return IsEnabled;
  }

  public void SetStateName(String e)
  {
    chainState.Text = (String)e;
  }
  
  public String GetStateName()
  {
    return (String)chainState.Text;
  }

  public virtual void SetLimit(int e)
  {
    // The Limit change and the DisposeValue call happen under the same lock on state.
    lock(state) 
    {
      Limit = e;
      NetworkHelper.DisposeValue(state);
    }
  }
  
  public bool IsOptionEnabled()
  {
    return chainState.HasValue;
  }
  
  public void SetOptionEnabled(bool e)
  {
    
    chainState.HasValue = e;
    
  }
  
  internal void Shutdown()
  {
    
    lock(state) 
    {
      // RunCycle swaps the worker only if active is also true.
      if (CancelRequested) 
      {
		RunCycle();
	  }

      this.UpdateElapsed();

      // Cleared inside the lock, after Elapsed has been refreshed.
      pendingError = null;
    }

  }
  internal virtual void UpdateElapsed()
  {
    // For example, a Limit of 0 gives an Elapsed of 0, while any other Limit stores the current
    // Unix time in milliseconds.
    Elapsed = Limit == 0 ? 0 : ChannelHelpers.UnixTimeMilliseconds();
  }
  
  public virtual void Run()
  {
    this.Execute();
  }

  internal virtual void Execute()
  {
    lock(state) 
    {
      // Records a CodedException with code 301 through CaptureError instead of throwing it here.
      this.CaptureError(new CodedException(301, StringTables.DecodeString(5L, 1978553660, 6, 6)));
      
      NetworkHelper.DisposeValue(state);
    }
  }
  
  
  private Object LoadProvider()
  {
  	
  	Object result = null;
  	
  	System.Version version = (System.Version)CharMapper.GetVersion(826, '\u0358');
  	
  	// The major and minor parts of the version are placed between fixed string pieces to form the
  	// type name, so the type looked up changes with the version that GetVersion returns.
  	string typeName = nsoftware.ZenviRio.EditUser.JoinParts(new object[]{ NativeStrings.DecodeString(2, 818729611, typeof(CipherStream)),
  											  TextPacket.GetMajor<System.Version>(version, '\u0214', 581),
  											  ErrorFormatter.DecodeString(null, 915542211, 2),
  											  TextPacket.GetMinor<System.Version>(version, 539, 613),
  											  CertificateSaveDialog.DecodeString(15, 1902179594, 1) }, '\u00E5', '\u00AB');
  	
  	Type providerType = NativeHandle.ResolveType<string>(typeName, 1021, '\u038B');
  	
  	if (providerType != null)
  	{
  		PropertyInfo property = CryptoHelpers.FindProperty<string, Type>(providerType, CertificateTransform.DecodeString(699238816, null, 26, 8), 603, '\u0232') as PropertyInfo;
  		
  		if (property != null)
  		{
  			// A null target reads the property as static. The result stays null if either the type
  			// or the property was not found.
  			result = property.GetValue(null, null);
  		}
  	}
  	
  	return result;
  	
  }
  
  
  private Object TryLoadProvider()
  {
  	

	// Any exception during the reflection steps becomes null, which OnClose treats the same as a
	// missing provider.
	try 
	{
  	
  		return LoadProvider();
  		
	} 
	catch 
	{
		
		return null;
		
	}
  	
  }
  
  
  
    public override void OnDispose(bool e) {
            // Execute runs only for a true argument on an instance that is not yet disposed.
            if (e) {
                if (!isDisposed) this.Execute();
            }
        }

        public override void OnClose(bool e) {
            lock(state) {
                atEnd = e;
                // atEnd ends up true only when e is true and no provider is found. A false e
                // always leaves it false.
                if (e) {
                    atEnd = TryLoadProvider() == null;
                }
            }
        }

        public override bool IsAtEnd() {
            return atEnd;
        }


  
        public virtual void Tick(int e) {
            // The argument is unused. Elapsed is refreshed only while the worker is disabled and
            // after Elapsed has become nonzero.
            if (!IsEnabled && Elapsed != 0) {
                UpdateElapsed();
            }
        }

        internal virtual void ApplyLimitLocked(int e) {
            lock(state) {
                // Negative input throws code 201 before anything else. Zero passes the check but
                // sets no value.
                if (e < 0) {
                    throw new CodedException(201, EnumHelper.DecodeString(null, 1536492323, null, 1));
                }

                // Captured errors are rethrown both before and after the optional yield and the
                // value update.
                this.RethrowCaptured();

                if (atEnd == false && ChannelHandler.IsInteractive(914, 925)) {
                    SyncHelper.Yield(284, '\u0160');
                }

                if (e > 0) {
                    // The value is capped at 20, so 50 stores 20 and 5 stores 5.
                    NetworkHelper.SetValueAt(state, e > 20 ? 20 : e);
                }

                this.RethrowCaptured();
            }
        }

  /* #endregion */
}
}
