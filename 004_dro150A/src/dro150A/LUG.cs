namespace dro150A {
internal class LUG:UL {
	/// <summary>
	/// Keys are the English strings passed to O and values are their Japanese forms; a lookup on
	/// any other string finds no entry.
	/// </summary>
	private LfR<string, string> translations = null;



	protected internal LUG() {

		// There are various "generic" strings that may need to be translated 
		// across most connectors
		this.translations = new LfR<string, string>();
		translations.O("Timeout. Please try again.", 
                    "タイムアウトしました。再度試してください。");
		translations.O("The verifier property must be set before calling this method.", 
                    "このメソッドを呼び出す前にVerifierプロパティを設定する必要があります。");
		translations.O("Unknown signature method.", "不明な署名方法。");
		translations.O("Cryptographic packages not available, unable to compute HMAC.", 
                    "暗号パッケージは利用不可能です。HMACを計算できません。。");
		translations.O("oauth signature must be specified.", 
                    "oauth_signatureを指定する必要があります。");
		translations.O("Unable to set the oauth signature.", 
                    "oauth_signatureを設定できません。");
		translations.O("No access token URL specified.", 
                    "アクセストークンURLは指定されていません。");
		translations.O("No client Id specified in ClientId property.", 
                    "ClientIdプロパティにクライアントIDは指定されていません。");
		translations.O("No client secret specified in ClientSecret property.", 
                    "ClientSecretプロパティにクライアントコードは指定されていません。");
		translations.O("Invalid authorization grant type.", "無効な承認許可タイプ。");
		translations.O("RefreshToken is required to refresh the access token.", 
                    "アクセストークンを更新するにはRefreshTokenが必要です。");
		translations.O("No request token URL specified.", 
                    "リクエストトークンURLは指定されていません。");
		translations.O("No authorization URL specified.", 
                    "承認URLは指定されていません。");
		translations.O("No token specified in Token property.", 
                    "Tokenプロパティにトークンは指定されていません。");
		translations.O("Invalid URL.", "無効なURL。");
		translations.O("Invalid CallbackURL '{0}'. Protocol scheme must be specified.", 
                    "無効なCallbackURL '{0}'。プロトコルスキームを指定する必要があります。");
		translations.O("Unknown JWT signature algorithm.", 
                    "不明なJWT署名アルゴリズム。");
		translations.O("The OAuth JWT Issuer, OAuth JWT Scope, OAuth JWT Audience properties must be specified.", 
                    "OAuth JWT Issuer、OAuth JWT Scope、OAuth JWT Audienceプロパティを指定する必要があります。");
		translations.O("The OAuth JWT Store Path, OAuth JWT Store Password, OAuth JWT Scope properties must be specified.", 
                    "OAuth JWT Store Path、OAuth JWT Store Password、OAuth JWT Scopeプロパティを指定する必要があります。");
		translations.O("Invalid URL.", "無効なURL。");
		translations.O("The RSA-SHA1 oauth signature must be specified.", 
                    "RSA-SHA1 oauth_signatureを指定する必要があります。");
		translations.O("Unable to set the oauth signature.", 
                    "OAuth署名を設定できません。");

	}

	/// <summary>
	/// A null language throws from language.Equals. For any other language, or a text with no
	/// entry, the input comes back as it was, so the result is never worse than the input.
	/// </summary>
	public string yF(string language, string text) {

		string result = text;
		if (language.Equals(LRL.P)) {

			// D returning null means the text has no translation, and the original text is kept.
			string translated = this.translations.D(text);
			if (!(translated == null)) {
				result = translated;
			}

		}
		return result;

	}

	public static LUG I = new LUG();

}
}
