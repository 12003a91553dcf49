/*
 * Holds one object's OAuth 1.0 and 2.0 settings as private fields with fixed starting values.
 * These are empty strings for keys, tokens, URLs, JWT and certificate values; "1.0" for the
 * version; 3600 for the expiry; 0 for the timeout and token timestamp; -1 for the web server port;
 * and fixed success and failure messages.
 */
using rqo240H;

namespace dro150A {
internal class OAuthSettings {

	private string consumerKey = "";

	private string consumerSecret = "";

	private string token = "";

	private string tokenSecret = "";

	private string oauthVersion = "1.0";

	private string signatureMethod = "";

	private string callbackUrl = "";

	private string verifier = "";

	private string requestTokenUrl = "";

	private string authorizationUrl = "";

	private bool useOAuth2 = false;

	private string accessTokenUrl = "";

	private string accessToken = "";

	private string refreshToken = "";

	private string grantType = "";

	private int timeout = 0;



	private string realm = "";

	private string scope = "";

	private string nonce = "";

	private string timestamp = "";

	private int expiresIn = 3600;

	private int tokenTimestamp = 0;

	private string authorizationCode = "";

	private string state = "";

	/// <summary>
	/// Both parameter tables are created per instance, so two settings objects never share request
	/// or response parameters.
	/// </summary>
	private LookupTable requestParams = new LookupTable();

	private LookupTable responseParams = new LookupTable();



	private string returnUrl = "";

	private string successMessage = "OAuth Get Authorization Successful!";

	private string failureMessage = "OAuth Get Authorization Failed!";

	private string jwtIssuer = "";

	private string jwtScope = "";

	private string jwtAudience = "";




	private string jwtCertStore = "";

	private int webServerPort = -1;

	private string jwtCertPassword = "";

	private bool jwtCertLoaded = false;

	private string jwtCertSubject = "";

}
}
