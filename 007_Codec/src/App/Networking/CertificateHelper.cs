/*
 * Reads fields from native certificate contexts, opens and fills certificate stores, puts
 * distinguished-name strings into a canonical form and matches them, maps OIDs and algorithm names
 * to labels and numeric IDs, and manages keys in the CNG software key storage provider. The
 * certificate getters take an IntPtr that must point at a CERT_CONTEXT, or at a CERT_EXTENSION for
 * the extension getters, and keep no state between calls. Most CNG methods open the provider and
 * key themselves and free both in a finally block. Key enumeration is the exception: the caller
 * calls OpenKeyStorageProvider, then NextKeyName repeatedly with the same provider handle and enum
 * state, then FreeNCryptHandle. Failures are raised as NSSystemException, with text built from the
 * last Win32 error or the returned status code.
 */
using System;
using System.Drawing;
using System.Runtime.InteropServices;
using nsoftware.Sys.Internal.Public;

namespace App.Networking
{
	/// <summary>
	/// Helper routines for X509 certificates, certificate stores and CNG keys.
	/// </summary>
	internal sealed class CertificateHelper
	{
		/// <summary>
		/// Plain container of four fields, with no logic of its own.
		/// </summary>
		internal sealed class CryptoParams
		{
			internal byte[] Data;
			internal int Flags;
			internal string Label;
			internal int Size;

			internal CryptoParams() { }
		}
		#region Methods

		/// <summary>
		/// Reads the signature algorithm OID as a null-terminated 8-bit string and passes it to
		/// MapOidToName. For example, "1.2.840.113549.1.1.11" yields "RSA_SHA256RSA". A null
		/// context or a null pCertInfo yields "".
		/// </summary>
		internal static string GetSignatureAlgorithm(IntPtr hCertContext)
		{
			unsafe {
				CERT_CONTEXT* CertContext = (CERT_CONTEXT*)hCertContext;
				if (CertContext == null || CertContext->pCertInfo == null) {
					return "";
				}
				return MapOidToName(new string((sbyte*)CertContext->pCertInfo->SignatureAlgorithm.pszObjId));
			}
		}

		/// <summary>
		/// Turns the zero-based dwVersion into a label: 0 gives "V1", 1 gives "V2", 2 gives "V3".
		/// Any other value is returned as its decimal text, so 3 gives "3". A null context or null
		/// pCertInfo gives "".
		/// </summary>
		internal static string GetVersion(IntPtr hCertContext)
		{
			unsafe {
				CERT_CONTEXT* CertContext = (CERT_CONTEXT*)hCertContext;
				if (CertContext == null || CertContext->pCertInfo == null) {
					return "";
				}
				switch (CertContext->pCertInfo->dwVersion) {
					case 0:
						return "V1";
					case 1:
						return "V2";
					case 2:
						return "V3";
					default:
						return CertContext->pCertInfo->dwVersion.ToString();
				}
			}
		}

		/// <summary>
		/// Reads the OID of the subject public key's algorithm and maps it the same way as the
		/// signature algorithm. For example, "1.2.840.10045.2.1" becomes "IdEcPublicKey", and an
		/// unlisted OID is returned as is.
		/// </summary>
		internal static string GetPublicKeyAlgorithm(IntPtr hCertContext)
		{
			unsafe {
				CERT_CONTEXT* CertContext = (CERT_CONTEXT*)hCertContext;
				if (CertContext == null || CertContext->pCertInfo == null) {
					return "";
				}
				return MapOidToName(new string((sbyte*)CertContext->pCertInfo->SubjectPublicKeyInfo.Algorithm.pszObjId));
			}
		}

		/// <summary>
		/// Copies cbData bytes of the encoded Subject name from native memory into a new managed
		/// array. The returned bytes are independent of the native context's lifetime.
		/// </summary>
		internal static byte[] GetSubject(IntPtr hCertContext)
		{
			unsafe {
				CERT_CONTEXT* CertContext = (CERT_CONTEXT*)hCertContext;
				CRYPT_BLOB cb = CertContext->pCertInfo->Subject;
				object ret = new byte[cb.cbData];
				Marshal.Copy(cb.pbData, (byte[])ret, 0, (ret as byte[]).Length);
				return ret as byte[];
			}
		}

		/// <summary>
		/// Same copy as GetSubject, but reads the Issuer blob of the certificate info.
		/// </summary>
		internal static byte[] GetIssuer(IntPtr hCertContext)
		{
			unsafe {
				CERT_CONTEXT* CertContext = (CERT_CONTEXT*)hCertContext;
				CRYPT_BLOB cb = CertContext->pCertInfo->Issuer;
				object ret = new byte[cb.cbData];
				Marshal.Copy(cb.pbData, (byte[])ret, 0, (ret as byte[]).Length);
				return (byte[])ret;
			}
		}

		/// <summary>
		/// Formats the NotBefore FILETIME with the six-field pattern shown. How each field is
		/// filled is decided by Win32Interop.FormatFileTime. Returns "" when the context or
		/// pCertInfo is null.
		/// </summary>
		internal static string GetNotBefore(IntPtr hCertContext)
		{
			unsafe {
				CERT_CONTEXT* CertContext = (CERT_CONTEXT*)hCertContext;
				if (CertContext == null || CertContext->pCertInfo == null) {
					return "";
				}
				return Win32Interop.FormatFileTime(CertContext->pCertInfo->NotBefore, "{0:D2}-{1}-{2:D4} {3:D2}:{4:D2}:{5:D2}");
			}
		}

		/// <summary>
		/// Same as GetNotBefore, using the NotAfter FILETIME and the same pattern, so the two
		/// results line up.
		/// </summary>
		internal static string GetNotAfter(IntPtr hCertContext)
		{
			unsafe {
				CERT_CONTEXT* CertContext = (CERT_CONTEXT*)hCertContext;
				if (CertContext == null || CertContext->pCertInfo == null) {
					return "";
				}
				return Win32Interop.FormatFileTime(CertContext->pCertInfo->NotAfter, "{0:D2}-{1}-{2:D4} {3:D2}:{4:D2}:{5:D2}");
			}
		}

		/// <summary>
		/// Passes the store handle, the context and dwFlags to CryptApi.n. When that returns false,
		/// throws with the message for the last Win32 error code, so no partial result is returned.
		/// </summary>
		internal static void AddCertificateToStore(IntPtr hStoreHandle, IntPtr hCertContext, int dwFlags)
		{
			unsafe {
				// The trailing null argument is passed as the last parameter of CryptApi.n.
				if (!CryptApi.n(hStoreHandle, (CERT_CONTEXT*)hCertContext, dwFlags, null)) {
					throw new NSSystemException("Can't add certificate to store: " + WinNative.FormatErrorMessage(WinNative.GetLastErrorCode()));
				}
			}
		}

		/// <summary>
		/// Tokenizer used by NormalizeDistinguishedName. It trims sp and then returns one of three
		/// things: a single "=" or ","; a quoted token including both quotes; or a bare run up to
		/// the next unescaped "," or "=". It advances sp past the token. A backslash skips the
		/// following character, so an escaped comma stays inside the token. Returns null when sp is
		/// empty or a quote is never closed. For example, sp "CN=a\,b,O=x" yields "CN", then "=",
		/// then "a\,b", then ",".
		/// </summary>
		private static string nextToken(ref string sp)
		{
			string tok = null;
			sp = sp.Trim();
			if (sp.Length == 0) {
				return null;
			}
			if (sp[0] == '=' || sp[0] == ',') {
				tok = sp.Substring(0, 1);
				sp = sp.Substring(1);
				return tok;
			}
			else if (sp[0] == 34) {
				for (int i = 1; i < sp.Length; i++) {
					if (sp[i] == '\\') {
						i++;
					}
					else if (sp[i] == '"') {
						tok = sp.Substring(0, i + 1);
						sp = sp.Substring(i + 1);
						return tok;
					}
				}
				return null;
			}
			else {
				for (int j = 0; j < sp.Length; j++) {
					if (sp[j] == '\\') {
						j++;
					}
					else if (sp[j] == ',' || sp[j] == '=') {
						tok = sp.Substring(0, j);
						sp = sp.Substring(j);
						return tok;
					}
				}
				tok = sp;
				sp = "";
				return tok;
			}
		}

		/// <summary>
		/// Parses "name=value" pairs separated by commas and uppercases the names. It replaces some
		/// name aliases and decodes "#"-prefixed hex values. It then sorts the pairs by name and
		/// then by value, and joins them with "," and no spaces. For example, "S=WA,CN=x" becomes
		/// "CN=x,ST=WA". Input that does not follow the pattern, or any exception raised while
		/// processing, returns strLongDN unchanged.
		/// </summary>
		internal static string NormalizeDistinguishedName(string strLongDN)
		{
			string ret = "";

			try {
				System.Collections.ArrayList joList = new System.Collections.ArrayList();
				System.Collections.ArrayList dnList = new System.Collections.ArrayList();
				// Parse the string into name/value pairs.
				string nvString = strLongDN;
				// Loops while text remains. Each pass consumes a name, "=", a value and then a
				// comma or the end of the string.
				for (bool nvRun = (nvString.Length > 0); nvRun; nvRun = (nvString.Length > 0)) {
					string name = nextToken(ref nvString);
					// A missing "=" after a name means the text is not a DN, so the original
					// string is returned.
					if (nextToken(ref nvString) != "=") {
						return strLongDN;
					}
					string value = nextToken(ref nvString);
					joList.Add(name.ToUpper());
					dnList.Add(value);
					object tok = nextToken(ref nvString);
					// A null token with nothing left marks a clean end after the last value.
					// Anything other than "," is a parse failure.
					if (tok == null && nvString.Length == 0) {
						break;
					}
					if ((string)tok != ",") {
						return strLongDN;
					}
				}
				// Rewrites alias names to short forms: S to ST, EMAIL or EMAILADDRESS to E, TITLE
				// to T. An "OID." prefix is stripped, and the stripped name is then tested for the
				// user-ID OID, which becomes UID.
				for (int i = 0; i < joList.Count; i++) {
					string rawName = (string)joList[i];
					if (rawName.Equals("S")) {
						joList[i] = "ST";
					}
					if (rawName.Equals("EMAIL")) {
						joList[i] = "E";
					}
					if (rawName.Equals("EMAILADDRESS")) {
						joList[i] = "E";
					}
					if (rawName.Equals("TITLE")) {
						joList[i] = "T";
					}
					if (rawName.StartsWith("OID.")) {
						rawName = rawName.Substring(4);
						// OID Value
						joList[i] = rawName;
					}
					// Uses rawName as updated by the OID prefix step, so
					// "OID.0.9.2342.19200300.100.1.1" also ends up as UID.
					if (rawName.StartsWith("0.9.2342.19200300.100.1.1")) {
						rawName = "UID";
						// user ID
						joList[i] = rawName;
					}
					string rawValue = (string)dnList[i];
					// The hex form is "#" followed by a tag byte, a length byte and then the
					// content bytes. For example, "#0C03616263" has tag 0x0C and length 3, and
					// decodes to "abc" as UTF-8. More content pairs than the length byte allows
					// cause an index exception, which the catch turns into the original string.
					if (rawValue.StartsWith("#")) {
						// unprintable value, is the string of the hex value
						byte tagByte, lenByte;
						tagByte = Convert.ToByte(((string)rawValue).Substring(1, 2), 16);
						lenByte = Convert.ToByte(((string)rawValue).Substring(3, 2), 16);

						byte[] value = new byte[lenByte];
						int vIndex = 0;
						// Starts after "#", the two tag digits and the two length digits. Each
						// step reads one two-digit hex byte.
						for (int vString = 5; vString < rawValue.Length; vString += 2) {
							value[vIndex] = Convert.ToByte(rawValue.Substring(vString, 2), 16);
							vIndex++;
						}

						// Tag 0x0C is decoded as UTF-8 and tag 0x1E as big-endian UTF-16. Any
						// other tag uses the system default encoding.
						if (tagByte == 0x0C) {
							rawValue = System.Text.Encoding.UTF8.GetString(value);
						}
						else if (tagByte == 0x1E) {
							rawValue = System.Text.Encoding.BigEndianUnicode.GetString(value);
						}
						else {
							rawValue = System.Text.Encoding.Default.GetString(value);
						}
						dnList[i] = rawValue;
					}
				}
				// Bubble sort over the parallel lists. Each pass moves the smallest remaining pair
				// down to index i. Names and values are swapped together, so every value stays
				// with its name.
				for (int i = 0; i < joList.Count; i++) {
					for (int j = joList.Count - 1; j > i; j--) {
						string a = (string)joList[j - 1];
						string b = (string)joList[j];
						string x = (string)dnList[j - 1];
						string y = (string)dnList[j];
						// Orders by name first. Equal names fall back to comparing values, so two
						// OU entries end up in a fixed order no matter how they appeared in the
						// input.
						bool s = (a.CompareTo(b) > 0) || ((a.CompareTo(b) == 0) && (x.CompareTo(y) > 0));
						if (s) {
							joList[j - 1] = b;
							dnList[j - 1] = y;
							joList[j] = a;
							dnList[j] = x;
						}
					}
				}
				// Joins the pairs with a bare ",". Because of this, two inputs that differ only in
				// spacing or order produce the same string.
				for (int i = 0; i < joList.Count; i++) {
					if (ret.Length > 0) ret += ",";
					ret += ((string)joList[i]) + "=" + ((string)dnList[i]);
				}
			}
			catch (Exception) {
				// A null name or value from a truncated string, or a bad hex digit, lands here,
				// and the caller gets the input back.
				ret = strLongDN;
			}
			return ret;
		}
		/// <summary>
		/// Returns cExtension from the certificate info, or 0 when the context or pCertInfo is
		/// null.
		/// </summary>
		internal static int GetExtensionCount(IntPtr hCertContext)
		{
			unsafe {
				CERT_CONTEXT* CertContext = (CERT_CONTEXT*)hCertContext;
				if (CertContext == null || CertContext->pCertInfo == null) {
					return 0;
				}
				return (int)CertContext->pCertInfo->cExtension;
			}
		}

		/// <summary>
		/// The handle is read as a pointer to a CERT_EXTENSION, not a certificate context. The OID
		/// is copied into a managed string.
		/// </summary>
		internal static string GetExtensionOid(IntPtr hCertContext)
		{
			unsafe {
				CERT_EXTENSION* CertExtension = (CERT_EXTENSION*)hCertContext;
				string retVal = new string((sbyte*)CertExtension->pszObjId);
				return retVal;
			}
		}

		/// <summary>
		/// Reads fCritical from the same CERT_EXTENSION pointer that GetExtensionOid expects.
		/// </summary>
		internal static bool IsExtensionCritical(IntPtr hCertContext)
		{
			unsafe {
				CERT_EXTENSION* CertExtension = (CERT_EXTENSION*)hCertContext;
				return CertExtension->fCritical;
			}
		}

		/// <summary>
		/// Walks every certificate returned by CryptApi.W for the store. For each one it fills a
		/// KeyContainerInfo through CryptApi.H and passes that record's d, Y, c and P fields, with
		/// bit 16 added to P, to CryptAcquireContext.
		/// </summary>
		unsafe internal static void AcquireCertificatePrivateKeys(IntPtr hStore)
		{
			KeyContainerInfo keyInfo;
			CERT_CONTEXT* pCert = null;
			int dwEncoding = 65537;
			// The previous pCert is passed back on every call. The loop ends when the call returns
			// null, so pCert starts as null to begin from the first certificate.
			while ((pCert = CryptApi.W(hStore, dwEncoding, 0, 0, IntPtr.Zero, pCert)) != null) {
				int dwSizeRequired = 512;
				IntPtr hCryptContext = IntPtr.Zero;
				// dwSizeRequired is reset to 512 on every pass, because the call may change it
				// through the ref parameter.
				if (CryptApi.H(pCert, 2, &keyInfo, ref dwSizeRequired)) {
					WinSSL.CryptAcquireContext.Invoke(ref hCryptContext, new string(keyInfo.d), new string(keyInfo.Y), keyInfo.c, keyInfo.P | 16u);
				}
				// The next find call releases pCert as the previous context.
			}
		}

		/// <summary>
		/// Opens the store with persist set to true, so no extra flag is added to the store types.
		/// </summary>
		internal static IntPtr OpenCertificateStore(CRYPT_BLOB cb, string storename)
		{
			return OpenStoreWithFlags(cb, storename, true);
		}

		/// <summary>
		/// Tries two store types in order and stops at the first non-zero handle. Throws with the
		/// last Win32 error message when neither attempt gives a handle. The caller owns the
		/// returned handle.
		/// </summary>
		unsafe internal static IntPtr OpenStoreWithFlags(CRYPT_BLOB cb, string storename, bool persist)
		{
			// When persist is false, 32768 is ORed into both store types. When it is true, the
			// types are used unchanged.
			uint flags = persist ? 0u : 32768u;
			uint[] storeTypes = new uint[] { 1u | flags, 33u | flags };
			IntPtr retVal = IntPtr.Zero;
			// The condition on retVal stops the loop as soon as an attempt succeeds, so the second
			// type is only tried after the first fails.
			for (int i = 0; (retVal == IntPtr.Zero) && (i < storeTypes.Length); ++i) {
				retVal = CryptApi.D(&cb, storename, storeTypes[i]);

				// some stores require a null store name, if no store found, try again with no name
				if (retVal == IntPtr.Zero && "" == storename) {
					retVal = CryptApi.D(&cb, null, storeTypes[i]);
				}
			}

			// Reached with zero only after every type, and for an empty name the null-name retry
			// too, has failed.
			if (retVal == IntPtr.Zero) {
				throw new NSSystemException("Cannot open certificate store: " + WinNative.GetLastErrorMessage());
			}
			return retVal;
		}

		/// <summary>
		/// Returns the string representation of a SignatureAlgorithm.
		/// </summary>
		internal static string MapOidToName(string oid)
		{
			// Matches exact dotted strings; the first equal entry wins. A null oid throws here,
			// before any comparison.
			if (oid.Equals("1.2.840.113549")) return "RSA";
			if (oid.Equals("1.2.840.113549.1")) return "PKCS";
			if (oid.Equals("1.2.840.113549.2")) return "RSA_HASH";
			if (oid.Equals("1.2.840.113549.3")) return "RSA_ENCRYPT";
			if (oid.Equals("1.2.840.113549.1.1")) return "PKCS_1";
			if (oid.Equals("1.2.840.113549.1.2")) return "PKCS_2";
			if (oid.Equals("1.2.840.113549.1.3")) return "PKCS_3";
			if (oid.Equals("1.2.840.113549.1.4")) return "PKCS_4";
			if (oid.Equals("1.2.840.113549.1.5")) return "PKCS_5";
			if (oid.Equals("1.2.840.113549.1.6")) return "PKCS_6";
			if (oid.Equals("1.2.840.113549.1.7")) return "PKCS_7";
			if (oid.Equals("1.2.840.113549.1.8")) return "PKCS_8";
			if (oid.Equals("1.2.840.113549.1.9")) return "PKCS_9";
			if (oid.Equals("1.2.840.113549.1.10")) return "PKCS_10";
			if (oid.Equals("1.2.840.113549.1.12")) return "PKCS_12";
			if (oid.Equals("1.2.840.113549.1.1.2")) return "RSA_MD2";
			if (oid.Equals("1.2.840.113549.1.1.3")) return "RSA_MD4";
			if (oid.Equals("1.2.840.113549.1.1.4")) return "RSA_MD5";
			if (oid.Equals("1.2.840.113549.1.1.1")) return "RSA_RSA";
			if (oid.Equals("1.2.840.113549.1.1.2")) return "RSA_MD2RSA";
			if (oid.Equals("1.2.840.113549.1.1.3")) return "RSA_MD4RSA";
			if (oid.Equals("1.2.840.113549.1.1.4")) return "RSA_MD5RSA";
			if (oid.Equals("1.2.840.113549.1.1.5")) return "RSA_SHA1RSA";
			if (oid.Equals("1.2.840.113549.1.1.6")) return "RSA_SETOAEP_RSA";
			if (oid.Equals("1.2.840.113549.1.1.11")) return "RSA_SHA256RSA";
			if (oid.Equals("1.2.840.113549.1.1.12")) return "RSA_SHA384RSA";
			if (oid.Equals("1.2.840.113549.1.1.13")) return "RSA_SHA512RSA";
			if (oid.Equals("1.2.840.113549.1.1.14")) return "RSA_SHA224RSA";
			if (oid.Equals("1.2.840.113549.1.3.1")) return "RSA_DH";
			if (oid.Equals("1.2.840.113549.1.7.1")) return "RSA_data";
			if (oid.Equals("1.2.840.113549.1.7.2")) return "RSA_signedData";
			if (oid.Equals("1.2.840.113549.1.7.3")) return "RSA_envelopedData";
			if (oid.Equals("1.2.840.113549.1.7.4")) return "RSA_signEnvData";
			if (oid.Equals("1.2.840.113549.1.7.5")) return "RSA_digestedData";
			if (oid.Equals("1.2.840.113549.1.7.5")) return "RSA_hashedData";
			if (oid.Equals("1.2.840.113549.1.7.6")) return "RSA_encryptedData";
			if (oid.Equals("1.2.840.113549.1.9.1")) return "RSA_emailAddr";
			if (oid.Equals("1.2.840.113549.1.9.2")) return "RSA_unstructName";
			if (oid.Equals("1.2.840.113549.1.9.3")) return "RSA_contentType";
			if (oid.Equals("1.2.840.113549.1.9.4")) return "RSA_messageDigest";
			if (oid.Equals("1.2.840.113549.1.9.5")) return "RSA_signingTime";
			if (oid.Equals("1.2.840.113549.1.9.6")) return "RSA_counterSign";
			if (oid.Equals("1.2.840.113549.1.9.7")) return "RSA_challengePwd";
			if (oid.Equals("1.2.840.113549.1.9.8")) return "RSA_unstructAddr";
			if (oid.Equals("1.2.840.113549.1.9.9")) return "RSA_extCertAttrs";
			if (oid.Equals("1.2.840.113549.1.9.15")) return "RSA_SMIMECapabilities";
			if (oid.Equals("1.2.840.113549.1.9.15.1")) return "RSA_preferSignedData";
			if (oid.Equals("1.2.840.113549.3.2")) return "RSA_RC2CBC";
			if (oid.Equals("1.2.840.113549.3.4")) return "RSA_RC4";
			if (oid.Equals("1.2.840.113549.3.7")) return "RSA_DES_EDE3_CBC";
			if (oid.Equals("1.2.840.113549.3.9")) return "RSA_RC5_CBCPad";
			if (oid.Equals("1.2.840.10046")) return "ANSI_x942";
			if (oid.Equals("1.2.840.10046.2.1")) return "ANSI_x942_DH";
			if (oid.Equals("1.2.840.10040")) return "X957";
			if (oid.Equals("1.2.840.10040.4.1")) return "X957_DSA";
			if (oid.Equals("1.2.840.10040.4.3")) return "DATA_STRUCTURE";
			if (oid.Equals("2.5")) return "DS";
			if (oid.Equals("2.5.8")) return "DSALG";
			if (oid.Equals("2.5.8.1")) return "DSALG_CRPT";
			if (oid.Equals("2.5.8.2")) return "DSALG_HASH";
			if (oid.Equals("2.5.8.3")) return "DSALG_SIGN";
			if (oid.Equals("2.5.8.1.1")) return "DSALG_RSA";
			if (oid.Equals("1.3.14")) return "OIW";
			if (oid.Equals("1.3.14.3.2")) return "OIWSEC";
			if (oid.Equals("1.3.14.3.2.2")) return "OIWSEC_md4RSA";
			if (oid.Equals("1.3.14.3.2.3")) return "OIWSEC_md5RSA";
			if (oid.Equals("1.3.14.3.2.4")) return "OIWSEC_md4RSA2";
			if (oid.Equals("1.3.14.3.2.6")) return "OIWSEC_desECB";
			if (oid.Equals("1.3.14.3.2.7")) return "OIWSEC_desCBC";
			if (oid.Equals("1.3.14.3.2.8")) return "OIWSEC_desOFB";
			if (oid.Equals("1.3.14.3.2.9")) return "OIWSEC_desCFB";
			if (oid.Equals("1.3.14.3.2.10")) return "OIWSEC_desMAC";
			if (oid.Equals("1.3.14.3.2.11")) return "OIWSEC_rsaSign";
			if (oid.Equals("1.3.14.3.2.12")) return "OIWSEC_dsa";
			if (oid.Equals("1.3.14.3.2.13")) return "OIWSEC_shaDSA";
			if (oid.Equals("1.3.14.3.2.14")) return "OIWSEC_mdc2RSA";
			if (oid.Equals("1.3.14.3.2.15")) return "OIWSEC_shaRSA";
			if (oid.Equals("1.3.14.3.2.16")) return "OIWSEC_dhCommMod";
			if (oid.Equals("1.3.14.3.2.17")) return "OIWSEC_desEDE";
			if (oid.Equals("1.3.14.3.2.18")) return "OIWSEC_sha";
			if (oid.Equals("1.3.14.3.2.19")) return "OIWSEC_mdc2";
			if (oid.Equals("1.3.14.3.2.20")) return "OIWSEC_dsaComm";
			if (oid.Equals("1.3.14.3.2.21")) return "OIWSEC_dsaCommSHA";
			if (oid.Equals("1.3.14.3.2.22")) return "OIWSEC_rsaXchg";
			if (oid.Equals("1.3.14.3.2.23")) return "OIWSEC_keyHashSeal";
			if (oid.Equals("1.3.14.3.2.24")) return "OIWSEC_md2RSASign";
			if (oid.Equals("1.3.14.3.2.25")) return "OIWSEC_md5RSASign";
			if (oid.Equals("1.3.14.3.2.26")) return "OIWSEC_sha1";
			if (oid.Equals("1.3.14.3.2.27")) return "OIWSEC_dsaSHA1";
			if (oid.Equals("1.3.14.3.2.28")) return "OIWSEC_dsaCommSHA1";
			if (oid.Equals("1.3.14.3.2.29")) return "OIWSEC_sha1RSASign";
			if (oid.Equals("1.3.14.7.2")) return "OIWDIR";
			if (oid.Equals("1.3.14.7.2.1")) return "OIWDIR_CRPT";
			if (oid.Equals("1.3.14.7.2.2")) return "OIWDIR_HASH";
			if (oid.Equals("1.3.14.7.2.3")) return "OIWDIR_SIGN";
			if (oid.Equals("1.3.14.7.2.2.1")) return "OIWDIR_md2";
			if (oid.Equals("1.3.14.7.2.3.1")) return "OIWDIR_md2RSA";
			if (oid.Equals("2.16.840.1.101.2.1")) return "INFOSEC";
			if (oid.Equals("2.16.840.1.101.2.1.1.1")) return "INFOSEC_sdnsSignature";
			if (oid.Equals("2.16.840.1.101.2.1.1.2")) return "INFOSEC_mosaicSignature";
			if (oid.Equals("2.16.840.1.101.2.1.1.3")) return "INFOSEC_sdnsConfidentiality";
			if (oid.Equals("2.16.840.1.101.2.1.1.4")) return "INFOSEC_mosaicConfidentiality";
			if (oid.Equals("2.16.840.1.101.2.1.1.5")) return "INFOSEC_sdnsIntegrity";
			if (oid.Equals("2.16.840.1.101.2.1.1.6")) return "INFOSEC_mosaicIntegrity";
			if (oid.Equals("2.16.840.1.101.2.1.1.7")) return "INFOSEC_sdnsTokenProtection";
			if (oid.Equals("2.16.840.1.101.2.1.1.8")) return "INFOSEC_mosaicTokenProtection";
			if (oid.Equals("2.16.840.1.101.2.1.1.9")) return "INFOSEC_sdnsKeyManagement";
			if (oid.Equals("2.16.840.1.101.2.1.1.10")) return "INFOSEC_mosaicKeyManagement";
			if (oid.Equals("2.16.840.1.101.2.1.1.11")) return "INFOSEC_sdnsKMandSig";
			if (oid.Equals("2.16.840.1.101.2.1.1.12")) return "INFOSEC_mosaicKMandSig";
			if (oid.Equals("2.16.840.1.101.2.1.1.13")) return "INFOSEC_SuiteASignature";
			if (oid.Equals("2.16.840.1.101.2.1.1.14")) return "INFOSEC_SuiteAConfidentiality";
			if (oid.Equals("2.16.840.1.101.2.1.1.15")) return "INFOSEC_SuiteAIntegrity";
			if (oid.Equals("2.16.840.1.101.2.1.1.16")) return "INFOSEC_SuiteATokenProtection";
			if (oid.Equals("2.16.840.1.101.2.1.1.17")) return "INFOSEC_SuiteAKeyManagement";
			if (oid.Equals("2.16.840.1.101.2.1.1.18")) return "INFOSEC_SuiteAKMandSig";
			if (oid.Equals("2.16.840.1.101.2.1.1.19")) return "INFOSEC_mosaicUpdatedSig";
			if (oid.Equals("2.16.840.1.101.2.1.1.20")) return "INFOSEC_mosaicKMandUpdSig";
			if (oid.Equals("2.16.840.1.101.2.1.1.21")) return "INFOSEC_mosaicUpdatedInteg";
			if (oid.Equals("1.2.840.10045.2.1")) return "IdEcPublicKey";
			// Unlisted OIDs are returned as they are, so callers always receive a displayable
			// string.
			return oid;
		}

		/// <summary>
		/// Returns true when rawTag appears verbatim in containerDN. Otherwise it rebuilds rawTag
		/// with its comma-separated parts in reverse order, joined by ", ", and searches again. For
		/// example, "CN=a,O=b" is rebuilt as "O=b, CN=a".
		/// </summary>
		internal static bool ContainsNormalizedName(string rawTag, string containerDN)
		{
			// Fast path for an exact substring match.
			if (containerDN.IndexOf(rawTag) >= 0) {
				return true;
			}
			System.Text.StringBuilder result = new System.Text.StringBuilder();
			int i = 0;
			bool inquotes = false;
			for (int rtIdx = 0; rtIdx < rawTag.Length; rtIdx++) {
				char c = rawTag[rtIdx];
				// i counts the characters written into the current part. Spaces are dropped while
				// i is 0, so leading blanks after a comma disappear.
				if (i == 0 && c == ' ') {
					continue;
				}
				// An unquoted comma closes the current part. ", " is inserted at the front, and
				// the next part is then built in front of it by inserting at positions 0, 1, 2 and
				// so on. This is what reverses the order of the parts.
				if (!inquotes && c == ',') {
					i = 0;
					result.Insert(0, ", ");
				}
				else {
					// Each double quote toggles inquotes, so commas between quotes are copied as
					// ordinary characters.
					if (c == '\x0022') inquotes = !inquotes;
					result.Insert(i++, c);
				}
			}
			// The second search uses the reversed form, so a tag written in the opposite part
			// order can still match.
			return containerDN.IndexOf(result.ToString()) >= 0;
		}

		/// <summary>
		/// Trims and uppercases s, so " calg_sha1 " matches CALG_SHA1. Stores the numeric ID for a
		/// listed CALG_ name and returns true. An unknown name returns false and leaves hashAlg
		/// unchanged.
		/// </summary>
		internal static bool TryGetAlgorithmId(string s, ref uint hashAlg)
		{
			// Throws when s is null, because Trim is called directly on it.
			string ss = s.Trim().ToUpper();
			if (ss.Equals("CALG_3DES")) {
				hashAlg = 26115u;
				return true;
			}
			if (ss.Equals("CALG_3DES_112")) {
				hashAlg = 26121u;
				return true;
			}
			if (ss.Equals("CALG_AES")) {
				hashAlg = 26129u;
				return true;
			}
			if (ss.Equals("CALG_AES_128")) {
				hashAlg = 26126u;
				return true;
			}
			if (ss.Equals("CALG_AES_192")) {
				hashAlg = 26127u;
				return true;
			}
			if (ss.Equals("CALG_AES_256")) {
				hashAlg = 26128u;
				return true;
			}
			if (ss.Equals("CALG_AGREEDKEY_ANY")) {
				hashAlg = 43523u;
				return true;
			}
			if (ss.Equals("CALG_CYLINK_MEK")) {
				hashAlg = 26124u;
				return true;
			}
			if (ss.Equals("CALG_DES")) {
				hashAlg = 26113u;
				return true;
			}
			if (ss.Equals("CALG_DESX")) {
				hashAlg = 26116u;
				return true;
			}
			if (ss.Equals("CALG_DH_EPHEM")) {
				hashAlg = 43522u;
				return true;
			}
			if (ss.Equals("CALG_DH_SF")) {
				hashAlg = 43521u;
				return true;
			}
			if (ss.Equals("CALG_DSS_SIGN")) {
				hashAlg = 8704u;
				return true;
			}
			if (ss.Equals("CALG_ECDH")) {
				hashAlg = 43525u;
				return true;
			}
			if (ss.Equals("CALG_ECDH_EPHEM")) {
				hashAlg = 44550u;
				return true;
			}
			if (ss.Equals("CALG_ECDSA")) {
				hashAlg = 8707u;
				return true;
			}
			if (ss.Equals("CALG_ECMQV")) {
				hashAlg = 40961u;
				return true;
			}
			if (ss.Equals("CALG_HASH_REPLACE_OWF")) {
				hashAlg = 32779u;
				return true;
			}
			if (ss.Equals("CALG_HUGHES_MD5")) {
				hashAlg = 40963u;
				return true;
			}
			if (ss.Equals("CALG_HMAC")) {
				hashAlg = 32777u;
				return true;
			}
			if (ss.Equals("CALG_KEA_KEYX")) {
				hashAlg = 43524u;
				return true;
			}
			if (ss.Equals("CALG_MAC")) {
				hashAlg = 32773u;
				return true;
			}
			if (ss.Equals("CALG_MD2")) {
				hashAlg = 32769u;
				return true;
			}
			if (ss.Equals("CALG_MD4")) {
				hashAlg = 32770u;
				return true;
			}
			if (ss.Equals("CALG_MD5")) {
				hashAlg = 32771u;
				return true;
			}
			if (ss.Equals("CALG_NO_SIGN")) {
				hashAlg = 8192u;
				return true;
			}
			if (ss.Equals("CALG_OID_INFO_CNG_ONLY")) {
				hashAlg = uint.MaxValue;
				return true;
			}
			if (ss.Equals("CALG_OID_INFO_PARAMETERS")) {
				hashAlg = 4294967294u;
				return true;
			}
			if (ss.Equals("CALG_PCT1_MASTER")) {
				hashAlg = 19460u;
				return true;
			}
			if (ss.Equals("CALG_RC2")) {
				hashAlg = 26114u;
				return true;
			}
			if (ss.Equals("CALG_RC4")) {
				hashAlg = 26625u;
				return true;
			}
			if (ss.Equals("CALG_RC5")) {
				hashAlg = 26125u;
				return true;
			}
			if (ss.Equals("CALG_RSA_KEYX")) {
				hashAlg = 41984u;
				return true;
			}
			if (ss.Equals("CALG_RSA_SIGN")) {
				hashAlg = 9216u;
				return true;
			}
			if (ss.Equals("CALG_SCHANNEL_ENC_KEY")) {
				hashAlg = 19463u;
				return true;
			}
			if (ss.Equals("CALG_SCHANNEL_MAC_KEY")) {
				hashAlg = 19459u;
				return true;
			}
			if (ss.Equals("CALG_SCHANNEL_MASTER_HASH")) {
				hashAlg = 19458u;
				return true;
			}
			if (ss.Equals("CALG_SEAL")) {
				hashAlg = 26626u;
				return true;
			}
			if (ss.Equals("CALG_SHA")) {
				hashAlg = 32772u;
				return true;
			}
			// CALG_SHA and CALG_SHA1 both yield 32772, so either spelling gives the same ID.
			if (ss.Equals("CALG_SHA1")) {
				hashAlg = 32772u;
				return true;
			}
			if (ss.Equals("CALG_SHA_256")) {
				hashAlg = 32780u;
				return true;
			}
			if (ss.Equals("CALG_SHA_384")) {
				hashAlg = 32781u;
				return true;
			}
			if (ss.Equals("CALG_SHA_512")) {
				hashAlg = 32782u;
				return true;
			}
			if (ss.Equals("CALG_SKIPJACK")) {
				hashAlg = 26122u;
				return true;
			}
			if (ss.Equals("CALG_SSL2_MASTER")) {
				hashAlg = 19461u;
				return true;
			}
			if (ss.Equals("CALG_SSL3_MASTER")) {
				hashAlg = 19457u;
				return true;
			}
			if (ss.Equals("CALG_SSL3_SHAMD5")) {
				hashAlg = 32776u;
				return true;
			}
			if (ss.Equals("CALG_TEK")) {
				hashAlg = 26123u;
				return true;
			}
			if (ss.Equals("CALG_TLS1_MASTER")) {
				hashAlg = 19462u;
				return true;
			}
			if (ss.Equals("CALG_TLS1PRF")) {
				hashAlg = 32778u;
				return true;
			}
			// Reached only when no listed name matched. hashAlg still holds the caller's value.
			return false;
		}

		/// <summary>
		/// Opens the named key in the software key storage provider and exports it as a
		/// PKCS8_PRIVATEKEY blob. Returns exactly the exported bytes. A non-zero status from any
		/// step throws with its formatted message. Both handles are freed either way.
		/// </summary>
		internal static byte[] ExportPkcs8PrivateKey(string keyName)
		{
			IntPtr hProvider = IntPtr.Zero;
			IntPtr hPrivateKey = IntPtr.Zero;
			byte[] blob = null;
			try {
				// Open a CNG key storage provider.
				uint ss = WinSSL.NCryptOpenStorageProvider(ref hProvider, "Microsoft Software Key Storage Provider");
				if (ss != 0U) {
					throw new NSSystemException("Could not open storage provider: " + WinNative.FormatErrorMessage((int)ss));
				}

				// Open the key.
				ss = WinSSL.NCryptOpenKey(hProvider, ref hPrivateKey, keyName, 0, 0);
				if (ss != 0U) {
					throw new NSSystemException("Could not open key: " + WinNative.FormatErrorMessage((int)ss));
				}

				// Fixed 12000-byte export buffer. sKeyBlob receives the number of bytes actually
				// written.
				byte[] pbKey = new byte[12000];
				int sKeyBlob = 0;
				ss = WinSSL.NCryptExportKey.Invoke(hPrivateKey, IntPtr.Zero, "PKCS8_PRIVATEKEY", IntPtr.Zero, pbKey, pbKey.Length, out sKeyBlob, 0);
				if (ss != 0U) {
					throw new NSSystemException("Could not export key: " + WinNative.FormatErrorMessage((int)ss));
				}

				// Trims the buffer to sKeyBlob bytes. For example, a 1216-byte export returns a
				// 1216-byte array.
				blob = new byte[sKeyBlob];
				Array.Copy(pbKey, 0, blob, 0, sKeyBlob);
			}
			finally {
				// Frees the key before the provider. Either handle is skipped if it was never
				// opened.
				if (hPrivateKey != IntPtr.Zero) WinSSL.NCryptFreeObject(hPrivateKey);
				if (hProvider != IntPtr.Zero) WinSSL.NCryptFreeObject(hProvider);
			}
			return blob;
		}

		/// <summary>
		/// Opens the provider, opens keyName with the given flags, and deletes the key. flags are
		/// used only to open the key; the delete call always passes 0. Any non-zero status throws.
		/// The finally block frees the handles that were opened.
		/// </summary>
		internal static void DeleteKey(string keyName, uint flags)
		{
			IntPtr hProvider = IntPtr.Zero;
			IntPtr hKey = IntPtr.Zero;

			try {
				// Open a CNG key storage provider.
				uint ss = WinSSL.NCryptOpenStorageProvider(ref hProvider, "Microsoft Software Key Storage Provider");
				if (ss != 0U) {
					throw new NSSystemException("Could not open storage provider: " + WinNative.FormatErrorMessage((int)ss));
				}

				// Open the key.
				ss = WinSSL.NCryptOpenKey(hProvider, ref hKey, keyName, 0, (int)flags);
				if (ss != 0U) {
					throw new NSSystemException("Could not open key: " + WinNative.FormatErrorMessage((int)ss));
				}

				// Delete the key.
				ss = WinSSL.NCryptDeleteKey(hKey, 0);
				if (ss != 0U) {
					throw new NSSystemException("Could not delete key: " + WinNative.FormatErrorMessage((int)ss));
				}
			}
			finally {
				if (hKey != IntPtr.Zero)
					WinSSL.NCryptFreeObject(hKey);

				if (hProvider != IntPtr.Zero)
					WinSSL.NCryptFreeObject(hProvider);
			}
		}

		/// <summary>
		/// Opens the software key storage provider and returns its handle to the caller. The caller
		/// must release it with FreeNCryptHandle after enumerating with NextKeyName. Throws on a
		/// non-zero status.
		/// </summary>
		internal static IntPtr OpenKeyStorageProvider()
		{
			IntPtr hProvider = IntPtr.Zero;

			uint ss = WinSSL.NCryptOpenStorageProvider(ref hProvider, "Microsoft Software Key Storage Provider");
			if (ss != 0) {
				throw new NSSystemException("Could not open storage provider: " + WinNative.FormatErrorMessage((int)ss));
			}
			return hProvider;
		}

		/// <summary>
		/// Advances a key enumeration on hProvider. enumState must start as IntPtr.Zero and be
		/// passed back unchanged on every later call. When a key name comes back, the key is opened
		/// and its 4-byte Length and Key Usage properties are read into the ref outputs. The return
		/// value is true exactly when NCryptEnumKeys returned status 0.
		/// </summary>
		internal static bool NextKeyName(IntPtr hProvider, ref IntPtr enumState, uint flags, ref string retKeyName, ref string retAlgId, ref int retKeyLength, ref int retKeyFlags)
		{
			IntPtr ppKeyName = IntPtr.Zero;
			// ppKeyName can be non-zero even when the status is not 0, so the name is checked
			// separately from ss.
			uint ss = WinSSL.NCryptEnumKeys(hProvider, ref ppKeyName, ref enumState, (int)flags);
			if (ppKeyName != IntPtr.Zero) {
				NCryptKeyName key = (NCryptKeyName)Marshal.PtrToStructure(ppKeyName, typeof(NCryptKeyName));

				IntPtr hKey = IntPtr.Zero;
				object pbLength = new byte[4];
				object pbUsage = new byte[4];
				int pcbResult = 0;
				// When opening the key or reading either property fails, the method returns true
				// with the ref outputs left as they were.
				if (WinSSL.NCryptOpenKey(hProvider, ref hKey, key.pszName, 0, 0) != 0) {
					if (hKey != IntPtr.Zero) WinSSL.NCryptFreeObject(hKey);
					return true;
				}
				if (WinSSL.NCryptGetProperty(hKey, "Length", (byte[])pbLength, 4, ref pcbResult, 0) != 0) {
					if (hKey != IntPtr.Zero) WinSSL.NCryptFreeObject(hKey);
					return true;
				}
				if (WinSSL.NCryptGetProperty(hKey, "Key Usage", pbUsage as byte[], 4, ref pcbResult, 0) != 0) {
					if (hKey != IntPtr.Zero) WinSSL.NCryptFreeObject(hKey);
					return true;
				}
				WinSSL.NCryptFreeObject(hKey);

				retKeyName = key.pszName;
				retAlgId = key.pszAlgid;
				// Builds each 4-byte property little-endian. For example, the bytes 00 08 00 00
				// give 2048.
				retKeyLength = ((byte[])pbLength)[0] | ((byte[])pbLength)[1] << 8 | ((byte[])pbLength)[2] << 16 | ((byte[])pbLength)[3] << 24;
				retKeyFlags = ((byte[])pbUsage)[0] | ((byte[])pbUsage)[1] << 8 | ((byte[])pbUsage)[2] << 16 | ((byte[])pbUsage)[3] << 24;
			}
			// A non-zero status, such as the end of the enumeration, returns false. This lets the
			// caller stop looping and then free the provider.
			return ss == 0;
		}

		/// <summary>
		/// Releases a provider handle obtained from OpenKeyStorageProvider.
		/// </summary>
		internal static void FreeNCryptHandle(IntPtr hProvider)
		{
			WinSSL.NCryptFreeObject(hProvider);
		}

		/// <summary>
		/// Returns true only if both the provider and keyName open with status 0. A failure at
		/// either step returns false instead of throwing.
		/// </summary>
		internal static bool KeyExists(string keyName)
		{
			IntPtr hProvider = IntPtr.Zero;
			IntPtr hKey = IntPtr.Zero;

			try {
				// Open a CNG key storage provider.
				if (WinSSL.NCryptOpenStorageProvider(ref hProvider, "Microsoft Software Key Storage Provider") != 0U)
					return false;

				// Open the key.
				if (WinSSL.NCryptOpenKey(hProvider, ref hKey, keyName, 0, 0) != 0U)
					return false;

				// Key found
				return true;
			}
			finally {
				// Runs on every return path, including the early false returns, so any handle that
				// was opened is always freed.
				if (hKey != IntPtr.Zero)
					WinSSL.NCryptFreeObject(hKey);

				if (hProvider != IntPtr.Zero)
					WinSSL.NCryptFreeObject(hProvider);
			}
		}
		#endregion

		public CertificateHelper() { }
	}
}
