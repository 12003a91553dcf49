/*
 * Holds one user's connection settings, keeping auth mode and permission as short string codes.
 * The Display and PermissionString properties translate those codes to and from labels. Reset
 * returns the settings to their defaults but keeps Name and Software. Equals and GetHashCode treat
 * two users as equal when their name matches exactly and their other settings match ignoring case.
 * Password, AuthFlag and Authorized play no part in that equality.
 */
using System;

namespace nsoftware.ZenviRio
{
    public class User
    {
        // pre build settings
        public const string  DEFAULT_NAME = "";
        public const string  DEFAULT_PASSWORD = "";
        public const string  DEFAULT_COMPANYFILE = "";
        public const string  DEFAULT_APPNAME = "Remote Connector";
        public const string  DEFAULT_CONNMOD ="dontcare";
        public const string  DEFAULT_SOFTWARE = "QB Desktop";
        /// <summary>
        /// The "0" code reads back as "Basic" through DisplayAuthMode, because only "1" counts as
        /// Windows.
        /// </summary>
        public const string  DEFAULT_AUTHMOD = "0";
        /// <summary>
        /// PermissionString reads "0" as "Full", so new users start with full permission.
        /// </summary>
        public const string DEFAULT_PERMISSION = "0";
        public const int DEFAULT_AUTHFLAG = 0;
        public const bool DEFAULT_AUTHORIZED = false;
        
        private string m_Name = "";
        private string m_Password = "";
        private string m_CompanyFile = "";
        private string m_AppName = DEFAULT_APPNAME;
        public string ConnMode
        {
            get { return m_ConnMode; }
            set { m_ConnMode = value; }
        }
        private string m_ConnMode = DEFAULT_CONNMOD;
        private string m_Software = DEFAULT_SOFTWARE;
        public string AuthMode
        {
            get { return m_AuthMode; }
            set { m_AuthMode = value; }
        }
        private string m_AuthMode = DEFAULT_AUTHMOD;
        private string m_Permission = DEFAULT_PERMISSION;
        /// <summary>
        /// Name and Software are not touched, so a reset user keeps its name and software but loses
        /// its password and company file.
        /// </summary>
        public void Reset() 
        { 
            m_Password = "";
            m_CompanyFile = "";
            m_AppName = DEFAULT_APPNAME;
            m_ConnMode = DEFAULT_CONNMOD;
            m_AuthMode = DEFAULT_AUTHMOD;
            m_Permission = DEFAULT_PERMISSION;
            m_AuthFlag = DEFAULT_AUTHFLAG;
            m_Authorized = DEFAULT_AUTHORIZED;
        }
        private int m_AuthFlag = DEFAULT_AUTHFLAG;
        private bool m_Authorized = false;
        public User(string name) 
        {
            m_Name = name;
        }
        public string Name
        {
            get { return m_Name; }
            set { m_Name = value; }
        }
        public string Password
        {
            get { return m_Password; }
            set { m_Password = value; }
        }
        public string CompanyFile
        {
            get { return m_CompanyFile;}
            set { m_CompanyFile = value;}
        }
        public string AppName
        {
            get { return m_AppName; }
            set { m_AppName = value; }
        }
        public string Software
        {
            get { return m_Software; }
            set { m_Software = value; }
        }
        /// <summary>
        /// Only the exact code "0" reads as "Full"; any other stored code, including null, reads as
        /// "Read-only". The setter matches "Full" case-sensitively, so "full" stores "1".
        /// </summary>
        public string PermissionString
        {
            get {
                if ("0" == m_Permission)
                    return "Full";
                return "Read-only";
            }
            set {
                if ("Full" == value)
                    m_Permission = "0";
                else
                    m_Permission = "1";
            }
        }
        public bool Authorized
        {
            get { return m_Authorized; }
            set { m_Authorized = value; }
        }
        public int AuthFlag
        {
            get { return m_AuthFlag; }
            set { m_AuthFlag = value; }
        }
        /// <summary>
        /// Stores the raw code with no mapping, so any string can be set here, unlike through
        /// PermissionString.
        /// </summary>
        public string Permission
        {
            get { return m_Permission; }
            set { m_Permission = value; }
        }
        /// <summary>
        /// Trims and ignores case, so " 1 " counts as Windows. A null AuthMode throws here, whereas
        /// DisplayAuthMode returns "Basic" for it.
        /// </summary>
        public bool IsWindowsAuth()
        {
            return AuthMode.Trim().Equals("1", System.StringComparison.OrdinalIgnoreCase);
        }
        /// <summary>
        /// Array.IndexOf uses default string equality, so a value must match an entry in
        /// Utils.QB_POS_VERSIONS exactly, case included. Anything else reads, and is stored, as
        /// DEFAULT_SOFTWARE. The plain Software setter skips this check.
        /// </summary>
        public string DisplaySoftware
        {
            get
            {
                int version = Array.IndexOf(Utils.QB_POS_VERSIONS, Software);
                if (version == -1)
                    return DEFAULT_SOFTWARE;
                return Software;
            }
            set
            {
                int version = Array.IndexOf(Utils.QB_POS_VERSIONS, value);
                if (version == -1)
                    this.Software = DEFAULT_SOFTWARE;
               else
                    this.Software = value;
            }
        }
        public string DisplayAuthMode
        {
            get
            {
                if (string.IsNullOrEmpty(this.AuthMode) || !this.AuthMode.Trim().Equals("1", System.StringComparison.OrdinalIgnoreCase))
                    return "Basic";
                return "Windows";
            }
            // " Windows " and "WINDOWS" both store "1"; null, "" or "basic" store "0".
            set
            {
                if (string.IsNullOrEmpty(value) || !value.Trim().ToLower().Equals("windows", System.StringComparison.OrdinalIgnoreCase))
                    this.AuthMode = "0";
                else
                    this.AuthMode = "1";
        }
        }
        /// <summary>
        /// Name is compared case-sensitively and the other six properties ignoring case. A null
        /// property on either user makes this throw instead of returning false.
        /// </summary>
        public override bool Equals(object obj)
        {
            User castObj = obj as User;
            if (castObj == null)
                return false;
            else
                return castObj.Name.Equals(this.Name, System.StringComparison.Ordinal)
                && castObj.CompanyFile.Equals(this.CompanyFile, System.StringComparison.OrdinalIgnoreCase)
                && castObj.AppName.Equals(this.AppName, System.StringComparison.OrdinalIgnoreCase)
                && castObj.ConnMode.Equals(this.ConnMode, System.StringComparison.OrdinalIgnoreCase)
                && castObj.Software.Equals(this.Software, System.StringComparison.OrdinalIgnoreCase)
                && castObj.AuthMode.Equals(this.AuthMode, System.StringComparison.OrdinalIgnoreCase)
                && castObj.Permission.Equals(this.Permission, System.StringComparison.OrdinalIgnoreCase);
        }
        /// <summary>
        /// Every compared string property must be non-null here, or this call throws.
        /// </summary>
        public override int GetHashCode()
        {
            // The hash follows the same rules as Equals: the default string hash for the
            // case-sensitive Name and ignore-case hashers for the rest. Permission is hashed
            // through its label, so codes "1" and "2" hash alike. That stays consistent, because
            // users that compare equal still get equal hashes.
            return this.Name.GetHashCode()
                        ^ StringComparer.OrdinalIgnoreCase.GetHashCode(this.CompanyFile) ^ StringComparer.OrdinalIgnoreCase.GetHashCode(this.AppName)
                        ^ StringComparer.OrdinalIgnoreCase.GetHashCode(this.ConnMode) ^ StringComparer.OrdinalIgnoreCase.GetHashCode(this.Software)
                        ^ StringComparer.OrdinalIgnoreCase.GetHashCode(this.AuthMode) ^ this.PermissionString.GetHashCode();
        }
    }
}
