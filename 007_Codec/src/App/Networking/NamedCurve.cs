/*
 * Holds one elliptic-curve parameter set as byte arrays and converts curve points to and from
 * prefixed octet strings. CreateCurve builds a set for an integer id from the static hex strings.
 * It picks a point mode, 24577 or 24578, which decides where field width comes from: the
 * EncodedPoint bytes themselves, or a bit length and three bit settings that RebuildPolynomial and
 * SetEncodedPoint keep in step with EncodedPoint. The static constructor fills the constants and
 * then tries to register ids 0 to 4 in a shared Hashtable. ResolveCurveIndex scans that table to
 * match parameters a caller supplied and adopt the registered curve's modes. EncodePoint and
 * DecodePoint take their coordinate width from GetByteLength, so a curve's mode and field data
 * must be set before either is called.
 */
namespace App.Networking
{
    /// <summary>
    /// Instances are mutable: the parameter arrays and most scalars are public fields. The setters
    /// below change related fields together, so assigning EncodedPoint directly skips the refresh
    /// of bitLength and bitSettings that SetEncodedPoint performs in mode 24578.
    /// </summary>
    internal sealed class NamedCurve
    {
        /// <summary>
        /// Registry shared by all instances, keyed by id with NamedCurve values. In this class only
        /// the static constructor writes to it. ResolveCurveIndex iterates it and GetCurveById
        /// reads one entry.
        /// </summary>
        private static System.Collections.Hashtable registeredCurves;
        /// <summary>
        /// Zero-length array that DecodePoint hands back for both coordinates on a 0 prefix. The
        /// same instance goes to every such caller, so callers cannot tell two results apart by
        /// reference.
        /// </summary>
        private static byte[] EmptyBytes;
        /// <summary>
        /// DecodePoint loads these bytes as the value it names modulus or polynomial. GetByteLength
        /// returns their length in mode 24577, and CreateCurve pads coefficients and generators to
        /// that length. In mode 24578, RebuildPolynomial replaces the array from bitLength and
        /// bitSettings.
        /// </summary>
        public byte[] EncodedPoint;
        /// <summary>
        /// CreateCurve fills both coefficients and both generator coordinates with HexToBytes
        /// padded to EncodedPoint.Length, while Order gets minLength 0 and keeps its natural
        /// length. ParametersEqual compares all five of these plus EncodedPoint.
        /// </summary>
        public byte[] CoefficientA;
        public byte[] CoefficientB;
        public byte[] GeneratorX;
        public byte[] GeneratorY;
        public byte[] Order;
        /// <summary>
        /// CreateCurve fills this from the *Seed strings, and leaves it null for ids that set none.
        /// IsValid and ParametersEqual never read it, and CopyTo skips it when it is null.
        /// </summary>
        public byte[] Cofactor;
        /// <summary>
        /// CreateCurve sets it to 1, 2, 4 or 8 per id. CopyTo copies it, but ParametersEqual does
        /// not compare it, so a caller-built curve takes the registered value only after
        /// ResolveCurveIndex finds a match.
        /// </summary>
        public int CurveType;
        /// <summary>
        /// Serves as the width source only in mode 24578: GetBitLength returns it and GetByteLength
        /// rounds it up to whole bytes. SetEncodedPoint resets it to 0 when given an empty array.
        /// </summary>
        private int bitLength;
        /// <summary>
        /// IsValid requires a value in 24832..24842, and ApplyCurveFormat is the only method here
        /// that sets one. EncodePoint and DecodePoint also pass it to PointMath.b, PointMath.j and
        /// PointMath.V.
        /// </summary>
        public int FormType;
        /// <summary>
        /// EncodePoint, DecodePoint and IsValid accept only 24577 and 24578 here. The starting
        /// value 24576 is rejected by IsValid and by the compressed branches of both point methods.
        /// </summary>
        public int PointMode;
        /// <summary>
        /// Hex strings that CreateCurve and ApplyCurveFormat turn into EncodedPoint with minLength
        /// 0. Some serve more than one id: Secp160K1R2Prime is loaded by both id 7 and id 9.
        /// </summary>
        private static string Secp112Prime;
        private static string Secp128Prime;
        private static string Secp160K1R2Prime;
        private static string Secp160R1Prime;
        private static string Secp192K1Prime;
        private static string P192Prime;
        private static string Secp224K1Prime;
        private static string P224Prime;
        private static string Secp256K1Prime;
        private static string P256Prime;
        private static string P384Prime;
        private static string P521Prime;
        /// <summary>
        /// Read only by ApplyCurveFormat codes 24838 to 24842. Those codes first switch PointMode
        /// to 24578, so SetEncodedPoint derives bitLength and bitSettings from these bytes.
        /// </summary>
        private static string Sect163Polynomial;
        private static string Sect233Polynomial;
        private static string Sect283Polynomial;
        private static string Sect409Polynomial;
        private static string Sect571Polynomial;
        /// <summary>
        /// Per-curve hex strings read by CreateCurve. They are public and writable, and CreateCurve
        /// reads them on every call. A change therefore affects curves created afterwards, but not
        /// the ones the static constructor has already registered.
        /// </summary>
        public static string Secp112r1A;
        public static string Secp112r1B;
        public static string Secp112r1Order;
        public static string Secp112r1Gx;
        public static string Secp112r1Gy;
        public static string Secp112r1Seed;
        public static string Secp112r2A;
        public static string Secp112r2B;
        public static string Secp112r2Order;
        public static string Secp112r2Gx;
        public static string Secp112r2Gy;
        public static string Secp112r2Seed;
        public static string Secp128r1A;
        public static string Secp128r1B;
        public static string Secp128r1Order;
        public static string Secp128r1Gx;
        public static string Secp128r1Gy;
        public static string Secp128r1Seed;
        public static string Secp128r2A;
        public static string Secp128r2B;
        public static string Secp128r2Order;
        public static string Secp128r2Gx;
        public static string Secp128r2Gy;
        public static string Secp128r2Seed;
        public static string Secp160k1A;
        public static string Secp160k1B;
        public static string Secp160k1Order;
        public static string Secp160k1Gx;
        public static string Secp160k1Gy;
        public static string Secp160r1A;
        public static string Secp160r1B;
        public static string Secp160r1Order;
        public static string Secp160r1Gx;
        public static string Secp160r1Gy;
        public static string Secp160r1Seed;
        public static string Secp160r2A;
        public static string Secp160r2B;
        public static string Secp160r2Order;
        public static string Secp160r2Gx;
        public static string Secp160r2Gy;
        public static string Secp160r2Seed;
        public static string Secp192k1A;
        public static string Secp192k1B;
        public static string Secp192k1Order;
        public static string Secp192k1Gx;
        public static string Secp192k1Gy;
        public static string P192A;
        public static string P192B;
        public static string P192Order;
        public static string P192Gx;
        public static string P192Gy;
        public static string P192Seed;
        public static string Secp224k1A;
        public static string Secp224k1B;
        public static string Secp224k1Order;
        public static string Secp224k1Gx;
        public static string Secp224k1Gy;
        public static string P224A;
        public static string P224B;
        public static string P224Order;
        public static string P224Gx;
        public static string P224Gy;
        public static string P224Seed;
        public static string Secp256k1A;
        public static string Secp256k1B;
        public static string Secp256k1Order;
        public static string Secp256k1Gx;
        public static string Secp256k1Gy;
        public static string P256A;
        public static string P256B;
        public static string P256Order;
        public static string P256Gx;
        public static string P256Gy;
        public static string P256Seed;
        public static string P384A;
        public static string P384B;
        public static string P384Order;
        public static string P384Gx;
        public static string P384Gy;
        public static string P384Seed;
        public static string P521A;
        public static string P521B;
        public static string P521Order;
        public static string P521Gx;
        public static string P521Gy;
        public static string P521Seed;
        public static string Sect113r1A;
        public static string Sect113r1B;
        public static string Sect113r1Order;
        public static string Sect113r1Gx;
        public static string Sect113r1Gy;
        public static string Sect113r1Seed;
        public static string Sect113r2A;
        public static string Sect113r2B;
        public static string Sect113r2Order;
        public static string Sect113r2Gx;
        public static string Sect113r2Gy;
        public static string Sect113r2Seed;
        public static string Sect131r1A;
        public static string Sect131r1B;
        public static string Sect131r1Order;
        public static string Sect131r1Gx;
        public static string Sect131r1Gy;
        public static string Sect131r1Seed;
        public static string Sect131r2A;
        public static string Sect131r2B;
        public static string Sect131r2Order;
        public static string Sect131r2Gx;
        public static string Sect131r2Gy;
        public static string Sect131r2Seed;
        public static string Sect163k1A;
        public static string Sect163k1B;
        public static string Sect163k1Order;
        public static string Sect163k1Gx;
        public static string Sect163k1Gy;
        public static string Sect163r1A;
        public static string Sect163r1B;
        public static string Sect163r1Order;
        public static string Sect163r1Gx;
        public static string Sect163r1Gy;
        public static string Sect163r1Seed;
        public static string Sect163r2A;
        public static string Sect163r2B;
        public static string Sect163r2Order;
        public static string Sect163r2Gx;
        public static string Sect163r2Gy;
        public static string Sect163r2Seed;
        public static string Sect193r1A;
        public static string Sect193r1B;
        public static string Sect193r1Order;
        public static string Sect193r1Gx;
        public static string Sect193r1Gy;
        public static string Sect193r1Seed;
        public static string Sect193r2A;
        public static string Sect193r2B;
        public static string Sect193r2Order;
        public static string Sect193r2Gx;
        public static string Sect193r2Gy;
        public static string Sect193r2Seed;
        public static string Sect233k1A;
        public static string Sect233k1B;
        public static string Sect233k1Order;
        public static string Sect233k1Gx;
        public static string Sect233k1Gy;
        public static string Sect233r1A;
        public static string Sect233r1B;
        public static string Sect233r1Order;
        public static string Sect233r1Gx;
        public static string Sect233r1Gy;
        public static string Sect233r1Seed;
        public static string Sect239k1A;
        public static string Sect239k1B;
        public static string Sect239k1Order;
        public static string Sect239k1Gx;
        public static string Sect239k1Gy;
        public static string Sect283k1A;
        public static string Sect283k1B;
        public static string Sect283k1Order;
        public static string Sect283k1Gx;
        public static string Sect283k1Gy;
        public static string Sect283r1A;
        public static string Sect283r1B;
        public static string Sect283r1Order;
        public static string Sect283r1Gx;
        public static string Sect283r1Gy;
        public static string Sect283r1Seed;
        public static string Sect409k1A;
        public static string Sect409k1B;
        public static string Sect409k1Order;
        public static string Sect409k1Gx;
        public static string Sect409k1Gy;
        public static string Sect409r1A;
        public static string Sect409r1B;
        public static string Sect409r1Order;
        public static string Sect409r1Gx;
        public static string Sect409r1Gy;
        public static string Sect409r1Seed;
        public static string Sect571k1A;
        public static string Sect571k1B;
        public static string Sect571k1Order;
        public static string Sect571k1Gx;
        public static string Sect571k1Gy;
        public static string Sect571r1A;
        public static string Sect571r1B;
        public static string Sect571r1Order;
        public static string Sect571r1Gx;
        public static string Sect571r1Gy;
        public static string Sect571r1Seed;
        /// <summary>
        /// Each Gost group carries its own Prime string, which CreateCurve passes to
        /// SetEncodedPoint. The GostXchA strings hold the same text as the GostA ones, and GostXchB
        /// the same as GostC, so ids 62 and 59, and ids 63 and 61, produce equal parameters.
        /// </summary>
        public static string GostTestA;
        public static string GostTestB;
        public static string GostTestPrime;
        public static string GostTestOrder;
        public static string GostTestGx;
        public static string GostTestGy;
        public static string GostAA;
        public static string GostAB;
        public static string GostAPrime;
        public static string GostAOrder;
        public static string GostAGx;
        public static string GostAGy;
        public static string GostBA;
        public static string GostBB;
        public static string GostBPrime;
        public static string GostBOrder;
        public static string GostBGx;
        public static string GostBGy;
        public static string GostCA;
        public static string GostCB;
        public static string GostCPrime;
        public static string GostCOrder;
        public static string GostCGx;
        public static string GostCGy;
        public static string GostXchAA;
        public static string GostXchAB;
        public static string GostXchAPrime;
        public static string GostXchAOrder;
        public static string GostXchAGx;
        public static string GostXchAGy;
        public static string GostXchBA;
        public static string GostXchBB;
        public static string GostXchBPrime;
        public static string GostXchBOrder;
        public static string GostXchBGx;
        public static string GostXchBGy;
        /// <summary>
        /// Brainpool groups also carry their own Prime strings. Each t1 group's Prime and Order
        /// strings have the same text as its r1 partner's, so a pair differs only in A, B and the
        /// generator.
        /// </summary>
        public static string BrainpoolP160r1A;
        public static string BrainpoolP160r1B;
        public static string BrainpoolP160r1Prime;
        public static string BrainpoolP160r1Order;
        public static string BrainpoolP160r1Gx;
        public static string BrainpoolP160r1Gy;
        public static string BrainpoolP160t1A;
        public static string BrainpoolP160t1B;
        public static string BrainpoolP160t1Prime;
        public static string BrainpoolP160t1Order;
        public static string BrainpoolP160t1Gx;
        public static string BrainpoolP160t1Gy;
        public static string BrainpoolP192r1A;
        public static string BrainpoolP192r1B;
        public static string BrainpoolP192r1Prime;
        public static string BrainpoolP192r1Order;
        public static string BrainpoolP192r1Gx;
        public static string BrainpoolP192r1Gy;
        public static string BrainpoolP192t1A;
        public static string BrainpoolP192t1B;
        public static string BrainpoolP192t1Prime;
        public static string BrainpoolP192t1Order;
        public static string BrainpoolP192t1Gx;
        public static string BrainpoolP192t1Gy;
        public static string BrainpoolP224r1A;
        public static string BrainpoolP224r1B;
        public static string BrainpoolP224r1Prime;
        public static string BrainpoolP224r1Order;
        public static string BrainpoolP224r1Gx;
        public static string BrainpoolP224r1Gy;
        public static string BrainpoolP224t1A;
        public static string BrainpoolP224t1B;
        public static string BrainpoolP224t1Prime;
        public static string BrainpoolP224t1Order;
        public static string BrainpoolP224t1Gx;
        public static string BrainpoolP224t1Gy;
        public static string BrainpoolP256r1A;
        public static string BrainpoolP256r1B;
        public static string BrainpoolP256r1Prime;
        public static string BrainpoolP256r1Order;
        public static string BrainpoolP256r1Gx;
        public static string BrainpoolP256r1Gy;
        public static string BrainpoolP256t1A;
        public static string BrainpoolP256t1B;
        public static string BrainpoolP256t1Prime;
        public static string BrainpoolP256t1Order;
        public static string BrainpoolP256t1Gx;
        public static string BrainpoolP256t1Gy;
        public static string BrainpoolP320r1A;
        public static string BrainpoolP320r1B;
        public static string BrainpoolP320r1Prime;
        public static string BrainpoolP320r1Order;
        public static string BrainpoolP320r1Gx;
        public static string BrainpoolP320r1Gy;
        public static string BrainpoolP320t1A;
        public static string BrainpoolP320t1B;
        public static string BrainpoolP320t1Prime;
        public static string BrainpoolP320t1Order;
        public static string BrainpoolP320t1Gx;
        public static string BrainpoolP320t1Gy;
        public static string BrainpoolP384r1A;
        public static string BrainpoolP384r1B;
        public static string BrainpoolP384r1Prime;
        public static string BrainpoolP384r1Order;
        public static string BrainpoolP384r1Gx;
        public static string BrainpoolP384r1Gy;
        public static string BrainpoolP384t1A;
        public static string BrainpoolP384t1B;
        public static string BrainpoolP384t1Prime;
        public static string BrainpoolP384t1Order;
        public static string BrainpoolP384t1Gx;
        public static string BrainpoolP384t1Gy;
        public static string BrainpoolP512r1A;
        public static string BrainpoolP512r1B;
        public static string BrainpoolP512r1Prime;
        public static string BrainpoolP512r1Order;
        public static string BrainpoolP512r1Gx;
        public static string BrainpoolP512r1Gy;
        public static string BrainpoolP512t1A;
        public static string BrainpoolP512t1B;
        public static string BrainpoolP512t1Prime;
        public static string BrainpoolP512t1Order;
        public static string BrainpoolP512t1Gx;
        public static string BrainpoolP512t1Gy;
        /// <summary>
        /// Read only by id 3, the one case in CreateCurve that sets CurveType 8.
        /// </summary>
        public static string Wei25519A;
        public static string Wei25519B;
        public static string Wei25519Prime;
        public static string Wei25519Order;
        public static string Wei25519Gx;
        public static string Wei25519Gy;
        /// <summary>
        /// Read only by id 4. Its short A, B and Gx strings reach the field width only through
        /// HexToBytes padding to EncodedPoint.Length.
        /// </summary>
        public static string Curve448A;
        public static string Curve448B;
        public static string Curve448Prime;
        public static string Curve448Order;
        public static string Curve448Gx;
        public static string Curve448Gy;
        /// <summary>
        /// Byte tables set once in the static constructor. The arrays are mutable and shared, so
        /// writing into one changes it for every reader. Some pairs hold equal bytes in separate
        /// arrays, such as Prime192v1Oid and Secp192r1Oid, so a reference comparison tells them
        /// apart while a content comparison does not.
        /// </summary>
        public static byte[] X962Char2Oid1;
        public static byte[] X962Char2Oid2;
        public static byte[] X962Char2Oid3;
        public static byte[] X962Char2Oid4;
        public static byte[] X962Char2Oid5;
        public static byte[] X962Char2Oid6;
        public static byte[] X962Char2Oid7;
        public static byte[] X962Char2Oid8;
        public static byte[] X962Char2Oid9;
        public static byte[] X962Char2Oid10;
        public static byte[] X962Char2Oid11;
        public static byte[] X962Char2Oid12;
        public static byte[] X962Char2Oid13;
        public static byte[] X962Char2Oid14;
        public static byte[] X962Char2Oid15;
        public static byte[] X962Char2Oid16;
        public static byte[] X962Char2Oid17;
        public static byte[] X962Char2Oid18;
        public static byte[] X962Char2Oid19;
        public static byte[] X962Char2Oid20;
        public static byte[] Prime192v1Oid;
        public static byte[] Prime192v2Oid;
        public static byte[] Prime192v3Oid;
        public static byte[] Prime239v1Oid;
        public static byte[] Prime239v2Oid;
        public static byte[] Prime239v3Oid;
        public static byte[] Prime256v1Oid;
        public static byte[] Secp112r1Oid;
        public static byte[] Secp112r2Oid;
        public static byte[] Secp128r1Oid;
        public static byte[] Secp128r2Oid;
        public static byte[] Secp160k1Oid;
        public static byte[] Secp160r1Oid;
        public static byte[] Secp160r2Oid;
        public static byte[] Secp192k1Oid;
        public static byte[] Secp192r1Oid;
        public static byte[] Secp224k1Oid;
        public static byte[] Secp224r1Oid;
        public static byte[] Secp256k1Oid;
        public static byte[] Secp256r1Oid;
        public static byte[] Secp384r1Oid;
        public static byte[] Secp521r1Oid;
        public static byte[] Sect113r1Oid;
        public static byte[] Sect113r2Oid;
        public static byte[] Sect131r1Oid;
        public static byte[] Sect131r2Oid;
        public static byte[] Sect163k1Oid;
        public static byte[] Sect163r1Oid;
        public static byte[] Sect163r2Oid;
        public static byte[] Sect193r1Oid;
        public static byte[] Sect193r2Oid;
        public static byte[] Sect233k1Oid;
        public static byte[] Sect233r1Oid;
        public static byte[] Sect239k1Oid;
        public static byte[] Sect283k1Oid;
        public static byte[] Sect283r1Oid;
        public static byte[] Sect409k1Oid;
        public static byte[] Sect409r1Oid;
        public static byte[] Sect571k1Oid;
        public static byte[] Sect571r1Oid;
        public static byte[] GostTestOid;
        public static byte[] GostAOid;
        public static byte[] GostBOid;
        public static byte[] GostCOid;
        public static byte[] GostXchAOid;
        public static byte[] GostXchBOid;
        public static byte[] BrainpoolP160r1Oid;
        public static byte[] BrainpoolP160t1Oid;
        public static byte[] BrainpoolP192r1Oid;
        public static byte[] BrainpoolP192t1Oid;
        public static byte[] BrainpoolP224r1Oid;
        public static byte[] BrainpoolP224t1Oid;
        public static byte[] BrainpoolP256r1Oid;
        public static byte[] BrainpoolP256t1Oid;
        public static byte[] BrainpoolP320r1Oid;
        public static byte[] BrainpoolP320t1Oid;
        public static byte[] BrainpoolP384r1Oid;
        public static byte[] BrainpoolP384t1Oid;
        public static byte[] BrainpoolP512r1Oid;
        public static byte[] BrainpoolP512t1Oid;
        public static byte[] Curve25519LegacyOid;
        public static byte[] GnuCurveOid2;
        public static byte[] GnuCurveOid1;
        public static byte[] GnuCurveOid3;
        public static byte[] GnuCurveOid4;
        public static byte[] CurveArcOid100;
        public static byte[] CurveArcOid101;
        public static byte[] X25519Oid;
        public static byte[] X448Oid;
        public static byte[] Ed25519Oid;
        public static byte[] Ed448Oid;
        public static byte[] CurveArcOid114;
        public static byte[] CurveArcOid115;
        /// <summary>
        /// Holds the V, Q, J and x values this class reads and writes. V, Q and J are set through
        /// SetCofactorBits, SetSecondaryBits and SetOrderBits and passed with bitLength to
        /// PointMath.m. x receives the id from CreateCurve or ResolveCurveIndex, with -1 meaning
        /// none resolved yet. Each constructor creates a fresh one, which CopyTo relies on when it
        /// writes into a target.
        /// </summary>
        private ManagedHmacRipemd160.ba bitSettings;
        /// <summary>
        /// Builds an empty curve with null arrays, x at -1, and PointMode and FormType at 24576.
        /// CreateCurve starts from this state and configures the curve through the setters; until
        /// then IsValid returns false.
        /// </summary>
        public NamedCurve()
        {
            // Must come first, because the assignments to bitSettings fields below dereference it.
            bitSettings = new ManagedHmacRipemd160.ba();
            EncodedPoint = null;
            CoefficientA = null;
            CoefficientB = null;
            GeneratorX = null;
            GeneratorY = null;
            Order = null;
            Cofactor = null;
            CurveType = 1;
            bitLength = 0;
            bitSettings.V = 0;
            bitSettings.Q = 0;
            bitSettings.J = 0;
            // 24576 for both fields lies outside what IsValid accepts, so the curve stays invalid
            // until a format code and a point mode are chosen.
            FormType = 24576;
            PointMode = 24576;
            // -1 marks the id as unresolved. CreateCurve overwrites it with the requested id, and
            // ResolveCurveIndex with a registry key or 80.
            bitSettings.x = -1;
        }
        /// <summary>
        /// Takes the caller's arrays through ByteUtil.CopyOf, then looks the parameters up in the
        /// registry. On a match, CopyTo overwrites this instance with the registered curve's
        /// PointMode, FormType, CurveType and bit settings, plus its Cofactor when that is
        /// non-null. With no match, x becomes 80 while PointMode and FormType stay at 24576, so
        /// IsValid returns false for such a curve.
        /// </summary>
        public NamedCurve(byte[] encodedPoint, byte[] coefficientA, byte[] coefficientB, byte[] generatorX, byte[] generatorY, byte[] order, byte[] cofactor)
        {
            bitSettings = new ManagedHmacRipemd160.ba();
            EncodedPoint = null;
            CoefficientA = null;
            CoefficientB = null;
            GeneratorX = null;
            GeneratorY = null;
            Order = null;
            Cofactor = null;
            CurveType = 1;
            bitLength = 0;
            bitSettings.V = 0;
            bitSettings.Q = 0;
            bitSettings.J = 0;
            FormType = 24576;
            PointMode = 24576;
            // ResolveCurveIndex scans the registry only while x is -1, so this reset must come
            // before the call at the end of the constructor.
            bitSettings.x = -1;
            // The arrays are stored before resolving, because ParametersEqual compares
            // EncodedPoint, the coefficients, the generator and Order against each registered
            // curve.
            EncodedPoint = ByteUtil.CopyOf(encodedPoint);
            CoefficientA = ByteUtil.CopyOf(coefficientA);
            CoefficientB = ByteUtil.CopyOf(coefficientB);
            GeneratorX = ByteUtil.CopyOf(generatorX);
            GeneratorY = ByteUtil.CopyOf(generatorY);
            Order = ByteUtil.CopyOf(order);
            Cofactor = ByteUtil.CopyOf(cofactor);
            // x ends up holding the matched registry key, or 80 when nothing matched.
            bitSettings.x = this.ResolveCurveIndex();
        }
        /// <summary>
        /// Copies this curve's state into target. Each array goes through Array.Clone, so the
        /// target gets its own byte array rather than sharing the source's. A null source array
        /// leaves the target's existing value in place rather than clearing it. Scalars and all
        /// four bitSettings values are copied unconditionally.
        /// </summary>
        protected void CopyTo(NamedCurve target)
        {
            if (EncodedPoint != null) target.EncodedPoint = (byte[])EncodedPoint.Clone();
            if (CoefficientA != null) target.CoefficientA = (byte[])CoefficientA.Clone();
            if (CoefficientB != null) target.CoefficientB = (byte[])CoefficientB.Clone();
            if (GeneratorX != null) target.GeneratorX = (byte[])GeneratorX.Clone();
            if (GeneratorY != null) target.GeneratorY = (byte[])GeneratorY.Clone();
            if (Order != null) target.Order = (byte[])Order.Clone();
            if (Cofactor != null) target.Cofactor = (byte[])Cofactor.Clone();
            // Needs target.bitSettings to exist. Both constructors create one, so any constructed
            // NamedCurve can be a target.
            target.CurveType = CurveType;
            target.bitLength = bitLength;
            target.bitSettings.V = bitSettings.V;
            target.bitSettings.Q = bitSettings.Q;
            target.bitSettings.J = bitSettings.J;
            target.FormType = FormType;
            target.PointMode = PointMode;
            target.bitSettings.x = bitSettings.x;
        }
        /// <summary>
        /// Returns the stored id at once when x is already set. Otherwise it scans the registry and
        /// adopts the first curve, in the order GetDictionaryKeyEnumerator yields keys, whose
        /// parameters match. On a match the registered fields are copied over this one and its key
        /// becomes x; with no match x becomes 80. Later calls return the stored value without
        /// rescanning, even if the arrays have changed since.
        /// </summary>
        public int ResolveCurveIndex()
        {
            if (bitSettings.x == -1)
            {
                System.Collections.IEnumerator keys = NetworkHelpers.GetDictionaryKeyEnumerator(registeredCurves);
                while (keys.MoveNext())
                {
                    // The unbox to int requires every key in the registry to be a boxed int; any
                    // other key type throws InvalidCastException.
                    int id = (int)keys.Current;
                    NamedCurve known = (NamedCurve)NetworkHelpers.GetDictionaryValue(registeredCurves, id);
                    // Compares against the registered object without modifying it; only this
                    // instance receives copies.
                    if (ParametersEqual(known, this))
                    {
                        // CopyTo also copies the registered curve's x, which the next line
                        // replaces with the key. PointMode, FormType and the bit settings come
                        // across too, giving a caller-built curve the modes the registered one was
                        // created with.
                        known.CopyTo(this);
                        bitSettings.x = id;
                        return bitSettings.x;
                    }
                }
                // 80 marks parameters with no registered match. IsValid still accepts it, because
                // its upper bound of 80 is inclusive.
                bitSettings.x = 80;
            }
            return bitSettings.x;
        }
        /// <summary>
        /// Reads the registry directly, without CreateCurve, so it can find only ids the static
        /// constructor managed to register: 0 to 4, minus any skipped after a failure. What comes
        /// back for other ids depends on NetworkHelpers.GetDictionaryValue, and the cast lets a
        /// null through.
        /// </summary>
        public static NamedCurve GetCurveById(int id)
        {
            return (NamedCurve)NetworkHelpers.GetDictionaryValue(registeredCurves, id);
        }
        /// <summary>
        /// Sets field data from a format code. Codes 24833 to 24837 set PointMode 24577 and load a
        /// prime string; codes 24838 to 24842 set PointMode 24578 and load a polynomial string;
        /// 24832 changes only FormType. PointMode is set before SetEncodedPoint because that method
        /// derives bitLength and bitSettings only in mode 24578.
        /// </summary>
        public void ApplyCurveFormat(int format)
        {
            switch (format)
            {
                case 24833:
                    SetPointMode(24577);
                    // The string becomes EncodedPoint with no minimum length; in mode 24577 its
                    // byte count is what GetByteLength reports afterwards.
                    SetEncodedPoint(HexToBytes(P192Prime, false, 0));
                    break;
                case 24834:
                    SetPointMode(24577);
                    SetEncodedPoint(HexToBytes(P224Prime, false, 0));
                    break;
                case 24835:
                    SetPointMode(24577);
                    SetEncodedPoint(HexToBytes(P256Prime, false, 0));
                    break;
                case 24836:
                    SetPointMode(24577);
                    SetEncodedPoint(HexToBytes(P384Prime, false, 0));
                    break;
                case 24837:
                    SetPointMode(24577);
                    SetEncodedPoint(HexToBytes(P521Prime, false, 0));
                    break;
                case 24838:
                    SetPointMode(24578);
                    // PointMode is already 24578 here, so SetEncodedPoint takes its PointMath.j
                    // branch and refreshes bitLength and bitSettings from these bytes.
                    SetEncodedPoint(HexToBytes(Sect163Polynomial, false, 0));
                    break;
                case 24839:
                    SetPointMode(24578);
                    SetEncodedPoint(HexToBytes(Sect233Polynomial, false, 0));
                    break;
                case 24840:
                    SetPointMode(24578);
                    SetEncodedPoint(HexToBytes(Sect283Polynomial, false, 0));
                    break;
                case 24841:
                    SetPointMode(24578);
                    SetEncodedPoint(HexToBytes(Sect409Polynomial, false, 0));
                    break;
                case 24842:
                    SetPointMode(24578);
                    SetEncodedPoint(HexToBytes(Sect571Polynomial, false, 0));
                    break;
                // Leaves PointMode and EncodedPoint untouched. CreateCurve uses this code for
                // curves whose field data comes from SetEncodedPoint or the bit setters instead.
                case 24832:
                    break;
                default:
                    // Thrown before any field changes, so an unknown code leaves the instance
                    // exactly as it was.
                    throw new System.Security.Cryptography.CryptographicException("Unknown curve");
            }
            // Reached only for accepted codes, so FormType stays within 24832..24842 once this
            // method has returned normally.
            FormType = format;
        }
        /// <summary>
        /// Stores the mode with no range check and no recomputation. Callers set it before
        /// SetEncodedPoint or the bit setters, since those read it to decide whether to rebuild.
        /// </summary>
        public void SetPointMode(int mode)
        {
            PointMode = mode;
        }
        /// <summary>
        /// Unlike the three setters below, this one accepts negative values. In mode 24578 it
        /// regenerates EncodedPoint from the new bitLength and the current V, Q and J; in other
        /// modes the value is only stored.
        /// </summary>
        public void SetBitLength(int value)
        {
            bitLength = value;
            if (PointMode == 24578) this.RebuildPolynomial();
        }
        /// <summary>
        /// A negative value is ignored without error and leaves V unchanged. In mode 24578 each
        /// accepted value triggers RebuildPolynomial, so CreateCurve's four setter calls rebuild
        /// EncodedPoint four times, and only the last rebuild sees all four values.
        /// </summary>
        public void SetCofactorBits(int value)
        {
            if (value < 0) return;
            bitSettings.V = value;
            if (PointMode == 24578) this.RebuildPolynomial();
        }
        /// <summary>
        /// Same pattern for Q: negatives are dropped without error, and in mode 24578 EncodedPoint
        /// is rebuilt.
        /// </summary>
        public void SetSecondaryBits(int value)
        {
            if (value < 0) return;
            bitSettings.Q = value;
            if (PointMode == 24578) this.RebuildPolynomial();
        }
        /// <summary>
        /// Same pattern for J, the last of the three bit settings.
        /// </summary>
        public void SetOrderBits(int value)
        {
            if (value < 0) return;
            bitSettings.J = value;
            if (PointMode == 24578) this.RebuildPolynomial();
        }
        /// <summary>
        /// Stores the bytes and, in mode 24578, derives bitLength and the three bitSettings values
        /// from them, keeping the two representations in step. In other modes a non-empty array
        /// leaves bitLength and bitSettings as they were.
        /// </summary>
        public void SetEncodedPoint(byte[] value)
        {
            EncodedPoint = ByteUtil.CopyOf(value);
            // An empty array skips the PointMath.j call and zeroes the derived values in any mode,
            // so afterwards GetByteLength in mode 24578 returns 0.
            if (EncodedPoint.Length == 0)
            {
                bitLength = 0;
                bitSettings.V = 0;
                bitSettings.Q = 0;
                bitSettings.J = 0;
            }
            else if (PointMode == 24578)
            {
                // The bytes are read into a BigNumber2 and passed to PointMath.j together with the
                // current bitLength and settings.
                BigNumber2 polynomial = new BigNumber2();
                BigNumber2.FromBytes(EncodedPoint, polynomial);
                // Each value travels in a one-element array holding its current value, so whatever
                // PointMath.j leaves in slot 0 can be written back to the field after the call.
                int[] degree = new int[] { bitLength };
                int[] firstTerm = new int[] { bitSettings.V };
                int[] secondTerm = new int[] { bitSettings.Q };
                int[] thirdTerm = new int[] { bitSettings.J };
                PointMath.j(polynomial, degree, firstTerm, secondTerm, thirdTerm);
                // The write-back follows the argument order: degree goes to bitLength, then the
                // three terms go to V, Q and J.
                bitLength = degree[0];
                bitSettings.V = firstTerm[0];
                bitSettings.Q = secondTerm[0];
                bitSettings.J = thirdTerm[0];
            }
        }
        /// <summary>
        /// In mode 24578 the stored bitLength is returned as is. In any other mode the count comes
        /// from EncodedPoint, for example 9 for the bytes 0x00 0x01 0xFF, and a null or empty array
        /// gives 0.
        /// </summary>
        public int GetBitLength()
        {
            if (PointMode == 24578) return bitLength; else return BitLengthOf(EncodedPoint);
        }
        /// <summary>
        /// Mode 24577 uses the array length as stored, leading zero bytes included. Other modes
        /// round bitLength up to whole bytes: 163 bits give (163 + 7) &gt;&gt; 3 = 21 and 113 give
        /// 15. The default mode 24576 takes the second branch and yields 0 while bitLength is 0.
        /// </summary>
        public int GetByteLength()
        {
            if (PointMode == 24577) return EncodedPoint.Length; else return bitLength + 7 >> 3;
        }
        /// <summary>
        /// Checks, in order, the id range 0..80, the point mode, the format range and the non-empty
        /// field arrays. A fresh instance fails at the first test because x is -1. The arrays must
        /// be non-null by the last test, since .Length on null throws. Cofactor is not checked, so
        /// ids that set none can still pass.
        /// </summary>
        public bool IsValid()
        {
            if (bitSettings.x < 0 || bitSettings.x > 80) return false;
            if (PointMode != 24577 && PointMode != 24578) return false;
            if (FormType < 24832 || FormType > 24842) return false;
            // The && chain stops at the first empty array, so a null array later in the chain is
            // not read once an earlier one is empty.
            return CoefficientA.Length != 0 && CoefficientB.Length != 0 && EncodedPoint.Length != 0 && Order.Length != 0 && GeneratorX.Length != 0 && GeneratorY.Length != 0;
        }
        /// <summary>
        /// Regenerates EncodedPoint from bitLength and bitSettings V, Q and J through PointMath.m.
        /// It assigns a new array rather than writing into the old one, so a reference to the
        /// previous array taken earlier keeps the old bytes.
        /// </summary>
        private void RebuildPolynomial()
        {
            BigNumber2 polynomial = new BigNumber2();
            PointMath.m(polynomial, bitLength, bitSettings.V, bitSettings.Q, bitSettings.J);
            // Rounds the bit count reported by BigNumber2.BitLength up to whole bytes, for example
            // (131 + 7) / 8 = 17.
            int byteCount = (BigNumber2.BitLength(polynomial) + 7) / 8;
            EncodedPoint = PointMath.d(polynomial, byteCount);
        }
        /// <summary>
        /// Builds a prefixed point: 4 followed by X and Y when uncompressed, 2 or 3 followed by X
        /// when compressed, and 6 or 7 followed by X and Y for hybrid. Each coordinate must be 1 to
        /// size bytes, where size is the curve's GetByteLength, and shorter ones are right-aligned
        /// behind zero padding. The hybrid flag has an effect only when compressed is true.
        /// </summary>
        public static byte[] EncodePoint(byte[] x, byte[] y, NamedCurve curve, bool compressed, bool hybrid)
        {
            if (curve == null) throw new System.Security.Cryptography.CryptographicException("Invalid domain parameters");
            // size fixes both the slot for each coordinate and the total length; size 32 gives 33
            // bytes compressed and 65 otherwise.
            int size = curve.GetByteLength();
            int xLength = x.Length;
            int yLength = y.Length;
            // Rejects empty coordinates and coordinates wider than size. With size 32, a 33-byte x
            // throws, while a 31-byte x is accepted and padded.
            if (!(xLength > 0 && yLength > 0 && xLength <= size && yLength <= size)) throw new System.Security.Cryptography.CryptographicException("Invalid point");
            int total;
            // Plain compressed output holds only x; uncompressed and hybrid output reserve two
            // slots of size bytes each.
            if (compressed && !hybrid) total = 1 + size; else total = 1 + (size << 1);
            int prefix;
            if (compressed)
            {
                if (curve.PointMode == 24577)
                {
                    // The bit is the low bit of y's final byte. For a y ending in 0x2B it is 1, so
                    // the compressed prefix becomes 3 and the hybrid one 7.
                    prefix = y[yLength - 1] & 1;
                }
                else if (curve.PointMode == 24578)
                {
                    BigNumber2 xValue = new BigNumber2();
                    BigNumber2 yValue = new BigNumber2();
                    BigNumber2 polynomial = new BigNumber2();
                    BigNumber2.FromBytes(x, xValue);
                    BigNumber2.FromBytes(y, yValue);
                    BigNumber2.FromBytes(curve.EncodedPoint, polynomial);
                    // In mode 24578 the bit is whatever PointMath.b returns for x, y, the
                    // polynomial and FormType. It is added to 2 or 6 below, exactly like the other
                    // branch's bit.
                    prefix = PointMath.b(xValue, yValue, polynomial, curve.FormType);
                }
                else
                {
                    // No other mode can compress, so a curve still in the default mode 24576
                    // throws here.
                    throw new System.Security.Cryptography.CryptographicException("Unsupported domain parameters");
                }
            }
            else
            {
                prefix = 0;
            }
            // Uncompressed output gets 4 no matter what bit was computed; the compressed forms add
            // the bit to 2, and the hybrid forms add it to 6.
            if (!compressed) prefix = 4;
            else if (!hybrid) prefix += 2;
            else prefix += 6;
            // The runtime zero-fills the new array, so any padding position the loops below do not
            // reach is already 0.
            byte[] result = new byte[total];
            result[0] = (byte)prefix;
            for (int index = 1; index < size - xLength; index++)
            {
                result[index] = 0;
            }
            // x ends exactly at index size. With size 32, a 31-byte x starts at index 2, leaving
            // index 1 as padding.
            System.Array.Copy(x, 0, result, 1 + size - xLength, xLength);
            if (!(compressed && !hybrid))
            {
                // The y slot begins at index size + 1, so the padding ahead of y is written from
                // there.
                for (int index = 1; index <= size - yLength; index++)
                {
                    result[size + index] = 0;
                }
                // y ends at the last byte, starting at total - yLength; with size 32 and a full
                // 32-byte y that is 65 - 32 = 33.
                System.Array.Copy(y, 0, result, total - yLength, yLength);
            }
            return result;
        }
        /// <summary>
        /// Parses a prefixed point from data starting at offset into x[0] and y[0], and returns
        /// false rather than throwing on a malformed or unsupported encoding. Prefix 0 yields two
        /// empty arrays, prefixes 4, 6 and 7 copy X and Y directly, and prefixes 2 and 3 rebuild Y
        /// from X. curve must be non-null, because its byte length is read before any other check.
        /// </summary>
        public static bool DecodePoint(byte[] data, int offset, int length, NamedCurve curve, byte[][] x, byte[][] y)
        {
            int size = curve.GetByteLength();
            if (length < 1) return false;
            // Only the first byte is read at this point; offset must index inside data, or the
            // read throws.
            byte prefix = data[offset];
            // A zero prefix succeeds without any further length check, so a 1-byte input and a
            // longer one starting with 0 both give empty coordinates.
            if (prefix == 0)
            {
                x[0] = EmptyBytes;
                y[0] = EmptyBytes;
                return true;
            }
            // These prefixes copy into the arrays already held in x[0] and y[0], which the caller
            // must allocate with at least size bytes; the compressed branches below assign new
            // arrays instead. Prefixes 6 and 7 take the same path as 4, so their low bit plays no
            // part in decoding.
            if (prefix == 4 || prefix == 6 || prefix == 7)
            {
                // The payload must split evenly between the two coordinates. With size 32, length
                // 65 passes both tests, 64 fails the odd check, and 67 fails the size check.
                if ((length & 1) != 1) return false;
                if ((length - 1 >> 1) != size) return false;
                // x starts right after the prefix and y right after x. With size 32, x is read
                // from offset + 1 and y from offset + 33; Array.Copy throws if either range runs
                // past the end of data.
                System.Array.Copy(data, offset + 1, x[0], 0, size);
                System.Array.Copy(data, offset + size + 1, y[0], 0, size);
                return true;
            }
            if (prefix == 2 || prefix == 3)
            {
                // A compressed input carries only x, so length must be exactly size + 1, which is
                // 33 for size 32.
                int xLength = length - 1;
                if (xLength != size) return false;
                // The modulus, both coefficients and x are loaded as numbers of equal word count
                // before PointMath.j is called with prefix - 2 and yValue by reference.
                if (curve.PointMode == 24577)
                {
                    BigNumber2 modulus = new BigNumber2();
                    BigNumber2 xValue = new BigNumber2();
                    BigNumber2 yValue = new BigNumber2();
                    BigNumber2 a = new BigNumber2();
                    BigNumber2 b = new BigNumber2();
                    // Loaded with no reference, so the modulus keeps its own word count, and that
                    // count sets the width of the four values loaded after it.
                    LoadFieldElement(curve.EncodedPoint, null, ref modulus);
                    LoadFieldElement(curve.CoefficientA, modulus, ref a);
                    LoadFieldElement(curve.CoefficientB, modulus, ref b);
                    byte[] xBytes = new byte[xLength];
                    // x is copied into its own buffer, and that buffer later supplies x[0], so the
                    // output does not read data a second time.
                    System.Array.Copy(data, offset + 1, xBytes, 0, size);
                    LoadFieldElement(xBytes, modulus, ref xValue);
                    // prefix - 2 turns 2 and 3 into 0 and 1. A false return leaves x[0] and y[0]
                    // untouched and makes DecodePoint return false.
                    if (PointMath.j(prefix - 2, xValue, a, b, modulus, curve.FormType, ref yValue))
                    {
                        // y[0] comes from PointMath.d at size bytes, and x[0] is a fresh array
                        // rather than a view into data.
                        y[0] = PointMath.d(yValue, size);
                        x[0] = new byte[size];
                        System.Array.Copy(xBytes, 0, x[0], 0, size);
                        return true;
                    }
                    return false;
                }
                // Mode 24578 follows the same steps with PointMath.V in place of PointMath.j. Any
                // other mode falls through to the final false.
                if (curve.PointMode == 24578)
                {
                    BigNumber2 polynomial = new BigNumber2();
                    BigNumber2 xValue = new BigNumber2();
                    BigNumber2 yValue = new BigNumber2();
                    BigNumber2 a = new BigNumber2();
                    BigNumber2 b = new BigNumber2();
                    LoadFieldElement(curve.EncodedPoint, null, ref polynomial);
                    LoadFieldElement(curve.CoefficientA, polynomial, ref a);
                    LoadFieldElement(curve.CoefficientB, polynomial, ref b);
                    byte[] xBytes = new byte[size];
                    System.Array.Copy(data, offset + 1, xBytes, 0, size);
                    LoadFieldElement(xBytes, polynomial, ref xValue);
                    if (PointMath.V(prefix - 2, xValue, a, b, polynomial, curve.FormType, ref yValue))
                    {
                        y[0] = PointMath.d(yValue, size);
                        x[0] = new byte[size];
                        System.Array.Copy(xBytes, 0, x[0], 0, size);
                        return true;
                    }
                    return false;
                }
            }
            // Also reached for prefixes 1 and 5, for any prefix above 7, and for a compressed
            // input on an unsupported mode.
            return false;
        }
        /// <summary>
        /// Reads all of data into value. When reference is given, it then zeroes value.Words from
        /// value's current WordCount up to reference.WordCount and sets WordCount to match, so
        /// values loaded against the same reference end with equal word counts. value.Words must
        /// hold at least reference.WordCount entries, or the loop throws IndexOutOfRangeException.
        /// </summary>
        public static void LoadFieldElement(byte[] data, BigNumber2 reference, ref BigNumber2 value)
        {
            // data.Length is read before the call, so a null data throws NullReferenceException
            // here.
            BigNumber2.FromBytesRange(data, 0, data.Length, value);
            if (reference != null)
            {
                for (int index = value.WordCount; index < reference.WordCount; index++)
                {
                    value.Words[index] = 0u;
                }
                // WordCount ends equal to the reference's even when value started with more words,
                // since the loop runs only when it had fewer.
                value.WordCount = reference.WordCount;
            }
        }
        /// <summary>
        /// Builds a new curve for an id from the static hex strings: ids 0 to 32 and 58 to 79 are
        /// handled, and any other id throws CryptographicException. Each case sets field data
        /// before the coefficients, because those are padded to EncodedPoint.Length, which would
        /// throw on the initial null. There are three setup patterns: format 24832 with
        /// SetPointMode(24577) and SetEncodedPoint; a format from 24833 to 24842 that supplies both
        /// itself; or mode 24578 followed by the four bit setters.
        /// </summary>
        public static NamedCurve CreateCurve(int id)
        {
            NamedCurve curve = new NamedCurve();
            switch (id)
            {
                // Ids 78 and 79 share Secp112Prime, whose 28 hex digits give a 14-byte
                // EncodedPoint, so each coordinate takes 14 bytes and a compressed point 15. They
                // differ in coefficients, generator and CurveType (1 versus 4).
                case 78:
                    curve.ApplyCurveFormat(24832);
                    curve.SetPointMode(24577);
                    curve.SetEncodedPoint(HexToBytes(Secp112Prime, false, 0));
                    // minLength EncodedPoint.Length left-pads short strings to the field width, so
                    // coefficients and generators line up with the field data; Order and Cofactor
                    // use 0 and keep their own lengths.
                    curve.CoefficientA = HexToBytes(Secp112r1A, false, curve.EncodedPoint.Length);
                    curve.CoefficientB = HexToBytes(Secp112r1B, false, curve.EncodedPoint.Length);
                    curve.Order = HexToBytes(Secp112r1Order, false, 0);
                    curve.CurveType = 1;
                    curve.GeneratorX = HexToBytes(Secp112r1Gx, false, curve.EncodedPoint.Length);
                    curve.GeneratorY = HexToBytes(Secp112r1Gy, false, curve.EncodedPoint.Length);
                    curve.Cofactor = HexToBytes(Secp112r1Seed, false, 0);
                    break;
                case 79:
                    curve.ApplyCurveFormat(24832);
                    curve.SetPointMode(24577);
                    curve.SetEncodedPoint(HexToBytes(Secp112Prime, false, 0));
                    curve.CoefficientA = HexToBytes(Secp112r2A, false, curve.EncodedPoint.Length);
                    curve.CoefficientB = HexToBytes(Secp112r2B, false, curve.EncodedPoint.Length);
                    curve.Order = HexToBytes(Secp112r2Order, false, 0);
                    curve.CurveType = 4;
                    curve.GeneratorX = HexToBytes(Secp112r2Gx, false, curve.EncodedPoint.Length);
                    curve.GeneratorY = HexToBytes(Secp112r2Gy, false, curve.EncodedPoint.Length);
                    curve.Cofactor = HexToBytes(Secp112r2Seed, false, 0);
                    break;
                // Ids 5 and 6 repeat the pattern with Secp128Prime; like id 79, id 6 uses
                // CurveType 4.
                case 5:
                    curve.ApplyCurveFormat(24832);
                    curve.SetPointMode(24577);
                    curve.SetEncodedPoint(HexToBytes(Secp128Prime, false, 0));
                    curve.CoefficientA = HexToBytes(Secp128r1A, false, curve.EncodedPoint.Length);
                    curve.CoefficientB = HexToBytes(Secp128r1B, false, curve.EncodedPoint.Length);
                    curve.Order = HexToBytes(Secp128r1Order, false, 0);
                    curve.CurveType = 1;
                    curve.GeneratorX = HexToBytes(Secp128r1Gx, false, curve.EncodedPoint.Length);
                    curve.GeneratorY = HexToBytes(Secp128r1Gy, false, curve.EncodedPoint.Length);
                    curve.Cofactor = HexToBytes(Secp128r1Seed, false, 0);
                    break;
                case 6:
                    curve.ApplyCurveFormat(24832);
                    curve.SetPointMode(24577);
                    curve.SetEncodedPoint(HexToBytes(Secp128Prime, false, 0));
                    curve.CoefficientA = HexToBytes(Secp128r2A, false, curve.EncodedPoint.Length);
                    curve.CoefficientB = HexToBytes(Secp128r2B, false, curve.EncodedPoint.Length);
                    curve.Order = HexToBytes(Secp128r2Order, false, 0);
                    curve.CurveType = 4;
                    curve.GeneratorX = HexToBytes(Secp128r2Gx, false, curve.EncodedPoint.Length);
                    curve.GeneratorY = HexToBytes(Secp128r2Gy, false, curve.EncodedPoint.Length);
                    curve.Cofactor = HexToBytes(Secp128r2Seed, false, 0);
                    break;
                // Ids 7 and 9 both load Secp160K1R2Prime, while id 8 has a prime string of its
                // own. Id 7 sets no Cofactor, so that field stays null.
                case 7:
                    curve.ApplyCurveFormat(24832);
                    curve.SetPointMode(24577);
                    curve.SetEncodedPoint(HexToBytes(Secp160K1R2Prime, false, 0));
                    curve.CoefficientA = HexToBytes(Secp160k1A, false, curve.EncodedPoint.Length);
                    curve.CoefficientB = HexToBytes(Secp160k1B, false, curve.EncodedPoint.Length);
                    curve.Order = HexToBytes(Secp160k1Order, false, 0);
                    curve.CurveType = 1;
                    curve.GeneratorX = HexToBytes(Secp160k1Gx, false, curve.EncodedPoint.Length);
                    curve.GeneratorY = HexToBytes(Secp160k1Gy, false, curve.EncodedPoint.Length);
                    break;
                case 8:
                    curve.ApplyCurveFormat(24832);
                    curve.SetPointMode(24577);
                    curve.SetEncodedPoint(HexToBytes(Secp160R1Prime, false, 0));
                    curve.CoefficientA = HexToBytes(Secp160r1A, false, curve.EncodedPoint.Length);
                    curve.CoefficientB = HexToBytes(Secp160r1B, false, curve.EncodedPoint.Length);
                    curve.Order = HexToBytes(Secp160r1Order, false, 0);
                    curve.CurveType = 1;
                    curve.GeneratorX = HexToBytes(Secp160r1Gx, false, curve.EncodedPoint.Length);
                    curve.GeneratorY = HexToBytes(Secp160r1Gy, false, curve.EncodedPoint.Length);
                    curve.Cofactor = HexToBytes(Secp160r1Seed, false, 0);
                    break;
                case 9:
                    curve.ApplyCurveFormat(24832);
                    curve.SetPointMode(24577);
                    curve.SetEncodedPoint(HexToBytes(Secp160K1R2Prime, false, 0));
                    curve.CoefficientA = HexToBytes(Secp160r2A, false, curve.EncodedPoint.Length);
                    curve.CoefficientB = HexToBytes(Secp160r2B, false, curve.EncodedPoint.Length);
                    curve.Order = HexToBytes(Secp160r2Order, false, 0);
                    curve.CurveType = 1;
                    curve.GeneratorX = HexToBytes(Secp160r2Gx, false, curve.EncodedPoint.Length);
                    curve.GeneratorY = HexToBytes(Secp160r2Gy, false, curve.EncodedPoint.Length);
                    curve.Cofactor = HexToBytes(Secp160r2Seed, false, 0);
                    break;
                // Id 10 follows the same pattern with its own prime string and sets no Cofactor.
                case 10:
                    curve.ApplyCurveFormat(24832);
                    curve.SetPointMode(24577);
                    curve.SetEncodedPoint(HexToBytes(Secp192K1Prime, false, 0));
                    curve.CoefficientA = HexToBytes(Secp192k1A, false, curve.EncodedPoint.Length);
                    curve.CoefficientB = HexToBytes(Secp192k1B, false, curve.EncodedPoint.Length);
                    curve.Order = HexToBytes(Secp192k1Order, false, 0);
                    curve.CurveType = 1;
                    curve.GeneratorX = HexToBytes(Secp192k1Gx, false, curve.EncodedPoint.Length);
                    curve.GeneratorY = HexToBytes(Secp192k1Gy, false, curve.EncodedPoint.Length);
                    break;
                // Formats 24833 to 24837 supply PointMode and EncodedPoint inside
                // ApplyCurveFormat. So ids 11, 13, 0, 1 and 2 skip the two setter calls the other
                // prime-mode cases make, and the padding below can read EncodedPoint.Length
                // straight away.
                case 11:
                    curve.ApplyCurveFormat(24833);
                    curve.CoefficientA = HexToBytes(P192A, false, curve.EncodedPoint.Length);
                    curve.CoefficientB = HexToBytes(P192B, false, curve.EncodedPoint.Length);
                    curve.Order = HexToBytes(P192Order, false, 0);
                    curve.CurveType = 1;
                    curve.GeneratorX = HexToBytes(P192Gx, false, curve.EncodedPoint.Length);
                    curve.GeneratorY = HexToBytes(P192Gy, false, curve.EncodedPoint.Length);
                    curve.Cofactor = HexToBytes(P192Seed, false, 0);
                    break;
                // Id 12, like id 10, uses format 24832 with its own prime string and no Cofactor.
                case 12:
                    curve.ApplyCurveFormat(24832);
                    curve.SetPointMode(24577);
                    curve.SetEncodedPoint(HexToBytes(Secp224K1Prime, false, 0));
                    curve.CoefficientA = HexToBytes(Secp224k1A, false, curve.EncodedPoint.Length);
                    curve.CoefficientB = HexToBytes(Secp224k1B, false, curve.EncodedPoint.Length);
                    curve.Order = HexToBytes(Secp224k1Order, false, 0);
                    curve.CurveType = 1;
                    curve.GeneratorX = HexToBytes(Secp224k1Gx, false, curve.EncodedPoint.Length);
                    curve.GeneratorY = HexToBytes(Secp224k1Gy, false, curve.EncodedPoint.Length);
                    break;
                case 13:
                    curve.ApplyCurveFormat(24834);
                    curve.CoefficientA = HexToBytes(P224A, false, curve.EncodedPoint.Length);
                    curve.CoefficientB = HexToBytes(P224B, false, curve.EncodedPoint.Length);
                    curve.Order = HexToBytes(P224Order, false, 0);
                    curve.CurveType = 1;
                    curve.GeneratorX = HexToBytes(P224Gx, false, curve.EncodedPoint.Length);
                    curve.GeneratorY = HexToBytes(P224Gy, false, curve.EncodedPoint.Length);
                    curve.Cofactor = HexToBytes(P224Seed, false, 0);
                    break;
                // Id 14 follows the same pattern as id 12, also with no Cofactor.
                case 14:
                    curve.ApplyCurveFormat(24832);
                    curve.SetPointMode(24577);
                    curve.SetEncodedPoint(HexToBytes(Secp256K1Prime, false, 0));
                    curve.CoefficientA = HexToBytes(Secp256k1A, false, curve.EncodedPoint.Length);
                    curve.CoefficientB = HexToBytes(Secp256k1B, false, curve.EncodedPoint.Length);
                    curve.Order = HexToBytes(Secp256k1Order, false, 0);
                    curve.CurveType = 1;
                    curve.GeneratorX = HexToBytes(Secp256k1Gx, false, curve.EncodedPoint.Length);
                    curve.GeneratorY = HexToBytes(Secp256k1Gy, false, curve.EncodedPoint.Length);
                    break;
                // The P256Prime string has 64 hex digits, so for id 0 each coordinate is 32 bytes
                // and an uncompressed point is 65. Id 0 is one of the five ids the static
                // constructor registers, along with 1 to 4, and these five are the only curves
                // ResolveCurveIndex can match.
                case 0:
                    curve.ApplyCurveFormat(24835);
                    curve.CoefficientA = HexToBytes(P256A, false, curve.EncodedPoint.Length);
                    curve.CoefficientB = HexToBytes(P256B, false, curve.EncodedPoint.Length);
                    curve.Order = HexToBytes(P256Order, false, 0);
                    curve.CurveType = 1;
                    curve.GeneratorX = HexToBytes(P256Gx, false, curve.EncodedPoint.Length);
                    curve.GeneratorY = HexToBytes(P256Gy, false, curve.EncodedPoint.Length);
                    curve.Cofactor = HexToBytes(P256Seed, false, 0);
                    break;
                // Ids 1 and 2 take their prime from formats 24836 and 24837; like id 0, both set a
                // Cofactor.
                case 1:
                    curve.ApplyCurveFormat(24836);
                    curve.CoefficientA = HexToBytes(P384A, false, curve.EncodedPoint.Length);
                    curve.CoefficientB = HexToBytes(P384B, false, curve.EncodedPoint.Length);
                    curve.Order = HexToBytes(P384Order, false, 0);
                    curve.CurveType = 1;
                    curve.GeneratorX = HexToBytes(P384Gx, false, curve.EncodedPoint.Length);
                    curve.GeneratorY = HexToBytes(P384Gy, false, curve.EncodedPoint.Length);
                    curve.Cofactor = HexToBytes(P384Seed, false, 0);
                    break;
                case 2:
                    curve.ApplyCurveFormat(24837);
                    curve.CoefficientA = HexToBytes(P521A, false, curve.EncodedPoint.Length);
                    curve.CoefficientB = HexToBytes(P521B, false, curve.EncodedPoint.Length);
                    curve.Order = HexToBytes(P521Order, false, 0);
                    curve.CurveType = 1;
                    curve.GeneratorX = HexToBytes(P521Gx, false, curve.EncodedPoint.Length);
                    curve.GeneratorY = HexToBytes(P521Gy, false, curve.EncodedPoint.Length);
                    curve.Cofactor = HexToBytes(P521Seed, false, 0);
                    break;
                // Ids 15 and 16 load no field string. The mode is set first so that SetBitLength
                // and the three bit setters each rebuild EncodedPoint, and the last rebuild, with
                // 113, 9, 0 and 0, produces the array the padding below reads. If the mode were
                // set only after those calls, EncodedPoint would still be null at the padding
                // step.
                case 15:
                    curve.SetPointMode(24578);
                    curve.ApplyCurveFormat(24832);
                    curve.SetBitLength(113);
                    curve.SetCofactorBits(9);
                    // Passing 0 still goes through a rebuild, because the setters rebuild on any
                    // non-negative value whether or not it changed.
                    curve.SetSecondaryBits(0);
                    curve.SetOrderBits(0);
                    curve.CoefficientA = HexToBytes(Sect113r1A, false, curve.EncodedPoint.Length);
                    curve.CoefficientB = HexToBytes(Sect113r1B, false, curve.EncodedPoint.Length);
                    curve.Order = HexToBytes(Sect113r1Order, false, 0);
                    curve.CurveType = 2;
                    curve.GeneratorX = HexToBytes(Sect113r1Gx, false, curve.EncodedPoint.Length);
                    curve.GeneratorY = HexToBytes(Sect113r1Gy, false, curve.EncodedPoint.Length);
                    curve.Cofactor = HexToBytes(Sect113r1Seed, false, 0);
                    break;
                case 16:
                    curve.SetPointMode(24578);
                    curve.ApplyCurveFormat(24832);
                    curve.SetBitLength(113);
                    curve.SetCofactorBits(9);
                    curve.SetSecondaryBits(0);
                    curve.SetOrderBits(0);
                    curve.CoefficientA = HexToBytes(Sect113r2A, false, curve.EncodedPoint.Length);
                    curve.CoefficientB = HexToBytes(Sect113r2B, false, curve.EncodedPoint.Length);
                    curve.Order = HexToBytes(Sect113r2Order, false, 0);
                    curve.CurveType = 2;
                    curve.GeneratorX = HexToBytes(Sect113r2Gx, false, curve.EncodedPoint.Length);
                    curve.GeneratorY = HexToBytes(Sect113r2Gy, false, curve.EncodedPoint.Length);
                    curve.Cofactor = HexToBytes(Sect113r2Seed, false, 0);
                    break;
                // Ids 17 and 18 use 131 with 2, 3 and 8; GetByteLength then gives (131 + 7) >> 3 =
                // 17 bytes per coordinate.
                case 17:
                    curve.SetPointMode(24578);
                    curve.ApplyCurveFormat(24832);
                    curve.SetBitLength(131);
                    curve.SetCofactorBits(2);
                    curve.SetSecondaryBits(3);
                    curve.SetOrderBits(8);
                    curve.CoefficientA = HexToBytes(Sect131r1A, false, curve.EncodedPoint.Length);
                    curve.CoefficientB = HexToBytes(Sect131r1B, false, curve.EncodedPoint.Length);
                    curve.Order = HexToBytes(Sect131r1Order, false, 0);
                    curve.CurveType = 2;
                    curve.GeneratorX = HexToBytes(Sect131r1Gx, false, curve.EncodedPoint.Length);
                    curve.GeneratorY = HexToBytes(Sect131r1Gy, false, curve.EncodedPoint.Length);
                    curve.Cofactor = HexToBytes(Sect131r1Seed, false, 0);
                    break;
                case 18:
                    curve.SetPointMode(24578);
                    curve.ApplyCurveFormat(24832);
                    curve.SetBitLength(131);
                    curve.SetCofactorBits(2);
                    curve.SetSecondaryBits(3);
                    curve.SetOrderBits(8);
                    curve.CoefficientA = HexToBytes(Sect131r2A, false, curve.EncodedPoint.Length);
                    curve.CoefficientB = HexToBytes(Sect131r2B, false, curve.EncodedPoint.Length);
                    curve.Order = HexToBytes(Sect131r2Order, false, 0);
                    curve.CurveType = 2;
                    curve.GeneratorX = HexToBytes(Sect131r2Gx, false, curve.EncodedPoint.Length);
                    curve.GeneratorY = HexToBytes(Sect131r2Gy, false, curve.EncodedPoint.Length);
                    curve.Cofactor = HexToBytes(Sect131r2Seed, false, 0);
                    break;
                // Ids 19 to 21 take both PointMode 24578 and the polynomial from format 24838, so
                // bitLength comes from SetEncodedPoint's PointMath.j call rather than from
                // SetBitLength. Id 19 sets no Cofactor.
                case 19:
                    curve.ApplyCurveFormat(24838);
                    curve.CoefficientA = HexToBytes(Sect163k1A, false, curve.EncodedPoint.Length);
                    curve.CoefficientB = HexToBytes(Sect163k1B, false, curve.EncodedPoint.Length);
                    curve.Order = HexToBytes(Sect163k1Order, false, 0);
                    curve.CurveType = 2;
                    curve.GeneratorX = HexToBytes(Sect163k1Gx, false, curve.EncodedPoint.Length);
                    curve.GeneratorY = HexToBytes(Sect163k1Gy, false, curve.EncodedPoint.Length);
                    break;
                case 20:
                    curve.ApplyCurveFormat(24838);
                    curve.CoefficientA = HexToBytes(Sect163r1A, false, curve.EncodedPoint.Length);
                    curve.CoefficientB = HexToBytes(Sect163r1B, false, curve.EncodedPoint.Length);
                    curve.Order = HexToBytes(Sect163r1Order, false, 0);
                    curve.CurveType = 2;
                    curve.GeneratorX = HexToBytes(Sect163r1Gx, false, curve.EncodedPoint.Length);
                    curve.GeneratorY = HexToBytes(Sect163r1Gy, false, curve.EncodedPoint.Length);
                    curve.Cofactor = HexToBytes(Sect163r1Seed, false, 0);
                    break;
                case 21:
                    curve.ApplyCurveFormat(24838);
                    curve.CoefficientA = HexToBytes(Sect163r2A, false, curve.EncodedPoint.Length);
                    curve.CoefficientB = HexToBytes(Sect163r2B, false, curve.EncodedPoint.Length);
                    curve.Order = HexToBytes(Sect163r2Order, false, 0);
                    curve.CurveType = 2;
                    curve.GeneratorX = HexToBytes(Sect163r2Gx, false, curve.EncodedPoint.Length);
                    curve.GeneratorY = HexToBytes(Sect163r2Gy, false, curve.EncodedPoint.Length);
                    curve.Cofactor = HexToBytes(Sect163r2Seed, false, 0);
                    break;
                // Ids 22 and 23 use 193 with 15, 0 and 0, so GetByteLength gives (193 + 7) >> 3 =
                // 25 bytes.
                case 22:
                    curve.SetPointMode(24578);
                    curve.ApplyCurveFormat(24832);
                    curve.SetBitLength(193);
                    curve.SetCofactorBits(15);
                    curve.SetSecondaryBits(0);
                    curve.SetOrderBits(0);
                    curve.CoefficientA = HexToBytes(Sect193r1A, false, curve.EncodedPoint.Length);
                    curve.CoefficientB = HexToBytes(Sect193r1B, false, curve.EncodedPoint.Length);
                    curve.Order = HexToBytes(Sect193r1Order, false, 0);
                    curve.CurveType = 2;
                    curve.GeneratorX = HexToBytes(Sect193r1Gx, false, curve.EncodedPoint.Length);
                    curve.GeneratorY = HexToBytes(Sect193r1Gy, false, curve.EncodedPoint.Length);
                    curve.Cofactor = HexToBytes(Sect193r1Seed, false, 0);
                    break;
                case 23:
                    curve.SetPointMode(24578);
                    curve.ApplyCurveFormat(24832);
                    curve.SetBitLength(193);
                    curve.SetCofactorBits(15);
                    curve.SetSecondaryBits(0);
                    curve.SetOrderBits(0);
                    curve.CoefficientA = HexToBytes(Sect193r2A, false, curve.EncodedPoint.Length);
                    curve.CoefficientB = HexToBytes(Sect193r2B, false, curve.EncodedPoint.Length);
                    curve.Order = HexToBytes(Sect193r2Order, false, 0);
                    curve.CurveType = 2;
                    curve.GeneratorX = HexToBytes(Sect193r2Gx, false, curve.EncodedPoint.Length);
                    curve.GeneratorY = HexToBytes(Sect193r2Gy, false, curve.EncodedPoint.Length);
                    curve.Cofactor = HexToBytes(Sect193r2Seed, false, 0);
                    break;
                // Ids 24 and 25 take format 24839; id 24 sets no Cofactor and uses CurveType 4.
                case 24:
                    curve.ApplyCurveFormat(24839);
                    curve.CoefficientA = HexToBytes(Sect233k1A, false, curve.EncodedPoint.Length);
                    curve.CoefficientB = HexToBytes(Sect233k1B, false, curve.EncodedPoint.Length);
                    curve.Order = HexToBytes(Sect233k1Order, false, 0);
                    curve.CurveType = 4;
                    curve.GeneratorX = HexToBytes(Sect233k1Gx, false, curve.EncodedPoint.Length);
                    curve.GeneratorY = HexToBytes(Sect233k1Gy, false, curve.EncodedPoint.Length);
                    break;
                case 25:
                    curve.ApplyCurveFormat(24839);
                    curve.CoefficientA = HexToBytes(Sect233r1A, false, curve.EncodedPoint.Length);
                    curve.CoefficientB = HexToBytes(Sect233r1B, false, curve.EncodedPoint.Length);
                    curve.Order = HexToBytes(Sect233r1Order, false, 0);
                    curve.CurveType = 2;
                    curve.GeneratorX = HexToBytes(Sect233r1Gx, false, curve.EncodedPoint.Length);
                    curve.GeneratorY = HexToBytes(Sect233r1Gy, false, curve.EncodedPoint.Length);
                    curve.Cofactor = HexToBytes(Sect233r1Seed, false, 0);
                    break;
                // Id 26 has no format string; 239 with 158, 0 and 0 builds its field data, and
                // (239 + 7) >> 3 = 30 bytes per coordinate.
                case 26:
                    curve.SetPointMode(24578);
                    curve.ApplyCurveFormat(24832);
                    curve.SetBitLength(239);
                    curve.SetCofactorBits(158);
                    curve.SetSecondaryBits(0);
                    curve.SetOrderBits(0);
                    curve.CoefficientA = HexToBytes(Sect239k1A, false, curve.EncodedPoint.Length);
                    curve.CoefficientB = HexToBytes(Sect239k1B, false, curve.EncodedPoint.Length);
                    curve.Order = HexToBytes(Sect239k1Order, false, 0);
                    curve.CurveType = 4;
                    curve.GeneratorX = HexToBytes(Sect239k1Gx, false, curve.EncodedPoint.Length);
                    curve.GeneratorY = HexToBytes(Sect239k1Gy, false, curve.EncodedPoint.Length);
                    break;
                // Ids 27 to 32 use the format pattern in pairs on codes 24840, 24841 and 24842.
                // The first id of each pair sets no Cofactor and uses CurveType 4.
                case 27:
                    curve.ApplyCurveFormat(24840);
                    curve.CoefficientA = HexToBytes(Sect283k1A, false, curve.EncodedPoint.Length);
                    curve.CoefficientB = HexToBytes(Sect283k1B, false, curve.EncodedPoint.Length);
                    curve.Order = HexToBytes(Sect283k1Order, false, 0);
                    curve.CurveType = 4;
                    curve.GeneratorX = HexToBytes(Sect283k1Gx, false, curve.EncodedPoint.Length);
                    curve.GeneratorY = HexToBytes(Sect283k1Gy, false, curve.EncodedPoint.Length);
                    break;
                case 28:
                    curve.ApplyCurveFormat(24840);
                    curve.CoefficientA = HexToBytes(Sect283r1A, false, curve.EncodedPoint.Length);
                    curve.CoefficientB = HexToBytes(Sect283r1B, false, curve.EncodedPoint.Length);
                    curve.Order = HexToBytes(Sect283r1Order, false, 0);
                    curve.CurveType = 2;
                    curve.GeneratorX = HexToBytes(Sect283r1Gx, false, curve.EncodedPoint.Length);
                    curve.GeneratorY = HexToBytes(Sect283r1Gy, false, curve.EncodedPoint.Length);
                    curve.Cofactor = HexToBytes(Sect283r1Seed, false, 0);
                    break;
                case 29:
                    curve.ApplyCurveFormat(24841);
                    curve.CoefficientA = HexToBytes(Sect409k1A, false, curve.EncodedPoint.Length);
                    curve.CoefficientB = HexToBytes(Sect409k1B, false, curve.EncodedPoint.Length);
                    curve.Order = HexToBytes(Sect409k1Order, false, 0);
                    curve.CurveType = 4;
                    curve.GeneratorX = HexToBytes(Sect409k1Gx, false, curve.EncodedPoint.Length);
                    curve.GeneratorY = HexToBytes(Sect409k1Gy, false, curve.EncodedPoint.Length);
                    break;
                case 30:
                    curve.ApplyCurveFormat(24841);
                    curve.CoefficientA = HexToBytes(Sect409r1A, false, curve.EncodedPoint.Length);
                    curve.CoefficientB = HexToBytes(Sect409r1B, false, curve.EncodedPoint.Length);
                    curve.Order = HexToBytes(Sect409r1Order, false, 0);
                    curve.CurveType = 2;
                    curve.GeneratorX = HexToBytes(Sect409r1Gx, false, curve.EncodedPoint.Length);
                    curve.GeneratorY = HexToBytes(Sect409r1Gy, false, curve.EncodedPoint.Length);
                    curve.Cofactor = HexToBytes(Sect409r1Seed, false, 0);
                    break;
                case 31:
                    curve.ApplyCurveFormat(24842);
                    curve.CoefficientA = HexToBytes(Sect571k1A, false, curve.EncodedPoint.Length);
                    curve.CoefficientB = HexToBytes(Sect571k1B, false, curve.EncodedPoint.Length);
                    curve.Order = HexToBytes(Sect571k1Order, false, 0);
                    curve.CurveType = 4;
                    curve.GeneratorX = HexToBytes(Sect571k1Gx, false, curve.EncodedPoint.Length);
                    curve.GeneratorY = HexToBytes(Sect571k1Gy, false, curve.EncodedPoint.Length);
                    break;
                case 32:
                    curve.ApplyCurveFormat(24842);
                    curve.CoefficientA = HexToBytes(Sect571r1A, false, curve.EncodedPoint.Length);
                    curve.CoefficientB = HexToBytes(Sect571r1B, false, curve.EncodedPoint.Length);
                    curve.Order = HexToBytes(Sect571r1Order, false, 0);
                    curve.CurveType = 2;
                    curve.GeneratorX = HexToBytes(Sect571r1Gx, false, curve.EncodedPoint.Length);
                    curve.GeneratorY = HexToBytes(Sect571r1Gy, false, curve.EncodedPoint.Length);
                    curve.Cofactor = HexToBytes(Sect571r1Seed, false, 0);
                    break;
                // Ids 58 to 63 set the mode before the format, the reverse of the earlier
                // prime-mode cases. This makes no difference, because format 24832 leaves
                // PointMode alone. None of these ids sets a Cofactor, and each uses CurveType 2.
                case 58:
                    curve.SetPointMode(24577);
                    curve.ApplyCurveFormat(24832);
                    curve.SetEncodedPoint(HexToBytes(GostTestPrime, false, 0));
                    curve.CoefficientA = HexToBytes(GostTestA, false, curve.EncodedPoint.Length);
                    curve.CoefficientB = HexToBytes(GostTestB, false, curve.EncodedPoint.Length);
                    curve.Order = HexToBytes(GostTestOrder, false, 0);
                    curve.CurveType = 2;
                    curve.GeneratorX = HexToBytes(GostTestGx, false, curve.EncodedPoint.Length);
                    curve.GeneratorY = HexToBytes(GostTestGy, false, curve.EncodedPoint.Length);
                    break;
                case 59:
                    curve.SetPointMode(24577);
                    curve.ApplyCurveFormat(24832);
                    curve.SetEncodedPoint(HexToBytes(GostAPrime, false, 0));
                    curve.CoefficientA = HexToBytes(GostAA, false, curve.EncodedPoint.Length);
                    curve.CoefficientB = HexToBytes(GostAB, false, curve.EncodedPoint.Length);
                    curve.Order = HexToBytes(GostAOrder, false, 0);
                    curve.CurveType = 2;
                    curve.GeneratorX = HexToBytes(GostAGx, false, curve.EncodedPoint.Length);
                    curve.GeneratorY = HexToBytes(GostAGy, false, curve.EncodedPoint.Length);
                    break;
                case 60:
                    curve.SetPointMode(24577);
                    curve.ApplyCurveFormat(24832);
                    curve.SetEncodedPoint(HexToBytes(GostBPrime, false, 0));
                    curve.CoefficientA = HexToBytes(GostBA, false, curve.EncodedPoint.Length);
                    curve.CoefficientB = HexToBytes(GostBB, false, curve.EncodedPoint.Length);
                    curve.Order = HexToBytes(GostBOrder, false, 0);
                    curve.CurveType = 2;
                    curve.GeneratorX = HexToBytes(GostBGx, false, curve.EncodedPoint.Length);
                    curve.GeneratorY = HexToBytes(GostBGy, false, curve.EncodedPoint.Length);
                    break;
                case 61:
                    curve.SetPointMode(24577);
                    curve.ApplyCurveFormat(24832);
                    curve.SetEncodedPoint(HexToBytes(GostCPrime, false, 0));
                    curve.CoefficientA = HexToBytes(GostCA, false, curve.EncodedPoint.Length);
                    curve.CoefficientB = HexToBytes(GostCB, false, curve.EncodedPoint.Length);
                    curve.Order = HexToBytes(GostCOrder, false, 0);
                    curve.CurveType = 2;
                    curve.GeneratorX = HexToBytes(GostCGx, false, curve.EncodedPoint.Length);
                    curve.GeneratorY = HexToBytes(GostCGy, false, curve.EncodedPoint.Length);
                    break;
                case 62:
                    curve.SetPointMode(24577);
                    curve.ApplyCurveFormat(24832);
                    curve.SetEncodedPoint(HexToBytes(GostXchAPrime, false, 0));
                    curve.CoefficientA = HexToBytes(GostXchAA, false, curve.EncodedPoint.Length);
                    curve.CoefficientB = HexToBytes(GostXchAB, false, curve.EncodedPoint.Length);
                    curve.Order = HexToBytes(GostXchAOrder, false, 0);
                    curve.CurveType = 2;
                    curve.GeneratorX = HexToBytes(GostXchAGx, false, curve.EncodedPoint.Length);
                    curve.GeneratorY = HexToBytes(GostXchAGy, false, curve.EncodedPoint.Length);
                    break;
                case 63:
                    curve.SetPointMode(24577);
                    curve.ApplyCurveFormat(24832);
                    curve.SetEncodedPoint(HexToBytes(GostXchBPrime, false, 0));
                    curve.CoefficientA = HexToBytes(GostXchBA, false, curve.EncodedPoint.Length);
                    curve.CoefficientB = HexToBytes(GostXchBB, false, curve.EncodedPoint.Length);
                    curve.Order = HexToBytes(GostXchBOrder, false, 0);
                    curve.CurveType = 2;
                    curve.GeneratorX = HexToBytes(GostXchBGx, false, curve.EncodedPoint.Length);
                    curve.GeneratorY = HexToBytes(GostXchBGy, false, curve.EncodedPoint.Length);
                    break;
                // Ids 64 to 77 repeat the same steps for the Brainpool strings, each with
                // CurveType 1 and no Cofactor.
                case 64:
                    curve.SetPointMode(24577);
                    curve.ApplyCurveFormat(24832);
                    curve.SetEncodedPoint(HexToBytes(BrainpoolP160r1Prime, false, 0));
                    curve.CoefficientA = HexToBytes(BrainpoolP160r1A, false, curve.EncodedPoint.Length);
                    curve.CoefficientB = HexToBytes(BrainpoolP160r1B, false, curve.EncodedPoint.Length);
                    curve.Order = HexToBytes(BrainpoolP160r1Order, false, 0);
                    curve.CurveType = 1;
                    curve.GeneratorX = HexToBytes(BrainpoolP160r1Gx, false, curve.EncodedPoint.Length);
                    curve.GeneratorY = HexToBytes(BrainpoolP160r1Gy, false, curve.EncodedPoint.Length);
                    break;
                case 65:
                    curve.SetPointMode(24577);
                    curve.ApplyCurveFormat(24832);
                    curve.SetEncodedPoint(HexToBytes(BrainpoolP160t1Prime, false, 0));
                    curve.CoefficientA = HexToBytes(BrainpoolP160t1A, false, curve.EncodedPoint.Length);
                    curve.CoefficientB = HexToBytes(BrainpoolP160t1B, false, curve.EncodedPoint.Length);
                    curve.Order = HexToBytes(BrainpoolP160t1Order, false, 0);
                    curve.CurveType = 1;
                    curve.GeneratorX = HexToBytes(BrainpoolP160t1Gx, false, curve.EncodedPoint.Length);
                    curve.GeneratorY = HexToBytes(BrainpoolP160t1Gy, false, curve.EncodedPoint.Length);
                    break;
                case 66:
                    curve.SetPointMode(24577);
                    curve.ApplyCurveFormat(24832);
                    curve.SetEncodedPoint(HexToBytes(BrainpoolP192r1Prime, false, 0));
                    curve.CoefficientA = HexToBytes(BrainpoolP192r1A, false, curve.EncodedPoint.Length);
                    curve.CoefficientB = HexToBytes(BrainpoolP192r1B, false, curve.EncodedPoint.Length);
                    curve.Order = HexToBytes(BrainpoolP192r1Order, false, 0);
                    curve.CurveType = 1;
                    curve.GeneratorX = HexToBytes(BrainpoolP192r1Gx, false, curve.EncodedPoint.Length);
                    curve.GeneratorY = HexToBytes(BrainpoolP192r1Gy, false, curve.EncodedPoint.Length);
                    break;
                case 67:
                    curve.SetPointMode(24577);
                    curve.ApplyCurveFormat(24832);
                    curve.SetEncodedPoint(HexToBytes(BrainpoolP192t1Prime, false, 0));
                    curve.CoefficientA = HexToBytes(BrainpoolP192t1A, false, curve.EncodedPoint.Length);
                    curve.CoefficientB = HexToBytes(BrainpoolP192t1B, false, curve.EncodedPoint.Length);
                    curve.Order = HexToBytes(BrainpoolP192t1Order, false, 0);
                    curve.CurveType = 1;
                    curve.GeneratorX = HexToBytes(BrainpoolP192t1Gx, false, curve.EncodedPoint.Length);
                    curve.GeneratorY = HexToBytes(BrainpoolP192t1Gy, false, curve.EncodedPoint.Length);
                    break;
                case 68:
                    curve.SetPointMode(24577);
                    curve.ApplyCurveFormat(24832);
                    curve.SetEncodedPoint(HexToBytes(BrainpoolP224r1Prime, false, 0));
                    curve.CoefficientA = HexToBytes(BrainpoolP224r1A, false, curve.EncodedPoint.Length);
                    curve.CoefficientB = HexToBytes(BrainpoolP224r1B, false, curve.EncodedPoint.Length);
                    curve.Order = HexToBytes(BrainpoolP224r1Order, false, 0);
                    curve.CurveType = 1;
                    curve.GeneratorX = HexToBytes(BrainpoolP224r1Gx, false, curve.EncodedPoint.Length);
                    curve.GeneratorY = HexToBytes(BrainpoolP224r1Gy, false, curve.EncodedPoint.Length);
                    break;
                case 69:
                    curve.SetPointMode(24577);
                    curve.ApplyCurveFormat(24832);
                    curve.SetEncodedPoint(HexToBytes(BrainpoolP224t1Prime, false, 0));
                    curve.CoefficientA = HexToBytes(BrainpoolP224t1A, false, curve.EncodedPoint.Length);
                    curve.CoefficientB = HexToBytes(BrainpoolP224t1B, false, curve.EncodedPoint.Length);
                    curve.Order = HexToBytes(BrainpoolP224t1Order, false, 0);
                    curve.CurveType = 1;
                    curve.GeneratorX = HexToBytes(BrainpoolP224t1Gx, false, curve.EncodedPoint.Length);
                    curve.GeneratorY = HexToBytes(BrainpoolP224t1Gy, false, curve.EncodedPoint.Length);
                    break;
                case 70:
                    curve.SetPointMode(24577);
                    curve.ApplyCurveFormat(24832);
                    curve.SetEncodedPoint(HexToBytes(BrainpoolP256r1Prime, false, 0));
                    curve.CoefficientA = HexToBytes(BrainpoolP256r1A, false, curve.EncodedPoint.Length);
                    curve.CoefficientB = HexToBytes(BrainpoolP256r1B, false, curve.EncodedPoint.Length);
                    curve.Order = HexToBytes(BrainpoolP256r1Order, false, 0);
                    curve.CurveType = 1;
                    curve.GeneratorX = HexToBytes(BrainpoolP256r1Gx, false, curve.EncodedPoint.Length);
                    curve.GeneratorY = HexToBytes(BrainpoolP256r1Gy, false, curve.EncodedPoint.Length);
                    break;
                case 71:
                    curve.SetPointMode(24577);
                    curve.ApplyCurveFormat(24832);
                    curve.SetEncodedPoint(HexToBytes(BrainpoolP256t1Prime, false, 0));
                    curve.CoefficientA = HexToBytes(BrainpoolP256t1A, false, curve.EncodedPoint.Length);
                    curve.CoefficientB = HexToBytes(BrainpoolP256t1B, false, curve.EncodedPoint.Length);
                    curve.Order = HexToBytes(BrainpoolP256t1Order, false, 0);
                    curve.CurveType = 1;
                    curve.GeneratorX = HexToBytes(BrainpoolP256t1Gx, false, curve.EncodedPoint.Length);
                    curve.GeneratorY = HexToBytes(BrainpoolP256t1Gy, false, curve.EncodedPoint.Length);
                    break;
                case 72:
                    curve.SetPointMode(24577);
                    curve.ApplyCurveFormat(24832);
                    curve.SetEncodedPoint(HexToBytes(BrainpoolP320r1Prime, false, 0));
                    curve.CoefficientA = HexToBytes(BrainpoolP320r1A, false, curve.EncodedPoint.Length);
                    curve.CoefficientB = HexToBytes(BrainpoolP320r1B, false, curve.EncodedPoint.Length);
                    curve.Order = HexToBytes(BrainpoolP320r1Order, false, 0);
                    curve.CurveType = 1;
                    curve.GeneratorX = HexToBytes(BrainpoolP320r1Gx, false, curve.EncodedPoint.Length);
                    curve.GeneratorY = HexToBytes(BrainpoolP320r1Gy, false, curve.EncodedPoint.Length);
                    break;
                case 73:
                    curve.SetPointMode(24577);
                    curve.ApplyCurveFormat(24832);
                    curve.SetEncodedPoint(HexToBytes(BrainpoolP320t1Prime, false, 0));
                    curve.CoefficientA = HexToBytes(BrainpoolP320t1A, false, curve.EncodedPoint.Length);
                    curve.CoefficientB = HexToBytes(BrainpoolP320t1B, false, curve.EncodedPoint.Length);
                    curve.Order = HexToBytes(BrainpoolP320t1Order, false, 0);
                    curve.CurveType = 1;
                    curve.GeneratorX = HexToBytes(BrainpoolP320t1Gx, false, curve.EncodedPoint.Length);
                    curve.GeneratorY = HexToBytes(BrainpoolP320t1Gy, false, curve.EncodedPoint.Length);
                    break;
                case 74:
                    curve.SetPointMode(24577);
                    curve.ApplyCurveFormat(24832);
                    curve.SetEncodedPoint(HexToBytes(BrainpoolP384r1Prime, false, 0));
                    curve.CoefficientA = HexToBytes(BrainpoolP384r1A, false, curve.EncodedPoint.Length);
                    curve.CoefficientB = HexToBytes(BrainpoolP384r1B, false, curve.EncodedPoint.Length);
                    curve.Order = HexToBytes(BrainpoolP384r1Order, false, 0);
                    curve.CurveType = 1;
                    curve.GeneratorX = HexToBytes(BrainpoolP384r1Gx, false, curve.EncodedPoint.Length);
                    curve.GeneratorY = HexToBytes(BrainpoolP384r1Gy, false, curve.EncodedPoint.Length);
                    break;
                case 75:
                    curve.SetPointMode(24577);
                    curve.ApplyCurveFormat(24832);
                    curve.SetEncodedPoint(HexToBytes(BrainpoolP384t1Prime, false, 0));
                    curve.CoefficientA = HexToBytes(BrainpoolP384t1A, false, curve.EncodedPoint.Length);
                    curve.CoefficientB = HexToBytes(BrainpoolP384t1B, false, curve.EncodedPoint.Length);
                    curve.Order = HexToBytes(BrainpoolP384t1Order, false, 0);
                    curve.CurveType = 1;
                    curve.GeneratorX = HexToBytes(BrainpoolP384t1Gx, false, curve.EncodedPoint.Length);
                    curve.GeneratorY = HexToBytes(BrainpoolP384t1Gy, false, curve.EncodedPoint.Length);
                    break;
                case 76:
                    curve.SetPointMode(24577);
                    curve.ApplyCurveFormat(24832);
                    curve.SetEncodedPoint(HexToBytes(BrainpoolP512r1Prime, false, 0));
                    curve.CoefficientA = HexToBytes(BrainpoolP512r1A, false, curve.EncodedPoint.Length);
                    curve.CoefficientB = HexToBytes(BrainpoolP512r1B, false, curve.EncodedPoint.Length);
                    curve.Order = HexToBytes(BrainpoolP512r1Order, false, 0);
                    curve.CurveType = 1;
                    curve.GeneratorX = HexToBytes(BrainpoolP512r1Gx, false, curve.EncodedPoint.Length);
                    curve.GeneratorY = HexToBytes(BrainpoolP512r1Gy, false, curve.EncodedPoint.Length);
                    break;
                case 77:
                    curve.SetPointMode(24577);
                    curve.ApplyCurveFormat(24832);
                    curve.SetEncodedPoint(HexToBytes(BrainpoolP512t1Prime, false, 0));
                    curve.CoefficientA = HexToBytes(BrainpoolP512t1A, false, curve.EncodedPoint.Length);
                    curve.CoefficientB = HexToBytes(BrainpoolP512t1B, false, curve.EncodedPoint.Length);
                    curve.Order = HexToBytes(BrainpoolP512t1Order, false, 0);
                    curve.CurveType = 1;
                    curve.GeneratorX = HexToBytes(BrainpoolP512t1Gx, false, curve.EncodedPoint.Length);
                    curve.GeneratorY = HexToBytes(BrainpoolP512t1Gy, false, curve.EncodedPoint.Length);
                    break;
                // Id 3 is registered by the static constructor and is the only case with CurveType
                // 8.
                case 3:
                    curve.SetPointMode(24577);
                    curve.ApplyCurveFormat(24832);
                    curve.SetEncodedPoint(HexToBytes(Wei25519Prime, false, 0));
                    curve.CoefficientA = HexToBytes(Wei25519A, false, curve.EncodedPoint.Length);
                    curve.CoefficientB = HexToBytes(Wei25519B, false, curve.EncodedPoint.Length);
                    curve.Order = HexToBytes(Wei25519Order, false, 0);
                    curve.CurveType = 8;
                    curve.GeneratorX = HexToBytes(Wei25519Gx, false, curve.EncodedPoint.Length);
                    curve.GeneratorY = HexToBytes(Wei25519Gy, false, curve.EncodedPoint.Length);
                    break;
                // Id 4 uses CurveType 4. Like id 3 it has no Cofactor, and both are among the
                // registered ids.
                case 4:
                    curve.SetPointMode(24577);
                    curve.ApplyCurveFormat(24832);
                    curve.SetEncodedPoint(HexToBytes(Curve448Prime, false, 0));
                    curve.CoefficientA = HexToBytes(Curve448A, false, curve.EncodedPoint.Length);
                    curve.CoefficientB = HexToBytes(Curve448B, false, curve.EncodedPoint.Length);
                    curve.Order = HexToBytes(Curve448Order, false, 0);
                    curve.CurveType = 4;
                    curve.GeneratorX = HexToBytes(Curve448Gx, false, curve.EncodedPoint.Length);
                    curve.GeneratorY = HexToBytes(Curve448Gy, false, curve.EncodedPoint.Length);
                    break;
                default:
                    throw new System.Security.Cryptography.CryptographicException("Unknown curve");
            }
            // Because a non-negative id is stored here, ResolveCurveIndex returns it at once on a
            // created curve and never scans the registry for it.
            curve.bitSettings.x = id;
            return curve;
        }
        /// <summary>
        /// Turns a hex string into a byte array of at least minLength bytes, reading pairs left to
        /// right so the first pair lands in the first slot after any padding. An odd-length string
        /// first gets a leading 0: "ABC" becomes "0ABC" and yields 2 bytes. A minLength at or below
        /// the byte count changes nothing, so a longer string is never cut.
        /// </summary>
        public static byte[] HexToBytes(string hex, bool ignored, int minLength)
        {
            if ((hex.Length & 1) != 0)
            {
                // The leading zero keeps every pair aligned; without it, the last Substring call
                // would ask for two characters where only one remains and would throw.
                hex = "0" + hex;
            }
            // index is the next slot to fill, shared by the padding loop and the parse loop.
            int index = 0;
            // Counted after any odd-length fix, so four characters give 2.
            int byteCount = hex.Length >> 1;
            byte[] result;
            // When padding is needed, the pad loop leaves index at the pad count, so parsing
            // starts right after the zeros.
            if (minLength > byteCount)
            {
                result = new byte[minLength];
                for (index = 0; index < minLength - byteCount; index++)
                {
                    result[index] = 0;
                }
            }
            else
            {
                // No padding is needed, so the array is exactly the parsed size and index stays 0.
                result = new byte[byteCount];
            }
            // Each two-character pair goes through ByteUtil.ParseHex and is cast to a byte, filling the
            // array from index to its end. For example, "07" with minLength 20 gives 19 zero bytes
            // followed by the pair's byte in the last slot.
            for (int position = 0; position < hex.Length; position += 2)
            {
                result[index++] = (byte)ByteUtil.ParseHex(hex.Substring(position, 2));
            }
            return result;
        }
        /// <summary>
        /// Counts significant bits: it skips leading zero bytes but always keeps the last byte,
        /// then adds the top byte's bit width to eight bits for each byte after it. For {0x00,
        /// 0x01, 0xFF}, index stops at 1, bits starts at (3 - 1 - 1) &lt;&lt; 3 = 8, and the top
        /// byte 0x01 adds 1, giving 9. An all-zero array returns 0, as do null and empty.
        /// </summary>
        public static int BitLengthOf(byte[] data)
        {
            if (data == null || data.Length == 0) return 0;
            int length = data.Length;
            int index = 0;
            // Stopping one short of the end means an all-zero array leaves top at 0, so the loop
            // below adds nothing.
            while (index < length - 1 && data[index] == 0)
            {
                index++;
            }
            int top = data[index] & 255;
            // The shift binds more loosely than the subtraction, so this is (length - index - 1)
            // multiplied by 8.
            int bits = length - index - 1 << 3;
            while (top > 0)
            {
                bits++;
                top >>= 1;
            }
            return bits;
        }
        /// <summary>
        /// Matches the field data, both coefficients, both generator coordinates and Order.
        /// Cofactor, CurveType, PointMode, FormType and the bit settings are not compared, which is
        /// why ResolveCurveIndex copies them from the registered curve after a match. The
        /// &amp;&amp; chain stops at the first difference.
        /// </summary>
        private static bool ParametersEqual(NamedCurve first, NamedCurve second)
        {
            return BytesEqual(first.EncodedPoint, second.EncodedPoint) && BytesEqual(first.CoefficientA, second.CoefficientA) && BytesEqual(first.CoefficientB, second.CoefficientB) && BytesEqual(first.GeneratorX, second.GeneratorX) && BytesEqual(first.GeneratorY, second.GeneratorY) && BytesEqual(first.Order, second.Order);
        }
        private static bool BytesEqual(byte[] first, byte[] second)
        {
            // The same reference, including both null, counts as equal.
            if (first == second) return true;
            if (first == null || second == null) return false;
            // Contents are compared after CryptoHelpers.StripLeadingZero on each side, so whether
            // a padded array matches an unpadded one is decided by that helper.
            return ByteBuffer2.ContentEquals(CryptoHelpers.StripLeadingZero(first), CryptoHelpers.StripLeadingZero(second));
        }
        /// <summary>
        /// Creates the registry and the empty array first, then sets every hex string and byte
        /// table, and registers curves only at the end, because CreateCurve reads the strings. Ids
        /// 0 to 4 are created in order inside one try block. If one throws CryptographicException,
        /// the later ids are skipped, the earlier ones stay registered and type initialization
        /// still completes. Any other exception type escapes and surfaces as
        /// TypeInitializationException.
        /// </summary>
        static NamedCurve()
        {
            // Hashtable supports many concurrent readers alongside one writer. Here all writes
            // happen during type initialization, which the runtime finishes before any other use
            // of the type.
            registeredCurves = new System.Collections.Hashtable();
            // One shared zero-length array; DecodePoint returns this same instance for every 0
            // prefix.
            EmptyBytes = new byte[0];
            // Field strings for the CreateCurve cases that do not take field data from a format
            // code; the P* prime strings are read only by ApplyCurveFormat.
            Secp112Prime = "DB7C2ABF62E35E668076BEAD208B";
            Secp128Prime = "FFFFFFFDFFFFFFFFFFFFFFFFFFFFFFFF";
            Secp160K1R2Prime = "FFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFEFFFFAC73";
            Secp160R1Prime = "FFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFF7FFFFFFF";
            Secp192K1Prime = "FFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFEFFFFEE37";
            P192Prime = "FFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFEFFFFFFFFFFFFFFFF";
            Secp224K1Prime = "FFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFEFFFFE56D";
            P224Prime = "FFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFF000000000000000000000001";
            Secp256K1Prime = "FFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFEFFFFFC2F";
            P256Prime = "FFFFFFFF00000001000000000000000000000000FFFFFFFFFFFFFFFFFFFFFFFF";
            P384Prime = "FFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFEFFFFFFFF0000000000000000FFFFFFFF";
            P521Prime = "01FFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFF";
            // Polynomial strings read only by ApplyCurveFormat codes 24838 to 24842.
            Sect163Polynomial = "0800000000000000000000000000000000000000C9";
            Sect233Polynomial = "020000000000000000000000000000000000000004000000000000000001";
            Sect283Polynomial = "0800000000000000000000000000000000000000000000000000000000000000000010A1";
            Sect409Polynomial = "02000000000000000000000000000000000000000000000000000000000000000000000000000000008000000000000000000001";
            Sect571Polynomial = "080000000000000000000000000000000000000000000000000000000000000000000000000000000000000000000000000000000000000000000000000000000000000000000425";
            // CreateCurve passes the A, B and generator strings through HexToBytes padded to the
            // field width, and the Order string at its natural length.
            Secp112r1A = "DB7C2ABF62E35E668076BEAD2088";
            Secp112r1B = "659EF8BA043916EEDE8911702B22";
            Secp112r1Order = "DB7C2ABF62E35E7628DFAC6561C5";
            Secp112r1Gx = "09487239995A5EE76B55F9C2F098";
            Secp112r1Gy = "A89CE5AF8724C0A23E0E0FF77500";
            // The *Seed strings go into the Cofactor field in CreateCurve with minLength 0.
            Secp112r1Seed = "00F50B028E4D696E676875615175290472783FB1";
            Secp112r2A = "6127C24C05F38A0AAAF65C0EF02C";
            Secp112r2B = "51DEF1815DB5ED74FCC34C85D709";
            Secp112r2Order = "36DF0AAFD8B8D7597CA10520D04B";
            Secp112r2Gx = "4BA30AB5E892B4E1649DD0928643";
            Secp112r2Gy = "ADCD46F5882E3747DEF36E956E97";
            Secp112r2Seed = "002757A1114D696E6768756151755316C05E0BD4";
            Secp128r1A = "FFFFFFFDFFFFFFFFFFFFFFFFFFFFFFFC";
            Secp128r1B = "E87579C11079F43DD824993C2CEE5ED3";
            Secp128r1Order = "FFFFFFFE0000000075A30D1B9038A115";
            Secp128r1Gx = "161FF7528B899B2D0C28607CA52C5B86";
            Secp128r1Gy = "CF5AC8395BAFEB13C02DA292DDED7A83";
            Secp128r1Seed = "000E0D4D696E6768756151750CC03A4473D03679";
            Secp128r2A = "D6031998D1B3BBFEBF59CC9BBFF9AEE1";
            Secp128r2B = "5EEEFCA380D02919DC2C6558BB6D8A5D";
            Secp128r2Order = "3FFFFFFF7FFFFFFFBE0024720613B5A3";
            Secp128r2Gx = "7B6AA5D85E572983E6FB32A7CDEBC140";
            Secp128r2Gy = "27B6916A894D3AEE7106FE805FC34B44";
            Secp128r2Seed = "004D696E67687561517512D8F03431FCE63B88F4";
            // Single-pair strings such as these A and B values reach the field width only through
            // HexToBytes padding.
            Secp160k1A = "00";
            Secp160k1B = "07";
            Secp160k1Order = "0100000000000000000001B8FA16DFAB9ACA16B6B3";
            Secp160k1Gx = "3B4C382CE37AA192A4019E763036F4F5DD4D7EBB";
            Secp160k1Gy = "938CF935318FDCED6BC28286531733C3F03C4FEE";
            Secp160r1A = "FFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFF7FFFFFFC";
            Secp160r1B = "1C97BEFC54BD7A8B65ACF89F81D4D4ADC565FA45";
            Secp160r1Order = "0100000000000000000001F4C8F927AED3CA752257";
            Secp160r1Gx = "4A96B5688EF573284664698968C38BB913CBFC82";
            Secp160r1Gy = "23A628553168947D59DCC912042351377AC5FB32";
            Secp160r1Seed = "1053CDE42C14D696E67687561517533BF3F83345";
            Secp160r2A = "FFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFEFFFFAC70";
            Secp160r2B = "B4E134D3FB59EB8BAB57274904664D5AF50388BA";
            Secp160r2Order = "0100000000000000000000351EE786A818F3A1A16B";
            Secp160r2Gx = "52DCB034293A117E1F4FF11B30F7199D3144CE6D";
            Secp160r2Gy = "FEAFFEF2E331F296E071FA0DF9982CFEA7D43F2E";
            Secp160r2Seed = "B99B99B099B323E02709A4D696E6768756151751";
            Secp192k1A = "00";
            Secp192k1B = "03";
            Secp192k1Order = "FFFFFFFFFFFFFFFFFFFFFFFE26F2FC170F69466A74DEFD8D";
            Secp192k1Gx = "DB4FF10EC057E9AE26B07D0280B7F4341DA5D1B1EAE06C7D";
            Secp192k1Gy = "9B2F2F6D9C5628A7844163D015BE86344082AA88D95E2F9D";
            P192A = "FFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFEFFFFFFFFFFFFFFFC";
            P192B = "64210519E59C80E70FA7E9AB72243049FEB8DEECC146B9B1";
            P192Order = "FFFFFFFFFFFFFFFFFFFFFFFF99DEF836146BC9B1B4D22831";
            P192Gx = "188DA80EB03090F67CBF20EB43A18800F4FF0AFD82FF1012";
            P192Gy = "07192B95FFC8DA78631011ED6B24CDD573F977A11E794811";
            P192Seed = "3045AE6FC8422F64ED579528D38120EAE12196D5";
            Secp224k1A = "00";
            Secp224k1B = "05";
            Secp224k1Order = "010000000000000000000000000001DCE8D2EC6184CAF0A971769FB1F7";
            Secp224k1Gx = "A1455B334DF099DF30FC28A169A467E9E47075A90F7E650EB6B7A45C";
            Secp224k1Gy = "7E089FED7FBA344282CAFBD6F7E319F7C0B0BD59E2CA4BDB556D61A5";
            P224A = "FFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFEFFFFFFFFFFFFFFFFFFFFFFFE";
            P224B = "B4050A850C04B3ABF54132565044B0B7D7BFD8BA270B39432355FFB4";
            P224Order = "FFFFFFFFFFFFFFFFFFFFFFFFFFFF16A2E0B8F03E13DD29455C5C2A3D";
            P224Gx = "B70E0CBD6BB4BF7F321390B94A03C1D356C21122343280D6115C1D21";
            P224Gy = "BD376388B5F723FB4C22DFE6CD4375A05A07476444D5819985007E34";
            P224Seed = "BD71344799D5C7FCDC45B59FA3B9AB8F6A948BC5";
            Secp256k1A = "00";
            Secp256k1B = "07";
            Secp256k1Order = "FFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFEBAAEDCE6AF48A03BBFD25E8CD0364141";
            Secp256k1Gx = "79BE667EF9DCBBAC55A06295CE870B07029BFCDB2DCE28D959F2815B16F81798";
            Secp256k1Gy = "483ADA7726A3C4655DA4FBFC0E1108A8FD17B448A68554199C47D08FFB10D4B8";
            P256A = "FFFFFFFF00000001000000000000000000000000FFFFFFFFFFFFFFFFFFFFFFFC";
            P256B = "5AC635D8AA3A93E7B3EBBD55769886BC651D06B0CC53B0F63BCE3C3E27D2604B";
            P256Order = "FFFFFFFF00000000FFFFFFFFFFFFFFFFBCE6FAADA7179E84F3B9CAC2FC632551";
            P256Gx = "6B17D1F2E12C4247F8BCE6E563A440F277037D812DEB33A0F4A13945D898C296";
            P256Gy = "4FE342E2FE1A7F9B8EE7EB4A7C0F9E162BCE33576B315ECECBB6406837BF51F5";
            P256Seed = "C49D360886E704936A6678E1139D26B7819F7E90";
            P384A = "FFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFEFFFFFFFF0000000000000000FFFFFFFC";
            P384B = "B3312FA7E23EE7E4988E056BE3F82D19181D9C6EFE8141120314088F5013875AC656398D8A2ED19D2A85C8EDD3EC2AEF";
            P384Order = "FFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFC7634D81F4372DDF581A0DB248B0A77AECEC196ACCC52973";
            P384Gx = "AA87CA22BE8B05378EB1C71EF320AD746E1D3B628BA79B9859F741E082542A385502F25DBF55296C3A545E3872760AB7";
            P384Gy = "3617DE4A96262C6F5D9E98BF9292DC29F8F41DBD289A147CE9DA3113B5F0B8C00A60B1CE1D7E819D7A431D7C90EA0E5F";
            P384Seed = "A335926AA319A27A1D00896A6773A4827ACDAC73";
            P521A = "01FFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFC";
            P521B = "0051953EB9618E1C9A1F929A21A0B68540EEA2DA725B99B315F3B8B489918EF109E156193951EC7E937B1652C0BD3BB1BF073573DF883D2C34F1EF451FD46B503F00";
            P521Order = "01FFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFA51868783BF2F966B7FCC0148F709A5D03BB5C9B8899C47AEBB6FB71E91386409";
            P521Gx = "00C6858E06B70404E9CD9E3ECB662395B4429C648139053FB521F828AF606B4D3DBAA14B5E77EFE75928FE1DC127A2FFA8DE3348B3C1856A429BF97E7E31C2E5BD66";
            P521Gy = "011839296A789A3BC0045C8A5FB42C7D1BD998F54449579B446817AFBD17273E662C97EE72995EF42640C550B9013FAD0761353C7086A272C24088BE94769FD16650";
            P521Seed = "D09E8800291CB85396CC6717393284AAA0DA64BA";
            // These Sect strings, used by ids 15 to 32, are padded to an EncodedPoint.Length that
            // mode 24578 derives from the bit settings or a polynomial string, not from a prime
            // string.
            Sect113r1A = "003088250CA6E7C7FE649CE85820F7";
            Sect113r1B = "00E8BEE4D3E2260744188BE0E9C723";
            Sect113r1Order = "0100000000000000D9CCEC8A39E56F";
            Sect113r1Gx = "009D73616F35F4AB1407D73562C10F";
            Sect113r1Gy = "00A52830277958EE84D1315ED31886";
            Sect113r1Seed = "10E723AB14D696E6768756151756FEBF8FCB49A9";
            Sect113r2A = "00689918DBEC7E5A0DD6DFC0AA55C7";
            Sect113r2B = "0095E9A9EC9B297BD4BF36E059184F";
            Sect113r2Order = "010000000000000108789B2496AF93";
            Sect113r2Gx = "01A57A6A7B26CA5EF52FCDB8164797";
            Sect113r2Gy = "00B3ADC94ED1FE674C06E695BABA1D";
            Sect113r2Seed = "10C0FB15760860DEF1EEF4D696E676875615175D";
            Sect131r1A = "07A11B09A76B562144418FF3FF8C2570B8";
            Sect131r1B = "0217C05610884B63B9C6C7291678F9D341";
            Sect131r1Order = "0400000000000000023123953A9464B54D";
            Sect131r1Gx = "0081BAF91FDF9833C40F9C181343638399";
            Sect131r1Gy = "078C6E7EA38C001F73C8134B1B4EF9E150";
            Sect131r1Seed = "4D696E676875615175985BD3ADBADA21B43A97E2";
            Sect131r2A = "03E5A88919D7CAFCBF415F07C2176573B2";
            Sect131r2B = "04B8266A46C55657AC734CE38F018F2192";
            Sect131r2Order = "0400000000000000016954A233049BA98F";
            Sect131r2Gx = "0356DCD8F2F95031AD652D23951BB366A8";
            Sect131r2Gy = "0648F06D867940A5366D9E265DE9EB240F";
            Sect131r2Seed = "985BD3ADBAD4D696E676875615175A21B43A97E3";
            Sect163k1A = "01";
            Sect163k1B = "01";
            Sect163k1Order = "04000000000000000000020108A2E0CC0D99F8A5EF";
            Sect163k1Gx = "02FE13C0537BBC11ACAA07D793DE4E6D5E5C94EEE8";
            Sect163k1Gy = "0289070FB05D38FF58321F2E800536D538CCDAA3D9";
            Sect163r1A = "07B6882CAAEFA84F9554FF8428BD88E246D2782AE2";
            Sect163r1B = "0713612DCDDCB40AAB946BDA29CA91F73AF958AFD9";
            Sect163r1Order = "03FFFFFFFFFFFFFFFFFFFF48AAB689C29CA710279B";
            Sect163r1Gx = "0369979697AB43897789566789567F787A7876A654";
            Sect163r1Gy = "00435EDB42EFAFB2989D51FEFCE3C80988F41FF883";
            Sect163r1Seed = "24B7B137C8A14D696E6768756151756FD0DA2E5C";
            Sect163r2A = "01";
            Sect163r2B = "020A601907B8C953CA1481EB10512F78744A3205FD";
            Sect163r2Order = "040000000000000000000292FE77E70C12A4234C33";
            Sect163r2Gx = "03F0EBA16286A2D57EA0991168D4994637E8343E36";
            Sect163r2Gy = "D51FBC6C71A0094FA2CDD545B11C5C0C797324F1";
            Sect163r2Seed = "85E25BFE5C86226CDB12016F7553F9D0E693A268";
            Sect193r1A = "0017858FEB7A98975169E171F77B4087DE098AC8A911DF7B01";
            Sect193r1B = "00FDFB49BFE6C3A89FACADAA7A1E5BBC7CC1C2E5D831478814";
            Sect193r1Order = "01000000000000000000000000C7F34A778F443ACC920EBA49";
            Sect193r1Gx = "01F481BC5F0FF84A74AD6CDF6FDEF4BF6179625372D8C0C5E1";
            Sect193r1Gy = "0025E399F2903712CCF3EA9E3A1AD17FB0B3201B6AF7CE1B05";
            Sect193r1Seed = "103FAEC74D696E676875615175777FC5B191EF30";
            Sect193r2A = "0163F35A5137C2CE3EA6ED8667190B0BC43ECD69977702709B";
            Sect193r2B = "00C9BB9E8927D4D64C377E2AB2856A5B16E3EFB7F61D4316AE";
            Sect193r2Order = "010000000000000000000000015AAB561B005413CCD4EE99D5";
            Sect193r2Gx = "00D9B67D192E0367C803F39E1A7E82CA14A651350AAE617E8F";
            Sect193r2Gy = "01CE94335607C304AC29E7DEFBD9CA01F596F927224CDECF6C";
            Sect193r2Seed = "10B7B4D696E676875615175137C8A16FD0DA2211";
            Sect233k1A = "00";
            Sect233k1B = "01";
            Sect233k1Order = "8000000000000000000000000000069D5BB915BCD46EFB1AD5F173ABDF";
            Sect233k1Gx = "017232BA853A7E731AF129F22FF4149563A419C26BF50A4C9D6EEFAD6126";
            Sect233k1Gy = "01DB537DECE819B7F70F555A67C427A8CD9BF18AEB9B56E0C11056FAE6A3";
            Sect233r1A = "01";
            Sect233r1B = "66647EDE6C332C7F8C0923BB58213B333B20E9CE4281FE115F7D8F90AD";
            Sect233r1Order = "01000000000000000000000000000013E974E72F8A6922031D2603CFE0D7";
            Sect233r1Gx = "FAC9DFCBAC8313BB2139F1BB755FEF65BC391F8B36F8F8EB7371FD558B";
            Sect233r1Gy = "01006A08A41903350678E58528BEBF8A0BEFF867A7CA36716F7E01F81052";
            Sect233r1Seed = "74D59FF07F6B413D0EA14B344B20A2DB049B50C3";
            Sect239k1A = "00";
            Sect239k1B = "01";
            Sect239k1Order = "2000000000000000000000000000005A79FEC67CB6E91F1C1DA800E478A5";
            Sect239k1Gx = "29A0B6A887A983E9730988A68727A8B2D126C44CC2CC7B2A6555193035DC";
            Sect239k1Gy = "76310804F12E549BDB011C103089E73510ACB275FC312A5DC6B76553F0CA";
            Sect283k1A = "00";
            Sect283k1B = "01";
            Sect283k1Order = "01FFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFE9AE2ED07577265DFF7F94451E061E163C61";
            Sect283k1Gx = "0503213F78CA44883F1A3B8162F188E553CD265F23C1567A16876913B0C2AC2458492836";
            Sect283k1Gy = "01CCDA380F1C9E318D90F95D07E5426FE87E45C0E8184698E45962364E34116177DD2259";
            Sect283r1A = "01";
            Sect283r1B = "027B680AC8B8596DA5A4AF8A19A0303FCA97FD7645309FA2A581485AF6263E313B79A2F5";
            Sect283r1Order = "03FFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFEF90399660FC938A90165B042A7CEFADB307";
            Sect283r1Gx = "05F939258DB7DD90E1934F8C70B0DFEC2EED25B8557EAC9C80E2E198F8CDBECD86B12053";
            Sect283r1Gy = "03676854FE24141CB98FE6D4B20D02B4516FF702350EDDB0826779C813F0DF45BE8112F4";
            Sect283r1Seed = "77E2B07370EB0F832A6DD5B62DFC88CD06BB84BE";
            Sect409k1A = "00";
            Sect409k1B = "01";
            Sect409k1Order = "007FFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFE5F83B2D4EA20400EC4557D5ED3E3E7CA5B4B5C83B8E01E5FCF";
            Sect409k1Gx = "0060F05F658F49C1AD3AB1890F7184210EFD0987E307C84C27ACCFB8F9F67CC2C460189EB5AAAA62EE222EB1B35540CFE9023746";
            Sect409k1Gy = "01E369050B7C4E42ACBA1DACBF04299C3460782F918EA427E6325165E9EA10E3DA5F6C42E9C55215AA9CA27A5863EC48D8E0286B";
            Sect409r1A = "01";
            Sect409r1B = "0021A5C2C8EE9FEB5C4B9A753B7B476B7FD6422EF1F3DD674761FA99D6AC27C8A9A197B272822F6CD57A55AA4F50AE317B13545F";
            Sect409r1Order = "010000000000000000000000000000000000000000000000000001E2AAD6A612F33307BE5FA47C3C9E052F838164CD37D9A21173";
            Sect409r1Gx = "015D4860D088DDB3496B0C6064756260441CDE4AF1771D4DB01FFE5B34E59703DC255A868A1180515603AEAB60794E54BB7996A7";
            Sect409r1Gy = "0061B1CFAB6BE5F32BBFA78324ED106A7636B9C5A7BD198D0158AA4F5488D08F38514F1FDF4B4F40D2181B3681C364BA0273C706";
            Sect409r1Seed = "4099B5A457F9D69F79213D094C4BCD4D4262210B";
            Sect571k1A = "00";
            Sect571k1B = "01";
            Sect571k1Order = "020000000000000000000000000000000000000000000000000000000000000000000000131850E1F19A63E4B391A8DB917F4138B630D84BE5D639381E91DEB45CFE778F637C1001";
            Sect571k1Gx = "026EB7A859923FBC82189631F8103FE4AC9CA2970012D5D46024804801841CA44370958493B205E647DA304DB4CEB08CBBD1BA39494776FB988B47174DCA88C7E2945283A01C8972";
            Sect571k1Gy = "0349DC807F4FBF374F4AEADE3BCA95314DD58CEC9F307A54FFC61EFC006D8A2C9D4979C0AC44AEA74FBEBBB9F772AEDCB620B01A7BA7AF1B320430C8591984F601CD4C143EF1C7A3";
            Sect571r1A = "01";
            Sect571r1B = "02F40E7E2221F295DE297117B7F3D62F5C6A97FFCB8CEFF1CD6BA8CE4A9A18AD84FFABBD8EFA59332BE7AD6756A66E294AFD185A78FF12AA520E4DE739BACA0C7FFEFF7F2955727A";
            Sect571r1Order = "03FFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFE661CE18FF55987308059B186823851EC7DD9CA1161DE93D5174D66E8382E9BB2FE84E47";
            Sect571r1Gx = "0303001D34B856296C16C0D40D3CD7750A93D1D2955FA80AA5F40FC8DB7B2ABDBDE53950F4C0D293CDD711A35B67FB1499AE60038614F1394ABFA3B4C850D927E1E7769C8EEC2D19";
            Sect571r1Gy = "037BF27342DA639B6DCCFFFEB73D69D78C6C27A6009CBBCA1980F8533921E8A684423E43BAB08A576291AF8F461BB2A8B3531D2F0485C19B16E2F1516E23DD3C1A4827AF1B8AC15B";
            Sect571r1Seed = "2AA058F73A0E33AB486B0F610410C53A7F132310";
            // Gost strings for ids 58 to 63, including the Prime strings that CreateCurve passes
            // to SetEncodedPoint in mode 24577.
            GostTestA = "07";
            GostTestB = "5FBFF498AA938CE739B8E022FBAFEF40563F6E6A3472FC2A514C0CE9DAE23B7E";
            GostTestPrime = "8000000000000000000000000000000000000000000000000000000000000431";
            GostTestOrder = "8000000000000000000000000000000150FE8A1892976154C59CFC193ACCF5B3";
            GostTestGx = "0000000000000000000000000000000000000000000000000000000000000002";
            GostTestGy = "08E2A8A0E65147D4BD6316030E16D19C85C97F0A9CA267122B96ABBCEA7E8FC8";
            GostAA = "FFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFD94";
            GostAB = "A6";
            GostAPrime = "FFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFD97";
            GostAOrder = "FFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFF6C611070995AD10045841B09B761B893";
            GostAGx = "0000000000000000000000000000000000000000000000000000000000000001";
            GostAGy = "8D91E471E0989CDA27DF505A453F2B7635294F2DDF23E3B122ACC99C9E9F1E14";
            GostBA = "8000000000000000000000000000000000000000000000000000000000000C96";
            GostBB = "3E1AF419A269A5F866A7D3C25C3DF80AE979259373FF2B182F49D4CE7E1BBC8B";
            GostBPrime = "8000000000000000000000000000000000000000000000000000000000000C99";
            GostBOrder = "800000000000000000000000000000015F700CFFF1A624E5E497161BCC8A198F";
            GostBGx = "0000000000000000000000000000000000000000000000000000000000000001";
            GostBGy = "3FA8124359F96680B83D1C3EB2C070E5C545C9858D03ECFB744BF8D717717EFC";
            GostCA = "9B9F605F5A858107AB1EC85E6B41C8AACF846E86789051D37998F7B9022D7598";
            GostCB = "805A";
            GostCPrime = "9B9F605F5A858107AB1EC85E6B41C8AACF846E86789051D37998F7B9022D759B";
            GostCOrder = "9B9F605F5A858107AB1EC85E6B41C8AA582CA3511EDDFB74F02F3A6598980BB9";
            GostCGx = "0000000000000000000000000000000000000000000000000000000000000000";
            GostCGy = "41ECE55743711A8C3CBF3783CD08C0EE4D4DC440D4641A8F366E550DFDB3BB67";
            GostXchAA = "FFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFD94";
            GostXchAB = "A6";
            GostXchAPrime = "FFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFD97";
            GostXchAOrder = "FFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFF6C611070995AD10045841B09B761B893";
            GostXchAGx = "0000000000000000000000000000000000000000000000000000000000000001";
            GostXchAGy = "8D91E471E0989CDA27DF505A453F2B7635294F2DDF23E3B122ACC99C9E9F1E14";
            GostXchBA = "9B9F605F5A858107AB1EC85E6B41C8AACF846E86789051D37998F7B9022D7598";
            GostXchBB = "805A";
            GostXchBPrime = "9B9F605F5A858107AB1EC85E6B41C8AACF846E86789051D37998F7B9022D759B";
            GostXchBOrder = "9B9F605F5A858107AB1EC85E6B41C8AA582CA3511EDDFB74F02F3A6598980BB9";
            GostXchBGx = "0000000000000000000000000000000000000000000000000000000000000000";
            GostXchBGy = "41ECE55743711A8C3CBF3783CD08C0EE4D4DC440D4641A8F366E550DFDB3BB67";
            // Brainpool strings for ids 64 to 77; each group's Prime string becomes EncodedPoint
            // in mode 24577.
            BrainpoolP160r1A = "340E7BE2A280EB74E2BE61BADA745D97E8F7C300";
            BrainpoolP160r1B = "1E589A8595423412134FAA2DBDEC95C8D8675E58";
            BrainpoolP160r1Prime = "E95E4A5F737059DC60DFC7AD95B3D8139515620F";
            BrainpoolP160r1Order = "E95E4A5F737059DC60DF5991D45029409E60FC09";
            BrainpoolP160r1Gx = "BED5AF16EA3F6A4F62938C4631EB5AF7BDBCDBC3";
            BrainpoolP160r1Gy = "1667CB477A1A8EC338F94741669C976316DA6321";
            BrainpoolP160t1A = "E95E4A5F737059DC60DFC7AD95B3D8139515620C";
            BrainpoolP160t1B = "7A556B6DAE535B7B51ED2C4D7DAA7A0B5C55F380";
            BrainpoolP160t1Prime = "E95E4A5F737059DC60DFC7AD95B3D8139515620F";
            BrainpoolP160t1Order = "E95E4A5F737059DC60DF5991D45029409E60FC09";
            BrainpoolP160t1Gx = "B199B13B9B34EFC1397E64BAEB05ACC265FF2378";
            BrainpoolP160t1Gy = "ADD6718B7C7C1961F0991B842443772152C9E0AD";
            BrainpoolP192r1A = "6A91174076B1E0E19C39C031FE8685C1CAE040E5C69A28EF";
            BrainpoolP192r1B = "469A28EF7C28CCA3DC721D044F4496BCCA7EF4146FBF25C9";
            BrainpoolP192r1Prime = "C302F41D932A36CDA7A3463093D18DB78FCE476DE1A86297";
            BrainpoolP192r1Order = "C302F41D932A36CDA7A3462F9E9E916B5BE8F1029AC4ACC1";
            BrainpoolP192r1Gx = "C0A0647EAAB6A48753B033C56CB0F0900A2F5C4853375FD6";
            BrainpoolP192r1Gy = "14B690866ABD5BB88B5F4828C1490002E6773FA2FA299B8F";
            BrainpoolP192t1A = "C302F41D932A36CDA7A3463093D18DB78FCE476DE1A86294";
            BrainpoolP192t1B = "13D56FFAEC78681E68F9DEB43B35BEC2FB68542E27897B79";
            BrainpoolP192t1Prime = "C302F41D932A36CDA7A3463093D18DB78FCE476DE1A86297";
            BrainpoolP192t1Order = "C302F41D932A36CDA7A3462F9E9E916B5BE8F1029AC4ACC1";
            BrainpoolP192t1Gx = "3AE9E58C82F63C30282E1FE7BBF43FA72C446AF6F4618129";
            BrainpoolP192t1Gy = "097E2C5667C2223A902AB5CA449D0084B7E5B3DE7CCC01C9";
            BrainpoolP224r1A = "68A5E62CA9CE6C1C299803A6C1530B514E182AD8B0042A59CAD29F43";
            BrainpoolP224r1B = "2580F63CCFE44138870713B1A92369E33E2135D266DBB372386C400B";
            BrainpoolP224r1Prime = "D7C134AA264366862A18302575D1D787B09F075797DA89F57EC8C0FF";
            BrainpoolP224r1Order = "D7C134AA264366862A18302575D0FB98D116BC4B6DDEBCA3A5A7939F";
            BrainpoolP224r1Gx = "0D9029AD2C7E5CF4340823B2A87DC68C9E4CE3174C1E6EFDEE12C07D";
            BrainpoolP224r1Gy = "58AA56F772C0726F24C6B89E4ECDAC24354B9E99CAA3F6D3761402CD";
            BrainpoolP224t1A = "D7C134AA264366862A18302575D1D787B09F075797DA89F57EC8C0FC";
            BrainpoolP224t1B = "4B337D934104CD7BEF271BF60CED1ED20DA14C08B3BB64F18A60888D";
            BrainpoolP224t1Prime = "D7C134AA264366862A18302575D1D787B09F075797DA89F57EC8C0FF";
            BrainpoolP224t1Order = "D7C134AA264366862A18302575D0FB98D116BC4B6DDEBCA3A5A7939F";
            BrainpoolP224t1Gx = "6AB1E344CE25FF3896424E7FFE14762ECB49F8928AC0C76029B4D580";
            BrainpoolP224t1Gy = "0374E9F5143E568CD23F3F4D7C0D4B1E41C8CC0D1C6ABD5F1A46DB4C";
            BrainpoolP256r1A = "7D5A0975FC2C3057EEF67530417AFFE7FB8055C126DC5C6CE94A4B44F330B5D9";
            BrainpoolP256r1B = "26DC5C6CE94A4B44F330B5D9BBD77CBF958416295CF7E1CE6BCCDC18FF8C07B6";
            BrainpoolP256r1Prime = "A9FB57DBA1EEA9BC3E660A909D838D726E3BF623D52620282013481D1F6E5377";
            BrainpoolP256r1Order = "A9FB57DBA1EEA9BC3E660A909D838D718C397AA3B561A6F7901E0E82974856A7";
            BrainpoolP256r1Gx = "8BD2AEB9CB7E57CB2C4B482FFC81B7AFB9DE27E1E3BD23C23A4453BD9ACE3262";
            BrainpoolP256r1Gy = "547EF835C3DAC4FD97F8461A14611DC9C27745132DED8E545C1D54C72F046997";
            BrainpoolP256t1A = "A9FB57DBA1EEA9BC3E660A909D838D726E3BF623D52620282013481D1F6E5374";
            BrainpoolP256t1B = "662C61C430D84EA4FE66A7733D0B76B7BF93EBC4AF2F49256AE58101FEE92B04";
            BrainpoolP256t1Prime = "A9FB57DBA1EEA9BC3E660A909D838D726E3BF623D52620282013481D1F6E5377";
            BrainpoolP256t1Order = "A9FB57DBA1EEA9BC3E660A909D838D718C397AA3B561A6F7901E0E82974856A7";
            BrainpoolP256t1Gx = "A3E8EB3CC1CFE7B7732213B23A656149AFA142C47AAFBC2B79A191562E1305F4";
            BrainpoolP256t1Gy = "2D996C823439C56D7F7B22E14644417E69BCB6DE39D027001DABE8F35B25C9BE";
            BrainpoolP320r1A = "3EE30B568FBAB0F883CCEBD46D3F3BB8A2A73513F5EB79DA66190EB085FFA9F492F375A97D860EB4";
            BrainpoolP320r1B = "520883949DFDBC42D3AD198640688A6FE13F41349554B49ACC31DCCD884539816F5EB4AC8FB1F1A6";
            BrainpoolP320r1Prime = "D35E472036BC4FB7E13C785ED201E065F98FCFA6F6F40DEF4F92B9EC7893EC28FCD412B1F1B32E27";
            BrainpoolP320r1Order = "D35E472036BC4FB7E13C785ED201E065F98FCFA5B68F12A32D482EC7EE8658E98691555B44C59311";
            BrainpoolP320r1Gx = "43BD7E9AFB53D8B85289BCC48EE5BFE6F20137D10A087EB6E7871E2A10A599C710AF8D0D39E20611";
            BrainpoolP320r1Gy = "14FDD05545EC1CC8AB4093247F77275E0743FFED117182EAA9C77877AAAC6AC7D35245D1692E8EE1";
            BrainpoolP320t1A = "D35E472036BC4FB7E13C785ED201E065F98FCFA6F6F40DEF4F92B9EC7893EC28FCD412B1F1B32E24";
            BrainpoolP320t1B = "A7F561E038EB1ED560B3D147DB782013064C19F27ED27C6780AAF77FB8A547CEB5B4FEF422340353";
            BrainpoolP320t1Prime = "D35E472036BC4FB7E13C785ED201E065F98FCFA6F6F40DEF4F92B9EC7893EC28FCD412B1F1B32E27";
            BrainpoolP320t1Order = "D35E472036BC4FB7E13C785ED201E065F98FCFA5B68F12A32D482EC7EE8658E98691555B44C59311";
            BrainpoolP320t1Gx = "925BE9FB01AFC6FB4D3E7D4990010F813408AB106C4F09CB7EE07868CC136FFF3357F624A21BED52";
            BrainpoolP320t1Gy = "63BA3A7A27483EBF6671DBEF7ABB30EBEE084E58A0B077AD42A5A0989D1EE71B1B9BC0455FB0D2C3";
            BrainpoolP384r1A = "7BC382C63D8C150C3C72080ACE05AFA0C2BEA28E4FB22787139165EFBA91F90F8AA5814A503AD4EB04A8C7DD22CE2826";
            BrainpoolP384r1B = "04A8C7DD22CE28268B39B55416F0447C2FB77DE107DCD2A62E880EA53EEB62D57CB4390295DBC9943AB78696FA504C11";
            BrainpoolP384r1Prime = "8CB91E82A3386D280F5D6F7E50E641DF152F7109ED5456B412B1DA197FB71123ACD3A729901D1A71874700133107EC53";
            BrainpoolP384r1Order = "8CB91E82A3386D280F5D6F7E50E641DF152F7109ED5456B31F166E6CAC0425A7CF3AB6AF6B7FC3103B883202E9046565";
            BrainpoolP384r1Gx = "1D1C64F068CF45FFA2A63A81B7C13F6B8847A3E77EF14FE3DB7FCAFE0CBD10E8E826E03436D646AAEF87B2E247D4AF1E";
            BrainpoolP384r1Gy = "8ABE1D7520F9C2A45CB1EB8E95CFD55262B70B29FEEC5864E19C054FF99129280E4646217791811142820341263C5315";
            BrainpoolP384t1A = "8CB91E82A3386D280F5D6F7E50E641DF152F7109ED5456B412B1DA197FB71123ACD3A729901D1A71874700133107EC50";
            BrainpoolP384t1B = "7F519EADA7BDA81BD826DBA647910F8C4B9346ED8CCDC64E4B1ABD11756DCE1D2074AA263B88805CED70355A33B471EE";
            BrainpoolP384t1Prime = "8CB91E82A3386D280F5D6F7E50E641DF152F7109ED5456B412B1DA197FB71123ACD3A729901D1A71874700133107EC53";
            BrainpoolP384t1Order = "8CB91E82A3386D280F5D6F7E50E641DF152F7109ED5456B31F166E6CAC0425A7CF3AB6AF6B7FC3103B883202E9046565";
            BrainpoolP384t1Gx = "18DE98B02DB9A306F2AFCD7235F72A819B80AB12EBD653172476FECD462AABFFC4FF191B946A5F54D8D0AA2F418808CC";
            BrainpoolP384t1Gy = "25AB056962D30651A114AFD2755AD336747F93475B7A1FCA3B88F2B6A208CCFE469408584DC2B2912675BF5B9E582928";
            BrainpoolP512r1A = "7830A3318B603B89E2327145AC234CC594CBDD8D3DF91610A83441CAEA9863BC2DED5D5AA8253AA10A2EF1C98B9AC8B57F1117A72BF2C7B9E7C1AC4D77FC94CA";
            BrainpoolP512r1B = "3DF91610A83441CAEA9863BC2DED5D5AA8253AA10A2EF1C98B9AC8B57F1117A72BF2C7B9E7C1AC4D77FC94CADC083E67984050B75EBAE5DD2809BD638016F723";
            BrainpoolP512r1Prime = "AADD9DB8DBE9C48B3FD4E6AE33C9FC07CB308DB3B3C9D20ED6639CCA703308717D4D9B009BC66842AECDA12AE6A380E62881FF2F2D82C68528AA6056583A48F3";
            BrainpoolP512r1Order = "AADD9DB8DBE9C48B3FD4E6AE33C9FC07CB308DB3B3C9D20ED6639CCA70330870553E5C414CA92619418661197FAC10471DB1D381085DDADDB58796829CA90069";
            BrainpoolP512r1Gx = "81AEE4BDD82ED9645A21322E9C4C6A9385ED9F70B5D916C1B43B62EEF4D0098EFF3B1F78E2D0D48D50D1687B93B97D5F7C6D5047406A5E688B352209BCB9F822";
            BrainpoolP512r1Gy = "7DDE385D566332ECC0EABFA9CF7822FDF209F70024A57B1AA000C55B881F8111B2DCDE494A5F485E5BCA4BD88A2763AED1CA2B2FA8F0540678CD1E0F3AD80892";
            BrainpoolP512t1A = "AADD9DB8DBE9C48B3FD4E6AE33C9FC07CB308DB3B3C9D20ED6639CCA703308717D4D9B009BC66842AECDA12AE6A380E62881FF2F2D82C68528AA6056583A48F0";
            BrainpoolP512t1B = "7CBBBCF9441CFAB76E1890E46884EAE321F70C0BCB4981527897504BEC3E36A62BCDFA2304976540F6450085F2DAE145C22553B465763689180EA2571867423E";
            BrainpoolP512t1Prime = "AADD9DB8DBE9C48B3FD4E6AE33C9FC07CB308DB3B3C9D20ED6639CCA703308717D4D9B009BC66842AECDA12AE6A380E62881FF2F2D82C68528AA6056583A48F3";
            BrainpoolP512t1Order = "AADD9DB8DBE9C48B3FD4E6AE33C9FC07CB308DB3B3C9D20ED6639CCA70330870553E5C414CA92619418661197FAC10471DB1D381085DDADDB58796829CA90069";
            BrainpoolP512t1Gx = "640ECE5C12788717B9C1BA06CBC2A6FEBA85842458C56DDE9DB1758D39C0313D82BA51735CDB3EA499AA77A7D6943A64F7A3F25FE26F06B51BAA2696FA9035DA";
            BrainpoolP512t1Gy = "5B534BD595F5AF0FA2C892376C84ACE1BB4E3019B71634C01131159CAE03CEE9D9932184BEEF216BD71DF2DADF86A627306ECFF96DBB8BACE198B61E00F8B332";
            Wei25519A = "2AAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAA984914A144";
            Wei25519B = "7B425ED097B425ED097B425ED097B425ED097B425ED097B4260B5E9C7710C864";
            Wei25519Prime = "7FFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFED";
            Wei25519Order = "1000000000000000000000000000000014DEF9DEA2F79CD65812631A5CF5D3ED";
            Wei25519Gx = "2AAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAD245A";
            Wei25519Gy = "20AE19A1B8A086B4E01EDD2C7748D14C923D4D7E6D7C61B229E9C5A27ECED3D9";
            Curve448A = "0262A6";
            Curve448B = "01";
            Curve448Prime = "FFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFEFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFF";
            Curve448Order = "3FFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFF7CCA23E9C44EDB49AED63690216CC2728DC58F552378C292AB5844F3";
            Curve448Gx = "05";
            Curve448Gy = "7D235D1295F5B1F66C98AB6E58326FCECBAE5D34F55545D060F75DC28DF3F6EDB8027E2346430D211312C4B150677AF76FD7223D457B5B1A";
            // Each assignment creates a separate array, so tables with equal bytes are still
            // distinct objects.
            X962Char2Oid1 = new byte[] { 0x2a, 0x86, 0x48, 0xce, 0x3d, 0x03, 0x00, 0x01 };
            X962Char2Oid2 = new byte[] { 0x2a, 0x86, 0x48, 0xce, 0x3d, 0x03, 0x00, 0x02 };
            X962Char2Oid3 = new byte[] { 0x2a, 0x86, 0x48, 0xce, 0x3d, 0x03, 0x00, 0x03 };
            X962Char2Oid4 = new byte[] { 0x2a, 0x86, 0x48, 0xce, 0x3d, 0x03, 0x00, 0x04 };
            X962Char2Oid5 = new byte[] { 0x2a, 0x86, 0x48, 0xce, 0x3d, 0x03, 0x00, 0x05 };
            X962Char2Oid6 = new byte[] { 0x2a, 0x86, 0x48, 0xce, 0x3d, 0x03, 0x00, 0x06 };
            X962Char2Oid7 = new byte[] { 0x2a, 0x86, 0x48, 0xce, 0x3d, 0x03, 0x00, 0x07 };
            X962Char2Oid8 = new byte[] { 0x2a, 0x86, 0x48, 0xce, 0x3d, 0x03, 0x00, 0x08 };
            X962Char2Oid9 = new byte[] { 0x2a, 0x86, 0x48, 0xce, 0x3d, 0x03, 0x00, 0x09 };
            X962Char2Oid10 = new byte[] { 0x2a, 0x86, 0x48, 0xce, 0x3d, 0x03, 0x00, 0x0a };
            X962Char2Oid11 = new byte[] { 0x2a, 0x86, 0x48, 0xce, 0x3d, 0x03, 0x00, 0x0b };
            X962Char2Oid12 = new byte[] { 0x2a, 0x86, 0x48, 0xce, 0x3d, 0x03, 0x00, 0x0c };
            X962Char2Oid13 = new byte[] { 0x2a, 0x86, 0x48, 0xce, 0x3d, 0x03, 0x00, 0x0d };
            X962Char2Oid14 = new byte[] { 0x2a, 0x86, 0x48, 0xce, 0x3d, 0x03, 0x00, 0x0e };
            X962Char2Oid15 = new byte[] { 0x2a, 0x86, 0x48, 0xce, 0x3d, 0x03, 0x00, 0x0f };
            X962Char2Oid16 = new byte[] { 0x2a, 0x86, 0x48, 0xce, 0x3d, 0x03, 0x00, 0x10 };
            X962Char2Oid17 = new byte[] { 0x2a, 0x86, 0x48, 0xce, 0x3d, 0x03, 0x00, 0x11 };
            X962Char2Oid18 = new byte[] { 0x2a, 0x86, 0x48, 0xce, 0x3d, 0x03, 0x00, 0x12 };
            X962Char2Oid19 = new byte[] { 0x2a, 0x86, 0x48, 0xce, 0x3d, 0x03, 0x00, 0x13 };
            X962Char2Oid20 = new byte[] { 0x2a, 0x86, 0x48, 0xce, 0x3d, 0x03, 0x00, 0x14 };
            Prime192v1Oid = new byte[] { 0x2a, 0x86, 0x48, 0xce, 0x3d, 0x03, 0x01, 0x01 };
            Prime192v2Oid = new byte[] { 0x2a, 0x86, 0x48, 0xce, 0x3d, 0x03, 0x01, 0x02 };
            Prime192v3Oid = new byte[] { 0x2a, 0x86, 0x48, 0xce, 0x3d, 0x03, 0x01, 0x03 };
            Prime239v1Oid = new byte[] { 0x2a, 0x86, 0x48, 0xce, 0x3d, 0x03, 0x01, 0x04 };
            Prime239v2Oid = new byte[] { 0x2a, 0x86, 0x48, 0xce, 0x3d, 0x03, 0x01, 0x05 };
            Prime239v3Oid = new byte[] { 0x2a, 0x86, 0x48, 0xce, 0x3d, 0x03, 0x01, 0x06 };
            Prime256v1Oid = new byte[] { 0x2a, 0x86, 0x48, 0xce, 0x3d, 0x03, 0x01, 0x07 };
            Secp112r1Oid = new byte[] { 0x2b, 0x81, 0x04, 0x00, 0x06 };
            Secp112r2Oid = new byte[] { 0x2b, 0x81, 0x04, 0x00, 0x07 };
            Secp128r1Oid = new byte[] { 0x2b, 0x81, 0x04, 0x00, 0x1c };
            Secp128r2Oid = new byte[] { 0x2b, 0x81, 0x04, 0x00, 0x1d };
            Secp160k1Oid = new byte[] { 0x2b, 0x81, 0x04, 0x00, 0x09 };
            Secp160r1Oid = new byte[] { 0x2b, 0x81, 0x04, 0x00, 0x08 };
            Secp160r2Oid = new byte[] { 0x2b, 0x81, 0x04, 0x00, 0x1e };
            Secp192k1Oid = new byte[] { 0x2b, 0x81, 0x04, 0x00, 0x1f };
            // Holds the same bytes as Prime192v1Oid, in a separate array.
            Secp192r1Oid = new byte[] { 0x2a, 0x86, 0x48, 0xce, 0x3d, 0x03, 0x01, 0x01 };
            Secp224k1Oid = new byte[] { 0x2b, 0x81, 0x04, 0x00, 0x20 };
            Secp224r1Oid = new byte[] { 0x2b, 0x81, 0x04, 0x00, 0x21 };
            Secp256k1Oid = new byte[] { 0x2b, 0x81, 0x04, 0x00, 0x0a };
            // Holds the same bytes as Prime256v1Oid, in a separate array.
            Secp256r1Oid = new byte[] { 0x2a, 0x86, 0x48, 0xce, 0x3d, 0x03, 0x01, 0x07 };
            Secp384r1Oid = new byte[] { 0x2b, 0x81, 0x04, 0x00, 0x22 };
            Secp521r1Oid = new byte[] { 0x2b, 0x81, 0x04, 0x00, 0x23 };
            Sect113r1Oid = new byte[] { 0x2b, 0x81, 0x04, 0x00, 0x04 };
            Sect113r2Oid = new byte[] { 0x2b, 0x81, 0x04, 0x00, 0x05 };
            Sect131r1Oid = new byte[] { 0x2b, 0x81, 0x04, 0x00, 0x16 };
            Sect131r2Oid = new byte[] { 0x2b, 0x81, 0x04, 0x00, 0x17 };
            Sect163k1Oid = new byte[] { 0x2b, 0x81, 0x04, 0x00, 0x01 };
            Sect163r1Oid = new byte[] { 0x2b, 0x81, 0x04, 0x00, 0x02 };
            Sect163r2Oid = new byte[] { 0x2b, 0x81, 0x04, 0x00, 0x0f };
            Sect193r1Oid = new byte[] { 0x2b, 0x81, 0x04, 0x00, 0x18 };
            Sect193r2Oid = new byte[] { 0x2b, 0x81, 0x04, 0x00, 0x19 };
            Sect233k1Oid = new byte[] { 0x2b, 0x81, 0x04, 0x00, 0x1a };
            Sect233r1Oid = new byte[] { 0x2b, 0x81, 0x04, 0x00, 0x1b };
            Sect239k1Oid = new byte[] { 0x2b, 0x81, 0x04, 0x00, 0x03 };
            Sect283k1Oid = new byte[] { 0x2b, 0x81, 0x04, 0x00, 0x10 };
            Sect283r1Oid = new byte[] { 0x2b, 0x81, 0x04, 0x00, 0x11 };
            Sect409k1Oid = new byte[] { 0x2b, 0x81, 0x04, 0x00, 0x24 };
            Sect409r1Oid = new byte[] { 0x2b, 0x81, 0x04, 0x00, 0x25 };
            Sect571k1Oid = new byte[] { 0x2b, 0x81, 0x04, 0x00, 0x26 };
            Sect571r1Oid = new byte[] { 0x2b, 0x81, 0x04, 0x00, 0x27 };
            GostTestOid = new byte[] { 0x2a, 0x85, 0x03, 0x02, 0x02, 0x23, 0x00 };
            GostAOid = new byte[] { 0x2a, 0x85, 0x03, 0x02, 0x02, 0x23, 0x01 };
            GostBOid = new byte[] { 0x2a, 0x85, 0x03, 0x02, 0x02, 0x23, 0x02 };
            GostCOid = new byte[] { 0x2a, 0x85, 0x03, 0x02, 0x02, 0x23, 0x03 };
            GostXchAOid = new byte[] { 0x2a, 0x85, 0x03, 0x02, 0x02, 0x24, 0x00 };
            GostXchBOid = new byte[] { 0x2a, 0x85, 0x03, 0x02, 0x02, 0x24, 0x01 };
            BrainpoolP160r1Oid = new byte[] { 0x2b, 0x24, 0x03, 0x03, 0x02, 0x08, 0x01, 0x01, 0x01 };
            BrainpoolP160t1Oid = new byte[] { 0x2b, 0x24, 0x03, 0x03, 0x02, 0x08, 0x01, 0x01, 0x02 };
            BrainpoolP192r1Oid = new byte[] { 0x2b, 0x24, 0x03, 0x03, 0x02, 0x08, 0x01, 0x01, 0x03 };
            BrainpoolP192t1Oid = new byte[] { 0x2b, 0x24, 0x03, 0x03, 0x02, 0x08, 0x01, 0x01, 0x04 };
            BrainpoolP224r1Oid = new byte[] { 0x2b, 0x24, 0x03, 0x03, 0x02, 0x08, 0x01, 0x01, 0x05 };
            BrainpoolP224t1Oid = new byte[] { 0x2b, 0x24, 0x03, 0x03, 0x02, 0x08, 0x01, 0x01, 0x06 };
            BrainpoolP256r1Oid = new byte[] { 0x2b, 0x24, 0x03, 0x03, 0x02, 0x08, 0x01, 0x01, 0x07 };
            BrainpoolP256t1Oid = new byte[] { 0x2b, 0x24, 0x03, 0x03, 0x02, 0x08, 0x01, 0x01, 0x08 };
            BrainpoolP320r1Oid = new byte[] { 0x2b, 0x24, 0x03, 0x03, 0x02, 0x08, 0x01, 0x01, 0x09 };
            BrainpoolP320t1Oid = new byte[] { 0x2b, 0x24, 0x03, 0x03, 0x02, 0x08, 0x01, 0x01, 0x0a };
            BrainpoolP384r1Oid = new byte[] { 0x2b, 0x24, 0x03, 0x03, 0x02, 0x08, 0x01, 0x01, 0x0b };
            BrainpoolP384t1Oid = new byte[] { 0x2b, 0x24, 0x03, 0x03, 0x02, 0x08, 0x01, 0x01, 0x0c };
            BrainpoolP512r1Oid = new byte[] { 0x2b, 0x24, 0x03, 0x03, 0x02, 0x08, 0x01, 0x01, 0x0d };
            BrainpoolP512t1Oid = new byte[] { 0x2b, 0x24, 0x03, 0x03, 0x02, 0x08, 0x01, 0x01, 0x0e };
            Curve25519LegacyOid = new byte[] { 0x01, 0x03, 0x06, 0x01, 0x04, 0x01, 0x1e, 0x1d, 0x01, 0x05, 0x01 };
            GnuCurveOid2 = new byte[] { 0x2b, 0x06, 0x01, 0x04, 0x01, 0xda, 0x47, 0x0f, 0x02 };
            GnuCurveOid1 = new byte[] { 0x2b, 0x06, 0x01, 0x04, 0x01, 0xda, 0x47, 0x0f, 0x01 };
            GnuCurveOid3 = new byte[] { 0x2b, 0x06, 0x01, 0x04, 0x01, 0xda, 0x47, 0x0f, 0x03 };
            GnuCurveOid4 = new byte[] { 0x2b, 0x06, 0x01, 0x04, 0x01, 0xda, 0x47, 0x0f, 0x04 };
            CurveArcOid100 = new byte[] { 0x2b, 0x65, 0x64 };
            CurveArcOid101 = new byte[] { 0x2b, 0x65, 0x65 };
            X25519Oid = new byte[] { 0x2b, 0x65, 0x6e };
            X448Oid = new byte[] { 0x2b, 0x65, 0x6f };
            Ed25519Oid = new byte[] { 0x2b, 0x65, 0x70 };
            Ed448Oid = new byte[] { 0x2b, 0x65, 0x71 };
            CurveArcOid114 = new byte[] { 0x2b, 0x65, 0x72 };
            CurveArcOid115 = new byte[] { 0x2b, 0x65, 0x73 };
            // Registration comes last, so every string that CreateCurve reads is already set.
            try
            {
                // CreateCurve stores each id in its curve's x, so registered curves never need a
                // registry scan of their own.
                NetworkHelpers.SetDictionaryValue(registeredCurves, 0, CreateCurve(0));
                NetworkHelpers.SetDictionaryValue(registeredCurves, 1, CreateCurve(1));
                NetworkHelpers.SetDictionaryValue(registeredCurves, 2, CreateCurve(2));
                NetworkHelpers.SetDictionaryValue(registeredCurves, 3, CreateCurve(3));
                NetworkHelpers.SetDictionaryValue(registeredCurves, 4, CreateCurve(4));
            }
            catch (System.Security.Cryptography.CryptographicException)
            {
            }
        }
    }
}
