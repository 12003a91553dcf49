/*
 * Keeps a Session as the base form's selected certificate. The constructor stores it through
 * AssignHandle, GetHandle reads it back and casts it to Session, and the static constructor runs
 * the shared EnsureInitialized step before the type is first used.
 */
using System.Runtime.CompilerServices;


namespace Codec{
internal sealed class SafeSyslogHandle : CertificateManagerForm 
{ 
  #region SafeSyslogHandle Constructor 
  public SafeSyslogHandle(Session session) : base(true) 
  { 
    this.AssignHandle(session); 
  } 
  #endregion 
  #region SafeSyslogHandle Methods 
  [SpecialName] 
  public Session GetHandle()
  { 
    DataItemBase item = this.GetSelectedCertificate();
    return (Session)(item);
  }
  [SpecialName]
  public void AssignHandle(Session session) 
  {
      this.SetSelectedCertificate(session);
  }
  #endregion
  static SafeSyslogHandle()
  {
    nsoftware.ZenviRio.EditUser.EnsureInitialized();
  }
} 
}
