/*
 * Holds private state whose names refer to OAuth and JWT settings. Every field is set at
 * declaration and the public constructor is empty, so a new instance starts with empty strings,
 * false flags and the defaults shown.
 */
namespace dro150M{
  internal class dQX {
    private string clientId = "";
    private string clientSecret = "";
    private string callbackUrl = "";
    private string signatureMethod = "";
    private string oauthVersion = "1.0";
    private string token = "";
    private string tokenSecret = "";
    private string verifier = "";
    private string requestTokenUrl = "";
    private string authorizationUrl = "";
    private bool useRsa = false;
    private string accessTokenUrl = "";
    private string accessToken = "";
    private string refreshToken = "";
    private string grantType = "";
    private int timeout = 0;
    private string scope = "";
    private string state = "";
    private string realm = "";
    private string nonce = "";
    private int expiresIn = 3600;
    private int timestamp = 0;
    private string authorizationCode = "";
    private string signature = "";
    /// <summary>
    /// requestParameters and responseParameters each start as their own dcc, so every instance has
    /// separate, non-null collections.
    /// </summary>
    private dcc requestParameters = new dcc();
    private dcc responseParameters = new dcc();

    private string certificate = "";

    private string successMessage = "OAuth Get Authorization Successful!";
    private string failureMessage = "OAuth Get Authorization Failed!";

    private string jwtIssuer = "";
    private string jwtScope = "";
    private string jwtAudience = "";
    private string jwtStorePath = "";
    private int callbackPort = -1;
    private string jwtStorePassword = "";
    private bool isAuthorized = false;
    private string userAgent = "";
    public dQX() {
    }
  }
}
