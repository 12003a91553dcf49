/*
 * Holds an English-to-Japanese message table and returns the translation when the requested
 * language equals dIV.G. fl looks messages up by exact text, so keys with placeholders such as
 * '{0}' must be matched before any formatting. An unknown message, or any other language, returns
 * the input unchanged. One shared instance is built in the static field Y.
 */
namespace dro150M{
  internal class dQW : OV {
    private dcX<string, string> translations = null;
    protected internal dQW(){
      translations = new dcX<string, string>();
      translations.O("Timeout. Please try again.", "タイムアウトしました。再度試してください。");
      translations.O("The verifier property must be set before calling this method.", "このメソッドを呼び出す前にVerifierプロパティを設定する必要があります。");
      translations.O("Unknown signature method.", "不明な署名方法。");
      translations.O("Cryptographic packages not available, unable to compute HMAC.", "暗号パッケージは利用不可能です。HMACを計算できません。。");
      translations.O("oauth signature must be specified.", "oauth_signatureを指定する必要があります。");
      translations.O("Unable to set the oauth signature.", "oauth_signatureを設定できません。");
      translations.O("No access token URL specified.", "アクセストークンURLは指定されていません。");
      translations.O("No client Id specified in ClientId property.", "ClientIdプロパティにクライアントIDは指定されていません。");
      translations.O("No client secret specified in ClientSecret property.", "ClientSecretプロパティにクライアントコードは指定されていません。");
      translations.O("Invalid authorization grant type.", "無効な承認許可タイプ。");
      translations.O("RefreshToken is required to refresh the access token.", "アクセストークンを更新するにはRefreshTokenが必要です。");
      translations.O("No request token URL specified.", "リクエストトークンURLは指定されていません。");
      translations.O("No authorization URL specified.", "承認URLは指定されていません。");
      translations.O("No token specified in Token property.", "Tokenプロパティにトークンは指定されていません。");
      translations.O("Invalid URL.", "無効なURL。");
      translations.O("Invalid CallbackURL '{0}'. Protocol scheme must be specified.", "無効なCallbackURL '{0}'。プロトコルスキームを指定する必要があります。");
      translations.O("Unknown JWT signature algorithm.", "不明なJWT署名アルゴリズム。");
      translations.O("The OAuth JWT Issuer, OAuth JWT Scope, OAuth JWT Audience properties must be specified.", "OAuth JWT Issuer、OAuth JWT Scope、OAuth JWT Audienceプロパティを指定する必要があります。");
      translations.O("The OAuth JWT Store Path, OAuth JWT Store Password, OAuth JWT Scope properties must be specified.", "OAuth JWT Store Path、OAuth JWT Store Password、OAuth JWT Scopeプロパティを指定する必要があります。");
      translations.O("Invalid URL.", "無効なURL。");
      translations.O("The RSA-SHA1 oauth signature must be specified.", "RSA-SHA1 oauth_signatureを指定する必要があります。");
      translations.O("Unable to set the oauth signature.", "OAuth署名を設定できません。");
    }

    /// <summary>
    /// Example: fl(dIV.G, "Invalid URL.") returns the Japanese entry, while any other language
    /// returns "Invalid URL." unchanged. A null from translations.Y counts as not found. A null
    /// language throws at language.Equals.
    /// </summary>
    public string fl(string language, string message) {
      string retValue = message;
      if (language.Equals(dIV.G)) {
        string keyValue = translations.Y(message);
        if (keyValue != null) {
          retValue = keyValue;
        }
      }

      return retValue;
    }

    public static dQW Y = new dQW();
  }
}
