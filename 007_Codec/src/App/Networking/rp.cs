/*
 * Wraps two COM request processors behind RequestProcessorBase. The first class creates a
 * RequestProcessor through IRequestProcessorV2 and, when the object also implements
 * IExtendedRequestProcessor, pushes its stored settings before opening a connection.
 * LegacyRequestProcessor uses IRequestProcessorV1 and builds its own connection string. In both
 * classes, settings must be set before Connect, and Connect must succeed before the request
 * methods run, because they call the interface it stores. Most failures are recorded rather than
 * thrown: the HRESULT, -1 for other exceptions or -2 for a failed cast. Callers read the code with
 * GetLastErrorCode and clear it with ResetError.
 */
using System;
using System.Runtime.InteropServices;
using System.Runtime.InteropServices.ComTypes;
using System.Windows.Forms;

namespace App.Networking
{   
    /// <summary>
    /// Request processor COM wrapper
    /// </summary>
    sealed class QuickBooksRequestProcessor : RequestProcessorBase
    {
        /// <summary>
        /// Starts with no auth flags, read-only off, unattended mode 2 and personal-data preference
        /// 2 (which Connect maps to ueUMPref and ueKH16Pref), extended mode off and no recorded
        /// error.
        /// </summary>
        public QuickBooksRequestProcessor()
        {
            ticket = new KerberosLogger.LogState();
            e_AuthFlags = 0;
            ticket.isEnabled = false;
            ticket.severity = 2;
            ticket.categoryId = 2;
            m_fExtendedMode = false;
            m_testMode = 0;
        }

        /// <summary>
        /// Clears only the recorded error code; the interface from Connect and all stored settings
        /// stay as they are.
        /// </summary>
        public void ResetError()
        {
            m_testMode = 0;
        }


        /// <summary>
        /// Binds client
        /// </summary>
        public void Connect(string compName, string sName)
        {
            object obj;

            // A creation failure ends Connect early with the HRESULT or -1 in m_testMode and
            // leaves ticket.options unset, so later calls have no interface to use.
            try
            {
                //creates request processor instance
                obj = new RequestProcessor();
            }
            catch (COMException e)
            {
                m_testMode = e.ErrorCode;
                return;
            }
            catch (Exception e)
            {
                m_testMode = -1;
                return;
            }



            try
            {
              // The cast throws InvalidCastException when the object lacks IRequestProcessorV2;
              // that case is recorded as -2.
              ticket.options = (IRequestProcessorV2)(obj as RequestProcessor); //obtains interface
            }
            catch (InvalidCastException e)
            {
                m_testMode = -2;       //no interface, bad object
                return;
            }


            // Settings are pushed only when the object also implements IExtendedRequestProcessor
            // and the result of P() implements IRequestProcessorSettings; any other object
            // connects with no settings applied.
            if (ticket.options is IExtendedRequestProcessor)
            {
                IExtendedRequestProcessor req2 = (IExtendedRequestProcessor)ticket.options;
                IRequestProcessorSession tickets = req2.P();

                if (tickets as IRequestProcessorSettings is IRequestProcessorSettings)
                {
                    IRequestProcessorSettings tickets2 = tickets as IRequestProcessorSettings;

                    if (tickets2 as IRequestProcessorSettings != null)
                    {
                        // Unlike the rest of Connect, a failure in any settings step is rethrown
                        // as CryptoException 701 naming that step, so the caller sees it at once
                        // rather than through GetLastErrorCode, and the remaining steps and the
                        // connection are skipped.
                        try
                        {
                            // Zero means SetAuthFlags was never given a nonzero value, so k is not
                            // called at all.
                            if (e_AuthFlags != 0)
                                tickets2.k(e_AuthFlags);
                        }
                        catch (COMException e)
                        {
                            throw new CryptoException(701, "The current Request Processor does not support AuthFlags.");
                            
                        }
                        catch (Exception e)
                        {
                          throw new CryptoException(701, "The current Request Processor does not support AuthFlags.");
                        }

                        try
                        {
                            tickets2.t(IsReadOnly());
                        }
                        catch (COMException e)
                        {
                            throw new CryptoException(701, "The current Request Processor does not support PutIsReadOnly.");

                        }
                        catch (Exception e)
                        {
                            throw new CryptoException(701, "The current Request Processor does not support PutIsReadOnly.");
                        }

                        try
                        {
                            // Only 1 maps to ueUMOptional; 2 and every other value map to
                            // ueUMPref, so SetUnattendedMode(7) behaves like the default 2.
                            switch (this.GetUnattendedMode())
                            {
                                case 2:
                                    tickets2.o(UnattendedModePref.ueUMPref);
                                    break;
                                case 1:
                                    tickets2.o(UnattendedModePref.ueUMOptional);
                                    break;
                                default:
                                    tickets2.o(UnattendedModePref.ueUMPref);
                                    break;
                            }
                        }
                        catch (COMException e)
                        {
                            throw new CryptoException(701, "The current Request Processor does not support PutUnattendedModePref.");

                        }
                        catch (Exception e)
                        {
                            throw new CryptoException(701, "The current Request Processor does not support PutUnattendedModePref.");
                        }

                        try
                        {
                            // 3 selects ueAES256Pref and 1 selects ueAES128Pref; 2 and every other
                            // value, for example 0, select ueKH16Pref.
                            switch (GetPersonalDataPref())
                            {
                                case 3:
                                    tickets2.r(PersonalDataPref.ueAES256Pref);
                                    break;
                                case 2:
                                    tickets2.r(PersonalDataPref.ueKH16Pref);
                                    break;
                                case 1:
                                    tickets2.r(PersonalDataPref.ueAES128Pref);
                                    break;
                                default:
                                    tickets2.r(PersonalDataPref.ueKH16Pref);
                                    break;
                            }
                        }
                        catch (COMException e)
                        {
                            throw new CryptoException(701, "The current Request Processor does not support PutPersonalDataPref.");

                        }
                        catch (Exception e)
                        {
                            throw new CryptoException(701, "The current Request Processor does not support PutPersonalDataPref.");
                        }
                    }
                }
            }
               

            try
            {
                // The m call with ueDevLicense runs only when the object is extended and
                // SetExtendedMode(true) was called before Connect; otherwise V receives the same
                // two names. Failures here are recorded, not thrown.
                if (ticket.options is IExtendedRequestProcessor && m_fExtendedMode)
                {
                    IExtendedRequestProcessor rp2 = (IExtendedRequestProcessor)ticket.options;

                    rp2.m(compName, sName, WriteMode.ueDevLicense);
                }
                else
                {
                    ticket.options.V(compName, sName);
                }
              
            }
            catch (InvalidCastException e)
            {
                m_testMode = -2;       //no interface, bad object
                
            }
            catch (COMException e)
            {
                m_testMode = e.ErrorCode;
            }
            catch (Exception e)
            {
                m_testMode = -1;
            }

        }
        
        public string QueryValue(string dataBase, int licenseVersion)
        {
            object conn = "";

            try
            {
                // licenseVersion 1 asks X for ueDataSourcePractice, 2 for ueDataSourceLive and
                // anything else for ueDataSourceDefault; a COM failure records its HRESULT and
                // yields an empty string.
                switch (licenseVersion)
                {
                    case 1:
                        conn = ticket.options.X(dataBase, ReadMode.ueDataSourcePractice);
                        break;
                    case 2:
                        conn = ticket.options.X(dataBase, ReadMode.ueDataSourceLive);
                        break;
                    default:
                        conn = ticket.options.X(dataBase, ReadMode.ueDataSourceDefault);
                        break;
                }
                
            }
            catch (COMException e)
            {
                m_testMode = e.ErrorCode;
                conn = "";

            }
            
            return (string)conn;
        }

        /// <summary>
        /// Returns the string from the two-argument n call, or an empty string after recording the
        /// HRESULT when that call raises a COMException.
        /// </summary>
        public string ReadValue(string plain, string authString)
        {
            object dataEncrypt;

            try
            {
                dataEncrypt = ticket.options.n(plain, authString);
            }
            catch (COMException e)
            {
                m_testMode = e.ErrorCode;
                dataEncrypt = "";
            }

            
            return (string)dataEncrypt;
        }
        
        /// <summary>
        /// Failures are only recorded; the caller learns of them through GetLastErrorCode.
        /// </summary>
        public void WriteValue(string xml)
        {
            try
            {
                ticket.options.T(xml);
            }
            catch (COMException e)
            {
                m_testMode = e.ErrorCode;
            }
        }
       

        public void Flush()
        {
            try
            {
                ticket.options.H();
            }
            catch (COMException e)
            {
                m_testMode = e.ErrorCode;
            }

        }

        /// <summary>
        /// Uses the one-argument n overload, which is distinct from the two-argument one in
        /// ReadValue and the parameterless one in GetRecordCount.
        /// </summary>
        public string FetchValue(string rsp)
        {
            object ret;

            try
            {
                ret = ticket.options.n(rsp); 
            }
            catch (COMException e)
            {
                m_testMode = e.ErrorCode;
                ret = "";
            }

            return (string)ret;
        }


        /// <summary>
        /// Returns -1 after recording the HRESULT when u throws a COMException.
        /// </summary>
        public short GetResultCode()
        {
            try
            {

                return ticket.options.u();
            }
            catch (COMException e)
            {
                m_testMode = e.ErrorCode;
                return -1;
            }


        }

        /// <summary>
        /// As with GetResultCode, a COM failure yields -1 and records the HRESULT.
        /// </summary>
        public short GetRecordCount()
        {
            try
            {
                return ticket.options.n();
            }
            catch (COMException e)
            {
                m_testMode = e.ErrorCode;
                return -1;
            }


        }

        /// <summary>
        /// rsp_len is passed to F; when F returns a string array, each element is appended followed
        /// by a newline, so {"a","b"} becomes "a\nb\n". Any other result, and any COM failure, give
        /// an empty string.
        /// </summary>
        public string ReadLines(string rsp_len)
        {
            
            object ret;

            string lines = "";

            try
            {
                ret = ticket.options.F(rsp_len);
            }
            catch (COMException e)
            {
                m_testMode = e.ErrorCode;
                return "";
            }

            if (ret is String[])
            {
                for (int indx = 0; indx < ((String[])ret).Length; indx++ )
                {
                    lines = lines + ((String[])ret)[indx] + '\n';
                }
            }

            return lines;
        }



        /// <summary>
        /// The value is only stored here and takes effect at the next Connect, where a nonzero
        /// value is passed to k.
        /// </summary>
        public void SetAuthFlags(int flags)
        {
            e_AuthFlags = flags;
        }

        public int GetAuthFlags()
        {
            return e_AuthFlags;
        }

        /// <summary>
        /// The read-only flag lives in ticket.isEnabled and is pushed through t during Connect.
        /// </summary>
        public bool IsReadOnly()
        {
            return ticket.isEnabled;
        }

        public void SetReadOnly(bool readonly_)
        {
            this.ticket.isEnabled = readonly_;
        }

        /// <summary>
        /// Unattended mode is kept in ticket.severity; see the mapping in Connect.
        /// </summary>
        public int GetUnattendedMode()
        {
            return ticket.severity;
        }

        public void SetUnattendedMode(int pref)
        {
            this.ticket.severity = pref;
        }

        /// <summary>
        /// Personal-data preference is kept in ticket.categoryId and mapped to a PersonalDataPref
        /// value in Connect.
        /// </summary>
        public int GetPersonalDataPref()
        {
            return ticket.categoryId;
        }

        public void SetPersonalDataPref(int pref)
        {
            this.ticket.categoryId = pref;
        }

        /// <summary>
        /// This class keeps no computer name, version or practice flag: these setters discard their
        /// input and the getters return an empty string or false.
        /// </summary>
        public void SetComputerName(string compName)
        {

        }

        public string GetComputerName()
        {
            return "";
        }

        public void SetVersion(string qbwd)
        {

        }

        public String GetVersion()
        {
            return "";

        }

        public bool IsPractice()
        {
            return false;
        }

        public void SetPractice(bool fPractice)
        {

        }

        /// <summary>
        /// Connect reads this value to choose between m and V, so it must be set before connecting.
        /// </summary>
        public bool GetExtendedMode()
        {
            return m_fExtendedMode;
        }

        public void SetExtendedMode(bool fAllow)
        {
            m_fExtendedMode = fAllow;
        }

        /// <summary>
        /// Returns one fixed text whatever the recorded code; here only GetLastErrorCode carries
        /// failure detail.
        /// </summary>
        public string GetErrorMessage()
        {
            return "Error messages not supported by RequestProcessor object.";
        }

        public int GetLastErrorCode()
        {
            return m_testMode;
        }


        /// <summary>
        /// Holds the settings that Connect reads, plus, in options, the IRequestProcessorV2
        /// interface that every request method calls.
        /// </summary>
        private KerberosLogger.LogState ticket;

        /// <summary>
        /// Last error: 0 for none, the HRESULT of a COMException, -1 for other exceptions, -2 for a
        /// failed interface cast.
        /// </summary>
        private int m_testMode;

        /// <summary>
        /// Zero means no auth flags are sent during Connect.
        /// </summary>
        private int e_AuthFlags;

        private bool m_fExtendedMode;
    }

    #region RP2 Native
    /// <summary>
    /// Keeps the computer name, version text and practice flag itself and turns them into a
    /// connection string in CreateSession, with no extended settings path.
    /// </summary>
    sealed class LegacyRequestProcessor: RequestProcessorBase
    {
        /// <summary>
        /// The computer name defaults to Environment.MachineName and can be replaced with
        /// SetComputerName; the version starts empty and must be set with SetVersion before
        /// CreateSession.
        /// </summary>
        public LegacyRequestProcessor()
        {
            m_session = new Rh.SessionSettings();
            m_session.P = "";
            m_ComputerName = "";
            m_session.Q = 0;

            m_ComputerName = System.Environment.MachineName;
        }

        /// <summary>
        /// Clears only the code in m_session.Q; the message in m_session.d stays as it was.
        /// </summary>
        public void ResetError()
        {
            m_session.Q = 0;
        }

        public void Connect(string comp_name, string sName)
        {
            object obj;
            
            // COM failures store the code in m_session.Q and the exception message in m_session.d
            // for GetErrorMessage; a non-COM creation failure stores -1 and leaves the message
            // unchanged.
            try
            {
                obj = new LegacyRequestProcessorV1();
            }
            catch (COMException e)
            {
                m_session.Q = e.ErrorCode;
                m_session.d = (e as COMException).Message;
                return;
            }
            catch (Exception e)
            {
                m_session.Q = -1;
                return;
            }

            try
            {
                oRP = (IRequestProcessorV1)(obj as LegacyRequestProcessorV1);
            }
            catch (InvalidCastException e)
            {
                m_session.Q = -2;       //no interface, bad object
                return;
            }

            
            try
            {
                // Connection failures are recorded rather than thrown; an unknown exception stores
                // -1 with the text "Unknown Error.".
                oRP.D(comp_name, sName);
            }
            catch (InvalidCastException e)
            {
                m_session.Q = -2;
            }
            catch (COMException e)
            {
                m_session.Q = e.ErrorCode;
                m_session.d = (e as COMException).Message;
            }
            catch (Exception e)
            {
                m_session.Q = -1;
                m_session.d = "Unknown Error.";
                
            }
        }

        public string CreateSession(string dataBase, int licenseVersion)
        {
            object conn;

            try
            {
                // These checks throw CryptoException 701, which the COMException handler below
                // does not catch, so an empty computer name or version reaches the caller as an
                // exception.
                if (m_ComputerName == null || m_ComputerName.Length == 0)
                {
                    throw new CryptoException(701, "Can't get computer name, please set the value manually.");
                }

                if (m_session.P == null || m_session.P.Length == 0)
                {
                    throw new CryptoException(701, "Please set QuickBooks POS version number.");
                }
                
                conn = "";
                // For name PC1, database Shop and version 12 this builds "Computer
                // Name=PC1;Company Data=Shop;Version=12", adding ";Practice=Yes" when
                // SetPractice(true) was called.
                if (m_fIsPractice)
                {

                    conn = String.Format("Computer Name={0};Company Data={1};Version={2};Practice=Yes", m_ComputerName, dataBase, m_session.P);


                }
                else
                {
                    conn = String.Format("Computer Name={0};Company Data={1};Version={2}", m_ComputerName, dataBase, m_session.P);
                    
                }
                // What h returns becomes the result; a COM failure records its code and message
                // and yields an empty string.
                conn = oRP.h((string)conn);
            }
            catch (COMException e)
            {
                m_session.Q = e.ErrorCode;
                m_session.d = (e as COMException).Message;
                conn = "";
            }

            
           
            // The as cast yields null rather than throwing when h returns something other than a
            // string.
            return conn as string;
        }

        /// <summary>
        /// Follows the same pattern as the first class through IRequestProcessorV1 members, and
        /// also keeps the COM message.
        /// </summary>
        public string ReadValue(string plain, string authString)
        {
            object dataEncrypt;

            try
            {
                dataEncrypt = oRP.m(plain, authString);
            }
            catch (COMException e)
            {
                m_session.Q = e.ErrorCode;
                m_session.d = (e as COMException).Message;
                dataEncrypt = "";
            }

            return dataEncrypt as string;
        }

        public void WriteValue(string xml)
        {
            try
            {
                oRP.s(xml);
            }
            catch (COMException e)
            {
                m_session.Q = e.ErrorCode;
                m_session.d = (e as COMException).Message;
            }
        }

        public void Flush()
        {
            try
            {
                oRP.T();
            }
            catch (COMException e)
            {
                m_session.Q = e.ErrorCode;
                m_session.d = (e as COMException).Message;
            }

        }

        public string FetchValue(string rsp)
        {
            object ret;

            try
            {
                ret = oRP.j(rsp);
            }
            catch (COMException e)
            {
                m_session.Q = e.ErrorCode;
                m_session.d = (e as COMException).Message;
                ret = "";
            }

            return ret as string;
        }

        public short GetResultCode()
        {
            try
            {

                return oRP.n();
            }
            catch (COMException e)
            {
                m_session.Q = e.ErrorCode;
                m_session.d = (e as COMException).Message;
                return -1;
            }
        }

        public short GetRecordCount()
        {
            try
            {
                return oRP.F();
            }
            catch (COMException e)
            {
                m_session.Q = e.ErrorCode;
                m_session.d = (e as COMException).Message;
                return -1;
            }
        }

        /// <summary>
        /// Joins the string array from x the same way as the first class: each element is followed
        /// by a newline, and a failure or a non-array result gives an empty string.
        /// </summary>
        public string ReadLines(string rsp_len)
        {
            object ret;

            string lines = "";

            try
            {
                ret = oRP.x(rsp_len);
            }
            catch (COMException e)
            {
                m_session.Q = e.ErrorCode;
                m_session.d = (e as COMException).Message;
                return "";
            }
            if (ret is String[])
            {
                for (int indx = 0; indx < ((String[])ret).Length; indx++)
                {
                    lines = lines + ((String[])ret)[indx] + '\n';
                }
            }
            return lines;
        }

        /// <summary>
        /// This class keeps no auth flags, read-only flag, unattended mode, personal-data
        /// preference or extended mode: the setters ignore their input and the getters return fixed
        /// values.
        /// </summary>
        public void SetAuthFlags(int flags)
        {
        }

        public int GetAuthFlags()
        {
            return 0;
        }

        

        public bool IsReadOnly()
        {
            return false;
        }

        public void SetReadOnly(bool readonly_)
        {
        }


        /// <summary>
        /// The value 2 matches the default that the first class's constructor stores.
        /// </summary>
        public int GetUnattendedMode()
        {
            return 2;
        }

        public void SetUnattendedMode(int pref)
        {

        }

        public int GetPersonalDataPref()
        {
            return 2;
        }

        public void SetPersonalDataPref(int pref)
        {

        }

        public bool GetExtendedMode()
        {
            return false;
        }

        public void SetExtendedMode(bool fAllow)
        {

        }

        /// <summary>
        /// Replaces the machine name used in the CreateSession connection string; an empty value
        /// makes CreateSession throw.
        /// </summary>
        public void SetComputerName(string comp_name)
        {
            m_ComputerName = comp_name;
        }

        public string GetComputerName()
        {
            object Objcomp_name = m_ComputerName;
            return Objcomp_name as string;
        }

        /// <summary>
        /// Stored in m_session.P and placed after Version= in the connection string; CreateSession
        /// requires it to be non-empty.
        /// </summary>
        public void SetVersion(string qbwd)
        {
            m_session.P = qbwd;
        }

        public String GetVersion()
        {
            object ObjVersion = m_session.P;
            return ObjVersion as string;

        }

        /// <summary>
        /// When true, the next CreateSession string ends with ;Practice=Yes.
        /// </summary>
        public bool IsPractice()
        {
            return m_fIsPractice;
        }

        public void SetPractice(bool fPractice)
        {
            m_fIsPractice = fPractice;
        }

        /// <summary>
        /// Returns the message stored by the last COM failure, or "Unknown Error." after a non-COM
        /// connection failure; ResetError does not clear it.
        /// </summary>
        public string GetErrorMessage()
        {
            object msg = m_session.d;
            return msg as string;
        }

        public int GetLastErrorCode()
        {
            return m_session.Q;
        }

        /// <summary>
        /// Defaults to false, so sessions are created without the practice suffix unless
        /// SetPractice(true) is called.
        /// </summary>
        private bool m_fIsPractice;

        private string m_ComputerName;

        /// <summary>
        /// Set only by a successful cast in Connect; the request methods call it directly, so they
        /// need a prior successful Connect.
        /// </summary>
        private IRequestProcessorV1 oRP;

        /// <summary>
        /// In this class, P holds the version text, Q the last error code and d the last error
        /// message.
        /// </summary>
        private Rh.SessionSettings m_session;
    }
    #endregion // #region RP2 Native
}
