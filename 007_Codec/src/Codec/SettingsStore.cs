/*
 * Holds connection settings as a mix of private fields and a ProtocolHandlerBase.ConnectionInfo
 * instance, exposed through paired getters and setters. The constructor fills every string slot
 * from StringPool, sets the code to 0 and enabled to false, and creates an empty state list.
 * Several accessors read or write ConnectionInfo members whose names differ from the accessor
 * name, so callers must pair them by the slot they touch, not by name. Two static helpers gate a
 * framework check behind a key XOR seed constant and return true when it does not match.
 */
namespace Codec {
    internal sealed class SettingsStore {
        private byte[] key;
        private string userName;
        private string password;
        private string host;
        private string domain;
        private string cacheRoot;
        private string cachePath;
        private string tag;
        private bool enabled;
        private TrackedArrayList state;
        private ProtocolHandlerBase.ConnectionInfo info;
        internal SettingsStore()
        {
            info = new ProtocolHandlerBase.ConnectionInfo();
            // key starts as the shared TextBufferBase.emptyBytes array until SetKey replaces it.
            key = TextBufferBase.emptyBytes;
            int code = 0;
            info.Code = code;
            info.Host = StringPool.Get(22, 1902181548, 1);
            userName = StringPool.Get(23, 1902181546, 7);
            password = StringPool.Get(30, 1902181541, 8);
            this.host = StringPool.Get(20, 1902181545, 4);
            info.Name = StringPool.Get(17, 1902181544, 5);
            domain = StringPool.Get(20, 1902181547, 6);
            cacheRoot = StringPool.Get(27, 1902181550, 3);
            info.Path = StringPool.Get(3, 1902181550, 3);
            info.Url = StringPool.Get(10, 1902181546, 7);
            info.User = StringPool.Get(17, 1902181550, 3);
            info.Token = StringPool.Get(9, 1902181549, 0);
            // domain and cachePath are filled by identical StringPool.Get calls.
            cachePath = StringPool.Get(20, 1902181547, 6);
            tag = StringPool.Get(5, 1902181544, 5);
            enabled = false;
            state = new TrackedArrayList();
        }
        public byte[] GetKey()
        {
            // Returns the stored array reference, so a caller that mutates it changes this store's
            // key.
            object value = key;
            return value as byte[];
        }
        public void SetKey(byte[] value)
        {
            key = ByteCopier.Copy(value);
        }
        public void SetPassword(string value)
        {
            // Writes info.Host, which the constructor also seeds; the password field itself is set
            // by SetPasswordValue and read by GetPassword.
            SettingsStore self = this;
            System.IEquatable<string> text = value;
            self.info.Host = text as string;
        }
        public string GetUserName()
        {
            object value = userName;
            return value as string;
        }
        public void SetUserName(string value)
        {
            userName = value;
        }
        public TrackedArrayList GetState()
        {
            object value = state;
            return value as TrackedArrayList;
        }
        public void SetState(TrackedArrayList value)
        {
            state = value;
        }
        public string GetPassword()
        {
            object value = password;
            return value as string;
        }
        public void SetPasswordValue(string value)
        {
            this.password = value;
        }
        public string GetHost()
        {
            object value = host;
            return value as string;
        }
        public void SetHost(string value)
        {
            host = value;
        }
        public string GetToken()
        {
            // Reads info.Name, the same slot SetToken writes.
            System.IEquatable<string> value = info.Name;
            return value as string;
        }
        public void SetToken(
           string value)
        {
            SettingsStore self = this;
            System.IComparable<string> text = value;
            self.info.Name = text as string;
        }
        public void SetPort(int value)
        {
            // Stores into info.Code; the IEquatable<int> variable boxes value and the cast unboxes
            // it unchanged.
            SettingsStore self = this;
            System.IEquatable<int> port = value;
            self.info.Code = (int)port;
        }
        public string GetDomain()
        {
            object value = domain;
            return value as string;
        }
        public void SetDomain(string value)
        {
            domain = value;
        }
        public void SetCacheRoot(string value)
        {
            cacheRoot = value;
        }
        public string GetNickname()
        {
            // Reads info.Path, which SetNickname writes and the constructor seeds from StringPool.
            System.IEquatable<string> value = info.Path;
            return value as string;
        }
        public void SetNickname(string value)
        {
            SettingsStore self = this;
            System.Collections.IEnumerable text = value;
            self.info.Path = text as string;
        }
        public void SetAlias(
           string value)
        {
            // Stores the value in info.Url.
            SettingsStore self = this;
            object text = value;
            self.info.Url = text as string;
        }
        public void SetNotes(string value)
        {
            // Stores the value in info.User.
            SettingsStore self = this;
            System.Collections.Generic.IEnumerable<char> text = value;
            self.info.User = text as string;
        }
        public string GetSecret()
        {
            // Reads info.Token, the slot SetSecret writes.
            System.IConvertible value = info.Token;
            return value as string;
        }
        public void SetSecret(string value)
        {
            SettingsStore self = this;
            System.IEquatable<string> text = value;
            self.info.Token = (string)text;
        }
        public string GetTag()
        {
            object value = tag;
            return value as string;
        }
        public void SetTag(string value)
        {
            tag = value;
        }
        public void SetCachePath(string value)
        {
            cachePath = value;
        }
        public bool IsEnabled()
        {
            // Boxes the flag and converts it back, so the result equals enabled.
            object value = enabled;
            return System.Convert.ToBoolean(value);
        }
        public void SetEnabled(bool value)
        {
            enabled = value;
        }
        static SettingsStore()
        {
            nsoftware.ZenviRio.EditUser.EnsureInitialized();
        }
        internal static bool IsSameObject<T0, T1>(T0 first, T1 second, char key, int seed)
        {
            // A key ^ seed other than 5 returns true without comparing, so such a pair reports the
            // two arguments as the same. With the match, the result is reference equality, and
            // value-type arguments are boxed separately, so they compare unequal.
            if ((key ^ seed) - 5 != 0)
            {
                return true;
            }
            return object.ReferenceEquals(first, second);
        }
        internal static bool CheckCanSeek<T0>(T0 source, char key, int
 seed) where T0 : System.IO.Stream
        {
            // Needs key ^ seed == 78; any other pair returns true without touching source, so a
            // null stream only throws on the matching path.
            if ((key ^ seed) - 78 != 0)
            {
                return true;
            }
            return source.CanSeek;
        }
    }
}
