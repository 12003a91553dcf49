/*
 * Wraps a Kerberos object behind per-instance and static forwarding methods, publishes the SSH
 * algorithm names this code can offer, and keeps a table of field formats for SSH channel
 * requests. SshAlgorithmLists builds its key exchange names once in a static constructor. Its Get
 * methods then assemble fresh lists, asking the crypto provider which ciphers, MACs and public key
 * types it reports, so only those names are offered. The Filter methods intersect a caller's
 * requested names with those lists and throw a CryptoException with code 1005 when nothing
 * matches. ChannelRequestFormats maps "request:field" keys to format strings and adds small byte,
 * text and buffer helpers.
 */
using System;
using System.Collections;

namespace App.Networking
{
    /// <summary>
    /// Every instance method forwards to the Kerberos object created in the constructor. The static
    /// methods call static members of the Kerberos type directly, so they behave the same whichever
    /// KerberosSession, if any, exists.
    /// </summary>
    internal sealed class KerberosSession
    {
        /// <summary>
        /// Set once in the constructor and never replaced, so every instance call on a session goes
        /// through the same holder and the same Kerberos object.
        /// </summary>
        private nsoftware.Sys.Internal.Public.CertLib.F holder;

        public KerberosSession()
        {
            // The holder must exist before the next line assigns into its J member; swapping the
            // two lines would dereference a null field.
            this.holder = new nsoftware.Sys.Internal.Public.CertLib.F();
            // A new Kerberos object goes into the holder's J member; every instance method below
            // reaches Kerberos only through this member.
            this.holder.J = new nsoftware.Sys.Internal.Public.Kerberos();
        }

        /// <summary>
        /// Disposes the shared Kerberos object while the other instance methods still call into
        /// that same object, so this should be the last call made on a session.
        /// </summary>
        public void ReleaseKerberos()
        {
            this.holder.J.Dispose();
        }

        /// <summary>
        /// Static, so the setting is not tied to this session's Kerberos object; the value goes
        /// straight to the Kerberos type.
        /// </summary>
        public static void SetCacheCredentialsEnabled(bool enabled)
        {
            nsoftware.Sys.Internal.Public.Kerberos.SetCacheCredentials(enabled);
        }

        public static bool IsCacheCredentialsEnabled()
        {
            return nsoftware.Sys.Internal.Public.Kerberos.GetCacheCredentials();
        }

        public static void ReleaseCachedCredentials()
        {
            nsoftware.Sys.Internal.Public.Kerberos.ReleaseCachedCredentials();
        }

        /// <summary>
        /// Passed through without range checks; whatever integer the Kerberos type returns, or is
        /// given by SetCredentialExpiration, is not altered here.
        /// </summary>
        public static int GetCredentialExpiration()
        {
            return nsoftware.Sys.Internal.Public.Kerberos.GetCredentialExpiration();
        }

        public static void SetCredentialExpiration(int expiration)
        {
            nsoftware.Sys.Internal.Public.Kerberos.SetCredentialExpiration(expiration);
        }

        public bool IsKerberos()
        {
            return this.holder.J.IsKerberos();
        }

        public void SetProtocol(string protocol)
        {
            this.holder.J.SetProtocol(protocol);
        }

        /// <summary>
        /// User, password and domain are passed as given; no null or empty checks happen here.
        /// </summary>
        public void SetCredentials(string user, string password, string domain)
        {
            this.holder.J.SetCredentials(user, password, domain);
        }

        /// <summary>
        /// The target and flag reach the Kerberos object unchanged; any failure surfaces from that
        /// call, not from this wrapper.
        /// </summary>
        public void AcquireCredentials(string target, bool flag)
        {
            this.holder.J.AcquireCredentials(target, flag);
        }

        public string GetUserName()
        {
            return this.holder.J.GetUserName() ;
        }

        /// <summary>
        /// Passes the target, both flags and the input bytes through unchanged. The token produced
        /// by the Kerberos object comes back in output, and the boolean is that call's own result,
        /// with nothing checked or added here.
        /// </summary>
        public bool Authenticate(string target, bool first, bool second, byte[] input, out byte[] output)
        {
            return this.holder.J.Authenticate(target, first, second, input, out output);
        }

        public byte[] Sign(byte[] data)
        {
            return this.holder.J.Sign(data) ;
        }

        /// <summary>
        /// Forwards the host unchanged and returns whatever realm string the Kerberos object
        /// reports.
        /// </summary>
        public string GetDefaultRealm(string host)
        {
            return this.holder.J.GetDefaultRealm(host) ;
        }
    }

    /// <summary>
    /// Builds the SSH algorithm names once. It then offers per-category lists of what can be used,
    /// a case-insensitive filter that narrows a caller's request to those lists, and name tests for
    /// choosing a key exchange path.
    /// </summary>
    internal sealed class SshAlgorithmLists
    {
        /// <summary>
        /// Separator and SeparatorString hold the same character, one as a char and one as a
        /// one-character string, both set in the static constructor.
        /// </summary>
        public static char Separator;
        public static string SeparatorString;
        /// <summary>
        /// Built by BuildDhKexName, so this is "diffie-hellman-group1-sha1"; the other
        /// Diffie-Hellman fields follow the same "diffie-hellman-&lt;group&gt;-&lt;hash&gt;"
        /// pattern.
        /// </summary>
        public static string KexGroup1Sha1;
        public static string KexGroup14Sha1;
        public static string KexGroup14Sha256;
        public static string KexGroup16Sha512;
        public static string KexGroup18Sha512;
        public static string KexGroupExchangeSha1;
        public static string KexGroupExchangeSha256;
        /// <summary>
        /// Built by BuildGssKexName from a group, a hash and a mechanism OID, so the part after
        /// "gss-group1-sha1-" is the formatted encoding of that OID rather than readable text.
        /// </summary>
        public static string GssKexGroup1Sha1;
        public static string GssKexGroup14Sha1;
        /// <summary>
        /// Fixed lists set in the static constructor. The Get methods below do not read them and
        /// build their own lists, in a different order and with extra names such as "none".
        /// </summary>
        public static string[] KexAlgorithms;
        public static string[] CipherAlgorithms;
        public static string[] CompressionAlgorithms;
        public static string[] MacAlgorithms;
        public static string[] PublicKeyAlgorithms;
        /// <summary>
        /// Seven sizes from 1024 to 8192; NormalizeDhGroupSize uses the same 1024 and 8192 bounds.
        /// </summary>
        public static int[] DhGroupSizes;
        /// <summary>
        /// Hex strings kept as text, one per entry; nothing in this class parses them.
        /// </summary>
        public static string[] DhGroupPrimes;

        /// <summary>
        /// Order matters here. SeparatorString reads Separator, and KexAlgorithms reads the Kex
        /// fields. Each must be assigned before the line that uses it, or the result would hold a
        /// default char or null entries.
        /// </summary>
        static SshAlgorithmLists()
        {
            Separator = '/';
            SeparatorString = string.Empty + Separator;
            KexGroup1Sha1 = BuildDhKexName("group1", "sha1");
            KexGroup14Sha1 = BuildDhKexName("group14", "sha1");
            KexGroup14Sha256 = BuildDhKexName("group14", "sha256");
            KexGroup16Sha512 = BuildDhKexName("group16", "sha512");
            KexGroup18Sha512 = BuildDhKexName("group18", "sha512");
            KexGroupExchangeSha1 = BuildDhKexName("group-exchange", "sha1");
            KexGroupExchangeSha256 = BuildDhKexName("group-exchange", "sha256");
            // Both GSS names use the same mechanism OID, the one GssMechanismToName maps to
            // "Kerberos".
            GssKexGroup1Sha1 = BuildGssKexName("group1", "sha1", "1.2.840.113554.1.2.2");
            GssKexGroup14Sha1 = BuildGssKexName("group14", "sha1", "1.2.840.113554.1.2.2");
            // Mixes curve and ECDH names written as literals with the Diffie-Hellman names built
            // just above.
            KexAlgorithms = new string[]
            {
                "curve25519-sha256",
                "curve25519-sha256@libssh.org",
                KexGroup14Sha1,
                KexGroup1Sha1,
                KexGroup14Sha256,
                KexGroupExchangeSha256,
                KexGroupExchangeSha1,
                KexGroup16Sha512,
                KexGroup18Sha512,
                "ecdh-sha2-nistp256",
                "ecdh-sha2-nistp384",
                "ecdh-sha2-nistp521"
            };
            CipherAlgorithms = new string[]
            {
                "aes256-ctr",
                "aes192-ctr",
                "aes128-ctr",
                "aes256-cbc",
                "aes192-cbc",
                "aes128-cbc",
                "3des-ctr",
                "3des-cbc",
                "blowfish-cbc",
                "arcfour256",
                "arcfour128",
                "arcfour",
                "cast128-cbc",
                "aes256-gcm@openssh.com",
                "aes128-gcm@openssh.com",
                "chacha20-poly1305@openssh.com"
            };
            // Lacks the third, suffixed zlib name that GetCompressionAlgorithms adds.
            CompressionAlgorithms = new string[] { "none", "zlib" };
            MacAlgorithms = new string[]
            {
                "hmac-sha2-256",
                "hmac-sha2-512",
                "hmac-sha1",
                "hmac-md5",
                "hmac-ripemd160",
                "hmac-sha1-96",
                "hmac-md5-96",
                "hmac-sha2-256-96",
                "hmac-sha2-512-96",
                "hmac-ripemd160-96",
                "hmac-sha2-256-etm@openssh.com",
                "hmac-sha2-512-etm@openssh.com"
            };
            PublicKeyAlgorithms = new string[]
            {
                "ssh-ed25519",
                "ecdsa-sha2-nistp256",
                "ecdsa-sha2-nistp384",
                "ecdsa-sha2-nistp521",
                "ssh-rsa",
                "ssh-dss",
                "x509v3-sign-rsa",
                "x509v3-sign-dss"
            };
            DhGroupSizes = new int[] { 1024, 1536, 2048, 3072, 4096, 6144, 8192 };
            DhGroupPrimes = new string[]
            {
                "FFFFFFFFFFFFFFFFC90FDAA22168C234C4C6628B80DC1CD129024E088A67CC74020BBEA63B139B22514A08798E3404DDEF9519B3CD3A431B302B0A6DF25F14374FE1356D6D51C245E485B576625E7EC6F44C42E9A637ED6B0BFF5CB6F406B7EDEE386BFB5A899FA5AE9F24117C4B1FE649286651ECE65381FFFFFFFFFFFFFFFF",
                "DF09936D6567325CD4EDE975CB3B9BFFB26C5EC31A71ABA0931BE89AEEB81A531708540B7EA03875E5DF4935ED021F3955D5C941BB682DBDA5425F4EF84DD1F42C6DCC5E313D64DE5B658682A51785102358771DDB6C2B86079C3D0A4EB0DA149E7B2CAC0AC254FFBCD82DF11D74A4E0BBE3FA0AD0675B8A3C6E794E943B7F3799BA8C0F80D602F85D3032D206A96EB16DAFD2C036F8D4F3DA1CCDB2178F08BD851D7BB1C2E964F48F91B2546916E76A80D8E16F700E1FC194308DD6AF5B1533",
                "FFFFFFFFFFFFFFFFC90FDAA22168C234C4C6628B80DC1CD129024E088A67CC74020BBEA63B139B22514A08798E3404DDEF9519B3CD3A431B302B0A6DF25F14374FE1356D6D51C245E485B576625E7EC6F44C42E9A637ED6B0BFF5CB6F406B7EDEE386BFB5A899FA5AE9F24117C4B1FE649286651ECE45B3DC2007CB8A163BF0598DA48361C55D39A69163FA8FD24CF5F83655D23DCA3AD961C62F356208552BB9ED529077096966D670C354E4ABC9804F1746C08CA18217C32905E462E36CE3BE39E772C180E86039B2783A2EC07A28FB5C55DF06F4C52C9DE2BCBF6955817183995497CEA956AE515D2261898FA051015728E5A8AACAA68FFFFFFFFFFFFFFFF",
                "D3230D237572ECE9F92358715EBAC3A4D89F2D6B4DC39F056450263BEF1665FBD7B93916ABC867B7064802159D273C7EB01C5F9281A3D6DCCB7CF997D385998EC0E1FA3319AFE771A90ADBACEB414A020630D7C7F161FAFEC6C9FC06D3205C712AAE8848A1B2C21DFF301C7FFC0B75D13F060A313C32AFEEAF1493F641760EBEF38829B3371699D2A3264D0ECEB4E5C19581ED8C57699F559B9828BBFE147952E289F0E171C9C60335DD2F492CB409A4DB97BDF86E2DBA605064DB040A3DF5678E24F66718CA115C95C892FF7AEDFAABC2E6414716298CEC1A604270FEADF191B7C8A59C238C395A65442C0B963BF83025BED3951A271B7440EC7687C31DE63355DA7FEAC15DC962C7BF7614EB59B077B9889AD8703DFE98AC99615B722A0ABE89956D1058E025C7733420CB51D7E1608EFF2C0A30C9A5EB77CCA02C6B00CE781B172001C6C458630890062E27CE307D513A7686A69D1D548DE8334B13136D9E842A5E17FD67522C93823E03F08AEE8024AF5D88B2EE01D4D9980084F01CBFBB",
                "DA110847314B537539F2A20681212A0B2ED264BF1F2595B817CC516D5AA4211585948B248F77277B11AB206738C71B5FB2FCC4041927B40B985282795A89EF66BDB111E1D07D790AC487DA5841B66FC407ED5DD8612703136422C442139C12040CE776FEB6C8B59B95408F31FB50073AD54B03F97113E61BE577E76D13AA971BA82CEE621C31C4770A7E076245A16689A9FE3E9190FB617FB330AA70AAC623B447D1858C24993D486C2B9A3C63FFCB3F230E7185F163C1EED434C24EE11EAC5B2369FEAF790523BD8BF7E8F9C87467ED6C89E5596974DCA6960E537259EA3AA587BF5198B26CE37638BC57012851903BB4CC0E2A28EC741EECB6220556EC5C118AE0142E5374AE2A3D1CEF165C09C0988A37877BCA6BBCAE28D52DA6701BF077307195C3618D4CAC58DDF64B6A8C2BF8E2FDCC0840973A8ED1F8413689BE05EA54AB6CD30464F94DD926D8CEC6B56704F534C6D8329A27ECAD9836721BC0C283E63CDA54FCEA851C0203E747BB02B75C92036928EFC201FFCBB747A2E093CCED157C3C3F74258D5607B6B8AA330DECCF42A73A6F81D300BAFCA921BAFF635DFC90824938F7454B258C1967FF90C1D828E028F9FA86AA7B287A87EC750EDCECEEEC223EAEA78511CB3C0130043950478737FDF6D56EA2B705D5E4C57701E955A9C862DBCAF36D0624D2F2C20616AA3E0478A4A722BBA577BC02578EE58DD7278B",
                "E95A4131F86234D27EE1E51791599559EEDB618912E4FE36B81B80CDA4D497959DBFAEE929317A66BE64A328BAB6183EA5A5CBB3581490B4B613B225ADD00EFD38540356E0F4716229CDDB260283AF044FDAF1EF9248BB0CE9031C117CF15D3259B3E7B0301CA1AAC91AFA7A57CCDEED2DA4EFC2DBC7A9FC53BB4D3CB2D57D209D5DDEF25DE14F8226404296BD504EC14F6340F0AA2A1A943B9552C4B91D3EB48C08A13671C36EE5042857625DD2CB58965C0975EB775057FF82BC2B8B69D0BF26E2F80115B3E1A984D1D73D9D02AD69C3A1AF90EC915DE6FC9F574BD755B2EF6BBE62F3717E128DC797A06FE35C1C28CED57A0F64F61A4439ACFE7A7B95A1A948417A5B8B69916A32989B00E2C3FB7C74139A4DA9E533C439E59FC7C4F90780D2BBCDF012C499C15A1E0B5C318F84FB17DF97AB3EC356FD0072CFA3884EFBED319009DE6DBF2A5C7C87A93DEB04CCD9147EF8C9BEC2FD713793E4F0BF8C4EFCEBFBF95D555E523AB5D742808C4E425979A1C216C8CB2B42C7715B8CA5907E84E6FBC35DA7BFBFC892870B659C882C6E3697E0DCC6C24771F26D51A890786DA516DBC2D161680B134F1715B32F734E667650398EC2241AF78877BB3D61D83D0158DDE894862EE6E1BEE278724EA7B34C74F0A5D6B7F79F1322E20AD5757E11D9AC31BFE27C56ABB23A275130533433DC41DDBA1081E3A018E0D0B55DF33ECAE104909DC74F1CA2256CFD423A859B0AC2112A0AE684396C0029AD07D0D30AC84FFD2C2E80B74DE29310FCAFE7D0CB8864729B6FD1F86052D7DD9A9CB085A186259A67C175B3F81C5DA19AFED1BF9C5C07F40A29ED47ED4F1C7DE878B8411E3239ED15AC0E4CCC1D7F8842E9FD9C989F301E2689F800C3D14A38810906A36EEA34207014E99C843C599D56FCFBC14278A2A009C13B6E4AC7460B54D2C7EF38D72AC450540097D2AF609D3FFF874D14582FA8FF21027DEC92844BD22A9A7EC14C66BCC8DB1E058B95AF87ACB60A5725767A76C9185744E483BCCD9278ED9FF15A04061D0F6E32D98B6853A39AA498673C7DD012982B1913B3C3CE2C7080E809C413",
                "D2D64D8CC6FDFA9897C8AE805EA7CB972D7A10F5A268EB5B33B0CCE2C75E480365A49070185D8B316872BAF0F3AAF94498A8E0007A13D574C905441F19D4B0D55A83E2A70C09F7B3E353DEA76F5FEB4191E31F4A52D0BC643B9FD1959BDF8B99C13F245B5D9E8589D6C18A844814486F25A8E189B964A9E72675DDE4D759C901C09F7C24CB3E939B54D2009AE9331446C1EDE5FA9D0A33B36F6A6C9B55E956A94169FBE9C1A24EC9A3E497371F4131F2B1E4FB25A1BB27B23A6661155F37C6EC913E5CB207AD894C2319852C556CA040C6B72DE6E913BCF419E5914507119F771206FAB25B1D6BAD57AFEAF74D807CC576549CD979B0AAC13F5D2B637CCF4A54D2D903A4B29C16B9E8BEE8AD6200D24E4E3E97EB25B2DD13C31AE2A4F27D6EFBFA113F9334F92204FCFFCAA5EBDCCBA986C5B6E665FE71D6654ACA3C8051424133597FD65A18BB2AA24FFDD8B09A8758D984E09BE1F55B16A37B36B058295B1E9942A89D386D4B4DB58C516429248052D97DE42BFC32AB14F13D7F963E86867B8B7245062061C9F315EA94C38FCC0E118373BEFC41D1004CF0FA6D951E20BAC5D2C15F5796163469B88A75FE5F5D2C69C949DA47DAC75D22869F37FAB2490791FA5A5854360EAA13701CEE40EC371797272A12746ABA9CB303224B82F8CCE3F62C0D3EA0D62BF3B2C387E015B1A96A4C4A2A73ADA521B0536B81A536A5119EC559D524BA7F2B25A094A164A4EEBB8ADA886DCBA9647FC4D2D4A91BA0DB32805EDA75B61E09F44BC49862D70B8F28C8E630CD6F0DF245535D79DCD75ECBDE51B29AA6DD3F59736E5028E3AB1E75CFCDA1FF9E6F8D52027A4BC218FC9A9E660BF7EB14D300F4199C04B24725405AFA6535DF0837FEF33C0F8B57B9BDFFB1D956E7B40E822FF40603FB5417523B115FE5864094001CEF2526395C19532F153C4630B95E9835FAC985E1C9DF62188DBA12D5B8BEEB414FFD90AFEDF8F986DF33EF5BC7F7C16ACDC4D40A00822CE17A9724066EED89127195BB9D037CB7FB74AA7178A1A4CBECC5D9F67747AA74156C70E54BABA8641A55B93637385A0D1D56E5220867B5A11ED44CFC405AC238DC39690A966A2DE238FFA1E3B3C859D988DE14916C32AB2A2CB35C57F3609C34F1E8E4B5FAC2F446E0EB78CFD64DD7A3570677D373E8FEC6FF47D5471577D92F22B115D03F302C8CD1A43FCDCEBBA823EE942D7733FF7F78672BEAACCEA279744CC14D60E3912E81A14421989CF5B2C10FD1CDB6CA95E2CA8C574AA6C4F3856602A0D32A9978697752878C0DCB50EF5463EE61C83F776AB9D8098755AF00D2972D3E5E502C39A9CE52C8588472C1D3242CA658290F472D48CB0876752643C2F63CFEB66DF6E93C8BE2404DFA10AB3D8EEF214C371DC0EC29755C086574B1AA92A892B517F6E01056DD5EFEB2437E23100E4A4C3B0B"
            };
        }

        /// <summary>
        /// Builds a new list on each call without consulting the crypto provider. It does not start
        /// with "none", which matters to FilterAlgorithms when the request is empty.
        /// </summary>
        public static string[] GetKeyExchangeAlgorithms()
        {
            DataBuffer list = new DataBuffer();
            list.Add("curve25519-sha256");
            list.Add("curve25519-sha256@libssh.org");
            list.Add(KexGroup14Sha1);
            list.Add(KexGroup14Sha256);
            list.Add(KexGroup1Sha1);
            list.Add(KexGroupExchangeSha1);
            list.Add(KexGroupExchangeSha256);
            list.Add(KexGroup16Sha512);
            list.Add(KexGroup18Sha512);
            list.Add("ecdh-sha2-nistp256");
            list.Add("ecdh-sha2-nistp384");
            list.Add("ecdh-sha2-nistp521");
            return (string[])list.ToArray(typeof(string));
        }

        /// <summary>
        /// Holds only the four Diffie-Hellman names with sha1 or sha256 hashes; no curve or ECDH
        /// names appear in this subset.
        /// </summary>
        public static string[] GetFipsKeyExchangeAlgorithms()
        {
            DataBuffer list = new DataBuffer();
            list.Add(KexGroup14Sha1);
            list.Add(KexGroup1Sha1);
            list.Add(KexGroupExchangeSha1);
            list.Add(KexGroupExchangeSha256);
            return (string[])list.ToArray(typeof(string));
        }

        /// <summary>
        /// Compares against the two group-exchange names ignoring case.
        /// "Diffie-Hellman-Group-Exchange-SHA256" returns true, while
        /// "diffie-hellman-group14-sha256" returns false.
        /// </summary>
        public static bool IsGroupExchange(string name)
        {
            return ByteUtil.SameIgnoringCase(name, KexGroupExchangeSha1) || ByteUtil.SameIgnoringCase(name, KexGroupExchangeSha256);
        }

        /// <summary>
        /// True for the three NIST ECDH names and both curve25519 spellings, ignoring case; every
        /// Diffie-Hellman and GSS name returns false.
        /// </summary>
        public static bool IsEcdhOrCurve25519(string name)
        {
            return ByteUtil.SameIgnoringCase(name, "ecdh-sha2-nistp256")
                || ByteUtil.SameIgnoringCase(name, "ecdh-sha2-nistp384")
                || ByteUtil.SameIgnoringCase(name, "ecdh-sha2-nistp521")
                || ByteUtil.SameIgnoringCase(name, "curve25519-sha256")
                || ByteUtil.SameIgnoringCase(name, "curve25519-sha256@libssh.org");
        }

        /// <summary>
        /// "none" always comes first, whatever the provider supports, so FilterAlgorithms can fall
        /// back to it when the request is empty. Each later block adds names only when the provider
        /// reports the matching symmetric algorithm. For example, a provider with only AES and 3DES
        /// yields "none", eight AES names, then "3des-ctr" and "3des-cbc".
        /// </summary>
        public static string[] GetCipherAlgorithms()
        {
            // The provider is fetched on every call, so the list reflects whatever GetProvider
            // returns at that moment.
            CryptoProviderBase provider = CryptoProviderBase.GetProvider();
            DataBuffer list = new DataBuffer();
            list.Add("none");
            // The AES block adds eight names, covering the CTR, CBC and GCM forms.
            if (provider.IsSymmetricName("AES"))
            {
                list.Add("aes256-ctr");
                list.Add("aes256-cbc");
                list.Add("aes192-ctr");
                list.Add("aes192-cbc");
                list.Add("aes128-ctr");
                list.Add("aes128-cbc");
                list.Add("aes128-gcm@openssh.com");
                list.Add("aes256-gcm@openssh.com");
            }
            if (provider.IsSymmetricName("3DES"))
            {
                list.Add("3des-ctr");
                list.Add("3des-cbc");
            }
            // Either provider name enables the single "cast128-cbc" entry, so it is added once
            // even when both are known.
            if (provider.IsSymmetricName("CAST5") || provider.IsSymmetricName("CAST128"))
            {
                list.Add("cast128-cbc");
            }
            if (provider.IsSymmetricName("BLOWFISH"))
            {
                list.Add("blowfish-cbc");
            }
            // All three arcfour names depend on this one ARCFOUR check.
            if (provider.IsSymmetricName("ARCFOUR"))
            {
                list.Add("arcfour");
                list.Add("arcfour128");
                list.Add("arcfour256");
            }
            if (provider.IsSymmetricName("CHACHA20-POLY1305"))
            {
                list.Add("chacha20-poly1305@openssh.com");
            }
            return (string[])list.ToArray(typeof(string));
        }

        /// <summary>
        /// There is no "none" entry, so the result is empty when no asymmetric type is reported.
        /// With RSA alone it is "ssh-rsa", the RSA certificate name and "x509v3-sign-rsa".
        /// </summary>
        public static string[] GetPublicKeyAlgorithms()
        {
            CryptoProviderBase provider = CryptoProviderBase.GetProvider();
            DataBuffer list = new DataBuffer();
            if (provider.IsAsymmetricName("RSA"))
            {
                list.Add("ssh-rsa");
                list.Add("ssh-rsa-cert-v01@openssh.com");
                list.Add("x509v3-sign-rsa");
            }
            if (provider.IsAsymmetricName("DSA"))
            {
                list.Add("ssh-dss");
                list.Add("x509v3-sign-dss");
            }
            // "ssh-ed25519" is tied to the ECC check here, so it appears only when the provider
            // reports ECC.
            if (provider.IsAsymmetricName("ECC"))
            {
                list.Add("ecdsa-sha2-nistp256");
                list.Add("ecdsa-sha2-nistp384");
                list.Add("ecdsa-sha2-nistp521");
                list.Add("ssh-ed25519");
            }
            return (string[])list.ToArray(typeof(string));
        }

        /// <summary>
        /// A fixed list that does not consult the provider; "none" comes first, so an empty request
        /// filters to "none".
        /// </summary>
        public static string[] GetCompressionAlgorithms()
        {
            DataBuffer list = new DataBuffer();
            list.Add("none");
            list.Add("zlib");
            list.Add("zlib@openssh.com");
            return (string[])list.ToArray(typeof(string));
        }

        /// <summary>
        /// As with the cipher list, "none" is first. Each HMAC family adds its group of names only
        /// when the provider reports that keyed hash; the SHA-2 families each add three names, the
        /// others two.
        /// </summary>
        public static string[] GetMacAlgorithms()
        {
            CryptoProviderBase provider = CryptoProviderBase.GetProvider();
            DataBuffer list = new DataBuffer();
            list.Add("none");
            if (provider.IsKeyedHashName("HMACSHA1"))
            {
                list.Add("hmac-sha1-96");
                list.Add("hmac-sha1");
            }
            if (provider.IsKeyedHashName("HMACMD5"))
            {
                list.Add("hmac-md5");
                list.Add("hmac-md5-96");
            }
            if (provider.IsKeyedHashName("HMACSHA256"))
            {
                list.Add("hmac-sha2-256");
                list.Add("hmac-sha2-256-96");
                list.Add("hmac-sha2-256-etm@openssh.com");
            }
            if (provider.IsKeyedHashName("HMACSHA512"))
            {
                list.Add("hmac-sha2-512");
                list.Add("hmac-sha2-512-96");
                list.Add("hmac-sha2-512-etm@openssh.com");
            }
            if (provider.IsKeyedHashName("HMACRIPEMD160"))
            {
                list.Add("hmac-ripemd160");
                list.Add("hmac-ripemd160-96");
            }
            return (string[])list.ToArray(typeof(string));
        }

        /// <summary>
        /// Treats mask as bit flags: bit 1 adds the OID that GssMechanismToName maps to "Kerberos",
        /// and bit 2 adds the one it maps to "NTLM"; other bits are ignored. A mask of 0 is widened
        /// to 255 so both are selected. Mask 2 yields only the NTLM OID, and a nonzero mask with
        /// neither bit set, such as 4, yields an empty array.
        /// </summary>
        public static string[] GetGssMechanisms(int mask)
        {
            DataBuffer list = new DataBuffer();
            if (mask == 0)
            {
                mask = 255;
            }
            if ((mask & 1) != 0)
            {
                list.Add("1.2.840.113554.1.2.2");
            }
            if ((mask & 2) != 0)
            {
                list.Add("1.3.6.1.4.1.311.2.2.10");
            }
            return (string[])list.ToArray(typeof(string));
        }

        /// <summary>
        /// Reads one object identifier from the BER-encoded bytes and maps the two known OIDs to
        /// display names. Any other OID raises a CryptoException with code 1005 that includes the
        /// OID text.
        /// </summary>
        public static string GssMechanismToName(byte[] encoded)
        {
            BerCodec codec = new BerCodec(encoded);
            string oid = codec.ReadObjectIdentifierText();
            if ("1.2.840.113554.1.2.2".Equals(oid))
            {
                return "Kerberos";
            }
            if ("1.3.6.1.4.1.311.2.2.10".Equals(oid))
            {
                return "NTLM";
            }
            throw new CryptoException(1005, "Unknown GSSAPI Mechanism: " + oid);
        }

        /// <summary>
        /// Plain concatenation with no check on either part: ("group14", "sha256") gives
        /// "diffie-hellman-group14-sha256".
        /// </summary>
        private static string BuildDhKexName(string group, string hash)
        {
            return "diffie-hellman-" + group + "-" + hash;
        }

        /// <summary>
        /// Encodes the OID with BerCodec and passes the encoded bytes through
        /// ByteUtil.EncodeByFormat with format 1. The result is decoded as Latin-1, one character
        /// per byte, and appended after the "gss-&lt;group&gt;-&lt;hash&gt;-" prefix.
        /// </summary>
        private static string BuildGssKexName(string group, string hash, string mechanismOid)
        {
            BerCodec codec = new BerCodec();
            codec.WriteObjectIdentifier(mechanismOid);
            byte[] digest = ByteUtil.EncodeByFormat(1, codec.GetEncodedBytes());
            return "gss-" + group + "-" + hash + "-" + ByteUtil.DecodeLatin1(digest);
        }

        /// <summary>
        /// Each Filter wrapper pairs a freshly built supported list with the word used in the error
        /// message; that word is only used when nothing matches.
        /// </summary>
        public static string[] FilterCompressionAlgorithms(string[] requested)
        {
            return FilterAlgorithms(requested, "compression", GetCompressionAlgorithms());
        }

        public static string[] FilterCipherAlgorithms(string[] requested)
        {
            return FilterAlgorithms(requested, "cipher", GetCipherAlgorithms());
        }

        public static string[] FilterKeyExchangeAlgorithms(string[] requested)
        {
            return FilterAlgorithms(requested, "key exchange", GetKeyExchangeAlgorithms());
        }

        /// <summary>
        /// Uses the FIPS subset, so curve and ECDH names in the request are dropped, and a request
        /// holding only such names throws.
        /// </summary>
        public static string[] FilterFipsKeyExchangeAlgorithms(string[] requested)
        {
            return FilterAlgorithms(requested, "FIPS compliant key exchange", GetFipsKeyExchangeAlgorithms());
        }

        public static string[] FilterMacAlgorithms(string[] requested)
        {
            return FilterAlgorithms(requested, "message authentication code", GetMacAlgorithms());
        }

        public static string[] FilterPublicKeyAlgorithms(string[] requested)
        {
            return FilterAlgorithms(requested, "public key", GetPublicKeyAlgorithms());
        }

        /// <summary>
        /// Walks the request in its own order. For each name it keeps the first supported entry
        /// equal to it ignoring case, storing the supported spelling, and silently skips names with
        /// no match. Example: requested {"AES128-CTR", "foo"} against a cipher list containing
        /// "aes128-ctr" yields {"aes128-ctr"}.
        /// </summary>
        public static string[] FilterAlgorithms(string[] requested, string kind, string[] supported)
        {
            DataBuffer selected = new DataBuffer();
            if (requested != null && requested.Length > 0)
            {
                foreach (string name in requested)
                {
                    for (int index = 0; index < supported.Length; index++)
                    {
                        if (ByteUtil.SameIgnoringCase(name, supported[index]))
                        {
                            selected.AddItem(supported[index]);
                            break;
                        }
                    }
                }
            }
            else if (ByteUtil.SameIgnoringCase("none", supported[0]))
            {
                // With a null or empty request, the result falls back to "none" only when the
                // supported list starts with it. The key exchange and public key lists do not, so
                // an empty request for them reaches the exception below.
                selected.AddItem("none");
            }
            // Reached when no requested name matched, or when the request was empty and "none" was
            // not first in the supported list. The message lists the requested names and every
            // supported name, each joined with commas.
            if (selected.ItemCount() == 0)
            {
                string message = "There were no known " + kind
                    + " algorithms in algorithm list \"" + ByteUtil.JoinWith(requested, ",")
                    + "\". Please use one of the following algorithms: \"" + ByteUtil.JoinWith(supported, ",")
                    + "\".";
                throw new CryptoException(1005, message);
            }
            return (string[])selected.ToArray(typeof(string));
        }

        /// <summary>
        /// Any size outside 1024..8192 becomes 1024, while in-range values pass unchanged even if
        /// they are not in DhGroupSizes. So 512 and 9000 become 1024, 2000 stays 2000 and 8192
        /// stays 8192.
        /// </summary>
        public static int NormalizeDhGroupSize(int size)
        {
            if (size < 1024 || size > 8192)
            {
                size = 1024;
            }
            return size;
        }
    }

    /// <summary>
    /// Keeps a static table from "request:field" keys to format strings, plus helpers that convert
    /// between bytes and text through ByteUtil and start a PacketBuffer.
    /// </summary>
    internal sealed class ChannelRequestFormats : LineConstants
    {
        /// <summary>
        /// Within one request, each field's format repeats the previous field's format and adds one
        /// entry, so the entry count gives the field's position. For example,
        /// "pty-req:terminalheightrows" maps to "%s,i,i", its third field, and
        /// "pty-req:terminalmodes" to six entries.
        /// </summary>
        private static Hashtable RequestFieldFormats;

        /// <summary>
        /// Entries for each request are added in field order, which keeps the growing format
        /// strings aligned with the field they name.
        /// </summary>
        static ChannelRequestFormats()
        {
            RequestFieldFormats = new Hashtable();
            NetworkHelpers.SetDictionaryValue(RequestFieldFormats, "pty-req:terminaltype", "%s");
            NetworkHelpers.SetDictionaryValue(RequestFieldFormats, "pty-req:terminalwidthcharacters", "%s,i");
            NetworkHelpers.SetDictionaryValue(RequestFieldFormats, "pty-req:terminalheightrows", "%s,i,i");
            NetworkHelpers.SetDictionaryValue(RequestFieldFormats, "pty-req:terminalwidthpixels", "%s,i,i,i");
            NetworkHelpers.SetDictionaryValue(RequestFieldFormats, "pty-req:terminalheightpixels", "%s,i,i,i,i");
            NetworkHelpers.SetDictionaryValue(RequestFieldFormats, "pty-req:terminalmodes", "%s,i,i,i,i,s");
            NetworkHelpers.SetDictionaryValue(RequestFieldFormats, "x11-req:singleconnection", "%f");
            NetworkHelpers.SetDictionaryValue(RequestFieldFormats, "x11-req:x11authprotocol", "%f,s");
            NetworkHelpers.SetDictionaryValue(RequestFieldFormats, "x11-req:x11authcookie", "%f,s,s");
            NetworkHelpers.SetDictionaryValue(RequestFieldFormats, "x11-req:x11screennumber", "%f,s,s,i");
            NetworkHelpers.SetDictionaryValue(RequestFieldFormats, "env:variablename", "%s");
            NetworkHelpers.SetDictionaryValue(RequestFieldFormats, "env:variablevalue", "%s,s");
            NetworkHelpers.SetDictionaryValue(RequestFieldFormats, "exec:command", "%s");
            NetworkHelpers.SetDictionaryValue(RequestFieldFormats, "exit-status:status", "%i");
            NetworkHelpers.SetDictionaryValue(RequestFieldFormats, "exit-signal:signalName", "%s");
            NetworkHelpers.SetDictionaryValue(RequestFieldFormats, "exit-signal:coreDumped", "%s,f");
            NetworkHelpers.SetDictionaryValue(RequestFieldFormats, "exit-signal:errorMessage", "%s,f,s");
            NetworkHelpers.SetDictionaryValue(RequestFieldFormats, "exit-signal:language", "%s,f,s,s");
            NetworkHelpers.SetDictionaryValue(RequestFieldFormats, "subsystem:subsystem", "%s");
            NetworkHelpers.SetDictionaryValue(RequestFieldFormats, "xon-xoff:clientcando", "%f");
            NetworkHelpers.SetDictionaryValue(RequestFieldFormats, "signal:signalname", "%s");
        }

        /// <summary>
        /// Applies ByteUtil format 8 to the raw bytes and decodes the result as UTF-8; TextToBytes
        /// runs the opposite calls in reverse order.
        /// </summary>
        public static string BytesToText(byte[] data)
        {
            return ByteUtil.DecodeUtf8(ByteUtil.EncodeByFormat(8, data));
        }

        public static byte[] TextToBytes(string text)
        {
            return ByteUtil.DecodeByFormat(8, ByteUtil.EncodeUtf8(text));
        }

        /// <summary>
        /// Writes a zero 32-bit integer and a zero byte before the given byte, so value is the
        /// third item written to the new buffer.
        /// </summary>
        public static PacketBuffer CreateByteWriter(byte value)
        {
            PacketBuffer buffer = new PacketBuffer();
            buffer.WriteInt32(0);
            buffer.WriteUInt8(0);
            buffer.WriteByte(value);
            return buffer;
        }
    }
}
