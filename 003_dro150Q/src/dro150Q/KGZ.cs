/*
 * Supplies Japanese versions of fixed OAuth-related error messages. The constructor fills a
 * message-to-translation map, and Jm returns the translation when language equals Ktm.V, otherwise
 * the message as given. E is a single shared instance created when the type initializes.
 */
namespace dro150Q
{
	using System;
	internal class KGZ : GV
	{
		private Khx<string, string> translations = null;
		protected internal KGZ() : base()
		{
			// The {0} placeholder appears in both the key and its translation, so the text can
			// still be formatted with the same argument after translation.
			this.translations = new Khx<string, string>();
			this.translations.D("Timeout. Please try again.", "タイムアウトしました。再度試してください。");
			this.translations.D("The verifier property must be set before calling this method.", "このメソッドを呼び出す前にVerifierプロパティを設定する必要があります。");
			this.translations.D("Unknown signature method.", "不明な署名方法。");
			this.translations.D("Cryptographic packages not available, unable to compute HMAC.", "暗号パッケージは利用不可能です。HMACを計算できません。。");
			this.translations.D("oauth signature must be specified.", "oauth_signatureを指定する必要があります。");
			this.translations.D("Unable to set the oauth signature.", "oauth_signatureを設定できません。");
			this.translations.D("No access token URL specified.", "アクセストークンURLは指定されていません。");
			this.translations.D("No client Id specified in ClientId property.", "ClientIdプロパティにクライアントIDは指定されていません。");
			this.translations.D("No client secret specified in ClientSecret property.", "ClientSecretプロパティにクライアントコードは指定されていません。");
			this.translations.D("Invalid authorization grant type.", "無効な承認許可タイプ。");
			this.translations.D("RefreshToken is required to refresh the access token.", "アクセストークンを更新するにはRefreshTokenが必要です。");
			this.translations.D("No request token URL specified.", "リクエストトークンURLは指定されていません。");
			this.translations.D("No authorization URL specified.", "承認URLは指定されていません。");
			this.translations.D("No token specified in Token property.", "Tokenプロパティにトークンは指定されていません。");
			this.translations.D("Invalid URL.", "無効なURL。");
			this.translations.D("Invalid CallbackURL '{0}'. Protocol scheme must be specified.", "無効なCallbackURL '{0}'。プロトコルスキームを指定する必要があります。");
			this.translations.D("Unknown JWT signature algorithm.", "不明なJWT署名アルゴリズム。");
			this.translations.D("The OAuth JWT Issuer, OAuth JWT Scope, OAuth JWT Audience properties must be specified.", "OAuth JWT Issuer、OAuth JWT Scope、OAuth JWT Audienceプロパティを指定する必要があります。");
			this.translations.D("The OAuth JWT Store Path, OAuth JWT Store Password, OAuth JWT Scope properties must be specified.", "OAuth JWT Store Path、OAuth JWT Store Password、OAuth JWT Scopeプロパティを指定する必要があります。");
			this.translations.D("Invalid URL.", "無効なURL。");
			this.translations.D("The RSA-SHA1 oauth signature must be specified.", "RSA-SHA1 oauth_signatureを指定する必要があります。");
			this.translations.D("Unable to set the oauth signature.", "OAuth署名を設定できません。");
		}
		/// <summary>
		/// A null language makes Equals throw. When translations.I gives null, the message is
		/// returned unchanged. For example, Jm called with "Invalid URL." and any language other
		/// than Ktm.V returns "Invalid URL." exactly.
		/// </summary>
		public string Jm(string language, string message)
		{
			string text = message;
			if (language.Equals(Ktm.V))
			{
				string translated = this.translations.I(message);
				if (translated != null)
				{
					text = translated;
				}
			}
			return text;
		}
		/// <summary>
		/// Shared instance whose table is built once, by the constructor, during type
		/// initialization.
		/// </summary>
		public static KGZ E = new KGZ();
	}

}
