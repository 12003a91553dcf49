/*
 * Groups four small helper types that do not use one another in this code. FGd gathers OAuth
 * client settings and gives each one a default in its constructor. FGF is a shared table that
 * returns Japanese text for known English messages under one locale. FGM holds a name, a value and
 * an enabled flag. FGk publishes an info block for a single required connectionid input and passes
 * that input to FGS.L when run.
 */
namespace dro150P {
    using FGJ = System.Data.IsolationLevel;
    using System;
    using System.Data;
    using System.Data.Common;
    using System.Net;
    using System.IO;
    using System.Windows.Forms;

    /// <summary>
    /// Every setting is a private field set in the constructor: text settings start empty and both
    /// FhZ parameter sets start as new instances, so no field is null after construction.
    /// </summary>
    internal class FGd {  
        private string requestTokenUrl;
        private string accessTokenUrl;
        private string authorizationUrl;
        private string callbackUrl;
        private string oauthVersion;
        private string requestMethod;
        private string realm;
        private string clientId;
        private string clientSecret;
        private string grantType;
        private bool authorized;
        private string scope;
        private string verifier;
        private string verifierUrl;
        private string signatureMethod;
        private int timeout;
        private string accessToken;
        private string accessTokenSecret;
        private string refreshToken;
        private string tokenSecret;
        private int accessTokenExpiresIn;
        private int accessTokenTimestamp;
        private string pollingUrl;
        private string jwtKeyStorePath;
        private FhZ firstLegParameters;
        private FhZ secondLegParameters;
        private string authorizationCode;
        private string successMessage;
        private string failureMessage;
        private string jwtKeyStorePassword;
        private string jwtSigningAlgorithm;
        private string jwtIssuer;
        private string jwtAudience;
        private int listenerPort;
        private string oauthError;
        private bool useLocalListener;
        private string status;

        public FGd() {
            requestTokenUrl = "";
            accessTokenUrl = "";
            authorizationUrl = "";
            callbackUrl = "";
            // The OAuth version starts at "1.0", unlike the other text settings, which start
            // empty.
            oauthVersion = "1.0";
            requestMethod = "";
            realm = "";
            clientId = "";
            clientSecret = "";
            grantType = "";
            authorized = false;
            scope = "";
            verifier = "";
            verifierUrl = "";
            signatureMethod = "";
            timeout = 0;
            accessToken = "";
            accessTokenSecret = "";
            refreshToken = "";
            tokenSecret = "";
            // The expiry starts at 3600 while its timestamp starts at 0; apart from listenerPort,
            // these are the only numeric defaults that are not zero.
            accessTokenExpiresIn = 3600;
            accessTokenTimestamp = 0;
            pollingUrl = "";
            jwtKeyStorePath = "";
            firstLegParameters = new FhZ();
            secondLegParameters = new FhZ();
            authorizationCode = "";
            successMessage = "OAuth Get Authorization Successful!";
            failureMessage = "OAuth Get Authorization Failed!";
            jwtKeyStorePassword = "";
            jwtSigningAlgorithm = "";
            jwtIssuer = "";
            jwtAudience = "";
            // -1 lies outside the 0–65535 TCP port range, so it cannot be mistaken for a real port
            // number.
            listenerPort = -1;
            oauthError = "";
            useLocalListener = false;
            status = "";
        }
    };

    /// <summary>
    /// G is built once, in the static constructor, so the message table is filled a single time and
    /// shared by every caller that goes through G.
    /// </summary>
    class FGF : Ir {
        public static FGF G;

        static FGF() {
            G = new FGF();
        }

        private Fwd<string, string> messages;

        /// <summary>
        /// Keys are the exact English texts, including the closing punctuation and the {0}
        /// placeholder, so a lookup only finds a match when the caller passes the same string.
        /// Because the placeholder appears in both texts, either result can still be formatted
        /// afterwards.
        /// </summary>
        protected internal FGF() {    
            // Japanese translations of the messages
            messages = new Fwd<string, string>();
            messages.f("Timeout. Please try again.", "タイムアウトしました。再度試してください。");
            messages.f("The verifier property must be set before calling this method.", "このメソッドを呼び出す前にVerifierプロパティを設定する必要があります。");
            messages.f("Unknown signature method.", "不明な署名方法。");
            messages.f("Cryptographic packages not available, unable to compute HMAC.", "暗号パッケージは利用不可能です。HMACを計算できません。。");
            messages.f("oauth signature must be specified.", "oauth_signatureを指定する必要があります。");
            messages.f("Unable to set the oauth signature.", "oauth_signatureを設定できません。");
            messages.f("No access token URL specified.", "アクセストークンURLは指定されていません。");
            messages.f("No client Id specified in ClientId property.", "ClientIdプロパティにクライアントIDは指定されていません。");
            messages.f("No client secret specified in ClientSecret property.", "ClientSecretプロパティにクライアントコードは指定されていません。");
            messages.f("Invalid authorization grant type.", "無効な承認許可タイプ。");
            messages.f("RefreshToken is required to refresh the access token.", "アクセストークンを更新するにはRefreshTokenが必要です。");
            messages.f("No request token URL specified.", "リクエストトークンURLは指定されていません。");
            messages.f("No authorization URL specified.", "承認URLは指定されていません。");
            messages.f("No token specified in Token property.", "Tokenプロパティにトークンは指定されていません。");
            messages.f("Invalid URL.", "無効なURL。");
            messages.f("Invalid CallbackURL '{0}'. Protocol scheme must be specified.", "無効なCallbackURL '{0}'。プロトコルスキームを指定する必要があります。");
            messages.f("Unknown JWT signature algorithm.", "不明なJWT署名アルゴリズム。");
            messages.f("The OAuth JWT Issuer, OAuth JWT Scope, OAuth JWT Audience properties must be specified.", "OAuth JWT Issuer、OAuth JWT Scope、OAuth JWT Audienceプロパティを指定する必要があります。");
            messages.f("The OAuth JWT Store Path, OAuth JWT Store Password, OAuth JWT Scope properties must be specified.", "OAuth JWT Store Path、OAuth JWT Store Password、OAuth JWT Scopeプロパティを指定する必要があります。");
            messages.f("Invalid URL.", "無効なURL。");
            messages.f("The RSA-SHA1 oauth signature must be specified.", "RSA-SHA1 oauth_signatureを指定する必要があります。");
            messages.f("Unable to set the oauth signature.", "OAuth署名を設定できません。");
        }

        /// <summary>
        /// Returns the Japanese text only when locale equals Fjr.O and messages.V gives a non-null
        /// value for the message. Any other locale, or a message not in the table, returns the
        /// message unchanged. Equals is called on locale, so a null locale throws
        /// NullReferenceException.
        /// </summary>
        public string Al(string locale, string message) {

            // Check for JP locale. If not set, default message will be returned.
            string result = message;
            if (locale.Equals(Fjr.O))
            {
                string translated = messages.V(message);
                if (translated != null)
                    result = translated;    
            }

            return result;
        }
    }


    /// <summary>
    /// The parameterless constructor chains to the full one with an empty name, an empty value and
    /// enabled set to true.
    /// </summary>
    internal class FGM {

	    private string name;
	    private string value;
	    private bool enabled;

        public FGM() : this("", "", true) {
        }

        public FGM(string name, string value, bool enabled) {
            this.name = name;
            this.value = value;
            this.enabled = enabled;
        }
    }

    /// <summary>
    /// vc and SD work as a pair: vc returns a fixed rsb:info block declaring one required input,
    /// connectionid, and SD reads that same name from rs.
    /// </summary>
    internal class FGk: Tk {
        public String vc() {
            String returnString = "<rsb:info desc='Close the alive http connections.'><input name='connectionid' desc='The connection id.' required='true' /></rsb:info>";
            return returnString;
        }

        public void SD(FCe rs) {
            String connId = rs.Hl("connectionid");

            // The connection id is handed to FGS.L exactly as read, with no check made here.
            FGS.L(connId);
        }
    }
}
