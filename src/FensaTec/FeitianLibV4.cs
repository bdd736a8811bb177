/*
 * Wraps a PKCS#11 library that is loaded at run time through the PKCS11Lib_v4 bindings, and holds
 * the standard's numeric constants plus a few byte helpers. GetAllReader is the main path: it
 * loads and initializes the library, asks for the slot list twice (first for the count, then for
 * the IDs), and for each slot records its description, opens a session, reads the token
 * information and keeps the token's serial number. Logout reads the slot IDs that GetAllReader
 * stored in m_slotList, choosing one by the index in m_currentSlotID, so it depends on that list
 * having been filled first. The field rv is shared and holds the latest native return code any
 * method stored, and RetError turns such a code into its constant's name. The remaining methods
 * stand alone: they compare byte arrays, read a whole file and parse hexadecimal text.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.InteropServices;
using System.Security.Cryptography;
namespace FensaTec
{
    /// <summary>
    /// Instance state is not synchronized: rv, m_slotList and m_AllReader are overwritten on each
    /// call, so concurrent calls on one instance overwrite each other's results.
    /// </summary>
    public class FeitianLibV4
    {
#region "System api"
        //system call
        [DllImport("kernel32.dll")]
        private static extern int LoadLibrary([MarshalAs(UnmanagedType.LPStr)] string lpLibFileName);
        /// <summary>
        /// Module handles are declared as int here, matching what LoadLibrary returns and what
        /// FreeLibrary takes, so all three declarations must keep the same handle type.
        /// </summary>
        [DllImport("kernel32.dll")]
        private static extern IntPtr GetProcAddress(int hModule, [MarshalAs(UnmanagedType.LPStr)] string lpProcName);
        [DllImport("kernel32.dll")]
        private static extern bool FreeLibrary(int hModule);
        /// <summary>
        /// Both ZeroMemory overloads bind to the same kernel32 export RtlZeroMemory and write zeros
        /// over size bytes starting at dest; they differ only in passing the count as UInt32 or as
        /// the pointer-sized IntPtr.
        /// </summary>
        [DllImport("kernel32.dll", EntryPoint = "RtlZeroMemory", SetLastError = true)]
        static extern void ZeroMemory(IntPtr dest, UInt32 size);
        [DllImport("kernel32.dll", EntryPoint = "RtlZeroMemory", SetLastError = true)]
        static extern void ZeroMemory(IntPtr dest, IntPtr size);

#endregion
        #region "Api bool"
        //Miscellaneous constants
        public const bool FALSE = false;
        public const bool TRUE = true;
        /// <summary>
        /// In C# a const of type object can only hold null, so NULL_PTR is a null reference typed
        /// as object, not a native pointer value.
        /// </summary>
        public const object NULL_PTR = null;
        /// <summary>
        /// The meaning and layout of the buffer behind lpParam depend on the Action value passed,
        /// so the caller must match Action, Param and the buffer.
        /// </summary>
        [DllImport("User32.dll")]
        public static extern bool SystemParametersInfo(int Action, int Param, IntPtr lpParam, int WinIni);
        #endregion
        #region "Flag"
       
       
        /// <summary>
        /// Being the signed value -1, this equals a native all-ones field only when that field is
        /// read as a signed int; a uint read of 0xFFFFFFFF widened to long is 4294967295 and does
        /// not match.
        /// </summary>
        public const long CK_UNAVAILABLE_INFORMATION = -1;
        public const long CK_EFFECTIVELY_INFINITE = 0;
        /// <summary>
        /// A handle of 0 is invalid under PKCS#11, which is also the value m_hSession starts with
        /// before any session is stored in it.
        /// </summary>
        public const long CK_INVALID_HANDLE = 0;

        /// <summary>
        /// Notification codes such as this are what a PKCS#11 library passes to an application's
        /// notify callback.
        /// </summary>
        public const long CKN_SURRENDER = 0;
        /* CK_NOTIFICATION enumerates the types of notifications that
 * Cryptoki provides to an application */

        public const long CKF_TOKEN_PRESENT = 0x00000001; /* a token is there */
        /// <summary>
        /// These bits belong to a slot's flags field, while the block below holds bits of a token's
        /// flags field, so equal values such as 0x1 in both blocks do not clash as long as each is
        /// tested against its own field.
        /// </summary>
        public const long CKF_REMOVABLE_DEVICE = 0x00000002; /* removable devices*/
        public const long CKF_HW_SLOT = 0x00000004; /* hardware slot */

        /* Bit flags indicating capabilities and status of a device */
        public const long CKF_RNG = 0x00000001; /* has random # generator */
        /// <summary>
        /// Token flags are tested with a bitwise AND; for example a flags word of 0x0D has CKF_RNG
        /// (0x1), CKF_LOGIN_REQUIRED (0x4) and CKF_USER_PIN_INITIALIZED (0x8) set and
        /// CKF_WRITE_PROTECTED (0x2) clear.
        /// </summary>
        public const long CKF_WRITE_PROTECTED = 0x00000002; /* token is write-protected */
        public const long CKF_LOGIN_REQUIRED = 0x00000004; /* user must login */
        public const long CKF_USER_PIN_INITIALIZED = 0x00000008; /* normal user's PIN is set */

        /* The flags CKF_RESTORE_KEY_NOT_NEEDED, CKF_CLOCK_ON_TOKEN
 * CKF_PROTECTED_AUTHENTICATION_PATH and CKF_DUAL_CRYPTO_OPERATIONS
 * are new for v2.0.  They may not be used
 * in v1.0.
 *
 * CKF_RESTORE_KEY_NOT_NEEDED is new for v2.0.  If it is set,
 * that means that *every* time the state of cryptographic
 * operations of a session is successfully saved, all keys
 * needed to continue those operations are stored in the state
 *
 * CKF_CLOCK_ON_TOKEN is new for v2.0.  If it is set, that means
 * that the token has some sort of clock.  The time on that
 * clock is returned in the token info structure
 *
 * CKF_PROTECTED_AUTHENTICATION_PATH is new for v2.0.  If it is
 * set, that means that there is some way for the user to login
 * without sending a PIN through the Cryptoki library itself
 *
 * CKF_DUAL_CRYPTO_OPERATIONS is new for v2.0.  If it is true,
 * that means that a single session with the token can perform
 * dual simultaneous cryptographic operations (digest and
 * encrypt; decrypt and digest; sign and encrypt; and decrypt
 * and sign)
 */
        public const long CKF_RESTORE_KEY_NOT_NEEDED = 0x00000020;
        /// <summary>
        /// These bits share the token flags word with the ones above, so (flags &amp;
        /// CKF_CLOCK_ON_TOKEN) != 0 is how a clock is detected; the values jump from 0x40 to 0x100,
        /// so 0x80 has no name here.
        /// </summary>
        public const long CKF_CLOCK_ON_TOKEN = 0x00000040;
        public const long CKF_PROTECTED_AUTHENTICATION_PATH = 0x00000100;
        public const long CKF_DUAL_CRYPTO_OPERATIONS = 0x00000200;
        
        //pkcs11t.h
        private const long CKF_TOKEN_INITIALIZED = 0x00000400;
        /// <summary>
        /// The PIN status bits sit in the upper half of the token flags; a flags word of 0x00050000
        /// has CKF_USER_PIN_COUNT_LOW (0x10000) and CKF_USER_PIN_LOCKED (0x40000) set, so (flags
        /// &amp; CKF_USER_PIN_LOCKED) != 0 holds.
        /// </summary>
        private const long CKF_SECONDARY_AUTHENTICATION = 0x00000800;
        private const long CKF_USER_PIN_COUNT_LOW = 0x00010000;
        private const long CKF_USER_PIN_FINAL_TRY = 0x00020000;
        private const long CKF_USER_PIN_LOCKED = 0x00040000;
        private const long CKF_USER_PIN_TO_BE_CHANGED = 0x00080000;
        /// <summary>
        /// Each SO bit is the matching user bit shifted four places left, for example 0x00010000
        /// becomes 0x00100000, so the two groups never overlap.
        /// </summary>
        private const long CKF_SO_PIN_COUNT_LOW = 0x00100000;
        private const long CKF_SO_PIN_FINAL_TRY = 0x00200000;
        private const long CKF_SO_PIN_LOCKED = 0x00400000;
        private const long CKF_SO_PIN_TO_BE_CHANGED = 0x00800000;

        /* CK_USER_TYPE */
        private const long CKU_SO = 0;
        /// <summary>
        /// A login call takes one of these as its user type: CKU_SO is 0 and CKU_USER is 1.
        /// </summary>
        private const long CKU_USER = 1;

        /* The following flags are defined in PKCS #11:
*	CKF_RW_SESSION
*	CKF_SERIAL_SESSION
* including for compatibility with v2.1 and before.
* They are, however, obselete.  In v2.20 they are not to be used in any
* new fields.
*/

        /* CK_SESSION_INFO provides information about a session */

        /* The following states are valid for a session:
 *
 * In the "read-only public session" state, the session may support read-only access
 * to public (CKA_PRIVATE = FALSE) token objects.
 *
 * In the "read-only user functions" state, the session may support read-only
 * access to public and private (CKA_PRIVATE = TRUE) token objects.
 *
 * In the "read/write public session" state, the session may support read/write
 * access to public token objects.
 *
 * In the "read/write user functions" state, the session may support read/write
 * access to public and private token objects.
 *
 * In the "read/write SO functions" state, the session may support
 * read/write access to public token objects and SO-only functions
 *
 */
        private const long CKS_RO_PUBLIC_SESSION = 0;
        /// <summary>
        /// Session states are plain numbers, not bits, so a state is compared with == rather than
        /// masked; the five states use the values 0 through 4.
        /// </summary>
        private const long CKS_RO_USER_FUNCTIONS = 1;
        private const long CKS_RW_PUBLIC_SESSION = 2;
        private const long CKS_RW_USER_FUNCTIONS = 3;
        private const long CKS_RW_SO_FUNCTIONS = 4;

        /* The flags are defined in the following table:
 *	CKF_RW_SESSION		Session is r/w
 *	CKF_SERIAL_SESSION	Session is serial */
        private const long CKF_RW_SESSION = 0x00000002;
        /// <summary>
        /// Session flags are ORed when a session is opened; with these values CKF_SERIAL_SESSION |
        /// CKF_RW_SESSION is 0x6. GetAllReader takes this pair from PKCS11Lib_v4 rather than from
        /// these private copies.
        /// </summary>
        private const long CKF_SERIAL_SESSION = 0x00000004;

        /* The following classes of objects are defined: 
 * CKO_HW_FEATURE is new for v2.10.
 */
        private const long CKO_DATA = 0x00000000;
        /// <summary>
        /// Object classes are whole values stored in a CKA_CLASS attribute, not bit masks, so an
        /// object has exactly one of them.
        /// </summary>
        private const long CKO_CERTIFICATE = 0x00000001;
        private const long CKO_PUBLIC_KEY = 0x00000002;
        private const long CKO_PRIVATE_KEY = 0x00000003;
        private const long CKO_SECRET_KEY = 0x00000004;
        private const long CKO_HW_FEATURE = 0x00000005;
        /// <summary>
        /// As a long, 0x80000000 is the positive number 2147483648; it fits here but would not fit
        /// an int, which is why the vendor range values need the long type.
        /// </summary>
        private const long CKO_VENDOR_DEFINED = 0x80000000;

        /* CK_HW_FEATURE_TYPE */
        private const long CKH_MONOTONIC_COUNTER = 0x00000001;
        private const long CKH_CLOCK = 0x00000002;
        private const long CKH_VENDOR_DEFINED = 0x80000000;

        /* CK_KEY_TYPE */
        /* The following key types are defined: */
        private const long CKK_RSA = 0x00000000;
        private const long CKK_DSA = 0x00000001;
        private const long CKK_DH = 0x00000002;
        private const long CKK_ECDSA = 0x00000003;
        private const long CKK_KEA = 0x00000005;
        private const long CKK_GENERIC_SECRET = 0x00000010;
        private const long CKK_RC2 = 0x00000011;
        private const long CKK_RC4 = 0x00000012;
        private const long CKK_DES = 0x00000013;
        private const long CKK_DES2 = 0x00000014;
        private const long CKK_DES3 = 0x00000015;
        private const long CKK_CAST = 0x00000016;
        private const long CKK_CAST3 = 0x00000017;
        private const long CKK_CAST5 = 0x00000018;
        /// <summary>
        /// CKK_CAST128 repeats the value 0x18 of CKK_CAST5, so the two names denote the same key
        /// type and cannot both appear as case labels in one switch.
        /// </summary>
        private const long CKK_CAST128 = 0x00000018;
        private const long CKK_RC5 = 0x00000019;
        private const long CKK_IDEA = 0x0000001A;
        private const long CKK_SKIPJACK = 0x0000001B;
        private const long CKK_BATON = 0x0000001C;
        private const long CKK_JUNIPER = 0x0000001D;
        private const long CKK_CDMF = 0x0000001E;
        private const long CKK_VENDOR_DEFINED = 0x80000000;


        /* CK_CERTIFICATE_TYPE */
        /* The following certificate types are defined: */
        private const long CKC_X_509 = 0x00000000;
        private const long CKC_X_509_ATTR_CERT = 0x00000001;
        private const long CKC_VENDOR_DEFINED = 0x80000000;
        /* The CKA_HW_FEATURE_TYPE, CKA_RESET_ON_INIT, and CKA_HAS_RESET
 * attributes are new for v2.10 */
        /* CK_ATTRIBUTE_TYPE */
        /* CKA_CLASS, CKA_TOKEN and CKA_PRIVATE are in common format for 
 *   all types of objects */
        private const long CKA_CLASS = 0x00000000L;
        /// <summary>
        /// The L suffix makes these literals long, matching the declared type; the plain literals
        /// elsewhere are int and get widened on assignment, with the same resulting value.
        /// </summary>
        private const long CKA_TOKEN = 0x00000001L;
        private const long CKA_PRIVATE = 0x00000002L;
        private const long CKA_LABEL = 0x00000003L;

        /* CKA_APPLICATION, CKA_VALUE, CKA_OBJECT_ID, 
 *      and CKA_SERIAL_NUMBER are in common format for 
 *   all types of objects */

        private const long CKA_APPLICATION = 0x00000010L;
        private const long CKA_VALUE = 0x00000011L;
        private const long CKA_OBJECT_ID = 0x00000012L;


        /* CKA_CERTIFICATE... attributes are in common
 *   format for all types of certs */
        private const long CKA_CERTIFICATE_TYPE = 0x00000080L;
        private const long CKA_ISSUER = 0x00000081L;
        private const long CKA_SERIAL_NUMBER = 0x00000082L;

        /* X.509 for ACs (extented attributes) */
        private const long CKA_AC_ISSUER = 0x00000083L;
        private const long CKA_OWNER = 0x00000084L;
        private const long CKA_ATTR_TYPES = 0x00000085L;

        /* Define the trusted attribute to be used with CKA_CERTIFICATE_CATEGORY */
        private const long CKA_TRUSTED = 0x00000086L;
        /* CKA_KEY_TYPE, CKA_SUBJECT, CKA_ID, CKA_SENSITIVE, CKA_ENCRYPT, ...
 * CKA_SIGN, CKA_SIGN_RECOVER, CKA_VERIFY, CKA_VERIFY_RECOVER, 
 * CKA_WRAP, CKA_UNWRAP, CKA_DECRYPT, CKA_EXTRACTABLE, CKA_LOCAL, 
 * CKA_NEVER_EXTRACTABLE, CKA_ALWAYS_SENSITIVE, CKA_MODIFIABLE,
 * CKA_DERIVE, CKA_START_DATE, CKA_END_DATE, CKA_PUBLIC_EXPONENT, ...
 * CKA_MODULUS_BITS, CKA_PRIME_BITS, CKA_SUBPRIME_BITS, CKA_VALUE_BITS, CKA_VALUE_LEN,
 *      CKA_KEY_GEN_MECH, CKA_MODULUS, CKA_PRIME, ...
 * CKA_SUBPRIME, CKA_BASE, CKA_EXTRACT_KEY are in 
 * common format for all types of keys, and so are defined in
 * pkcs11f.h
 */
        private const long CKA_KEY_TYPE = 0x00000100L;
        /// <summary>
        /// Key attribute codes are grouped by range: 0x100 to 0x10C are key identity and usage
        /// attributes, 0x110 and 0x111 are dates, 0x120 to 0x128 hold RSA key parts from modulus to
        /// coefficient, and 0x130 to 0x132 are prime, subprime and base.
        /// </summary>
        private const long CKA_SUBJECT = 0x00000101L;
        private const long CKA_ID = 0x00000102L;
        private const long CKA_SENSITIVE = 0x00000103L;
        private const long CKA_ENCRYPT = 0x00000104L;
        private const long CKA_DECRYPT = 0x00000105L;
        private const long CKA_WRAP = 0x00000106L;
        private const long CKA_UNWRAP = 0x00000107L;
        private const long CKA_SIGN = 0x00000108L;
        private const long CKA_SIGN_RECOVER = 0x00000109L;
        private const long CKA_VERIFY = 0x0000010AL;
        private const long CKA_VERIFY_RECOVER = 0x0000010BL;
        private const long CKA_DERIVE = 0x0000010CL;
        private const long CKA_START_DATE = 0x00000110L;
        private const long CKA_END_DATE = 0x00000111L;
        private const long CKA_MODULUS = 0x00000120L;
        private const long CKA_MODULUS_BITS = 0x00000121L;
        private const long CKA_PUBLIC_EXPONENT = 0x00000122L;
        private const long CKA_PRIVATE_EXPONENT = 0x00000123L;
        private const long CKA_PRIME_1 = 0x00000124L;
        private const long CKA_PRIME_2 = 0x00000125L;
        private const long CKA_EXPONENT_1 = 0x00000126L;
        private const long CKA_EXPONENT_2 = 0x00000127L;
        private const long CKA_COEFFICIENT = 0x00000128L;
        private const long CKA_PRIME = 0x00000130L;
        private const long CKA_SUBPRIME = 0x00000131L;
        private const long CKA_BASE = 0x00000132L;

        /// <summary>
        /// This group runs 0x160 to 0x166 and describes value length and key history;
        /// CKA_MODIFIABLE and the EC attributes follow in their own ranges at 0x170 and 0x180.
        /// </summary>
        private const long CKA_VALUE_BITS = 0x00000160L;
        private const long CKA_VALUE_LEN = 0x00000161L;
        private const long CKA_EXTRACTABLE = 0x00000162L;
        private const long CKA_LOCAL = 0x00000163L;
        private const long CKA_NEVER_EXTRACTABLE = 0x00000164L;
        private const long CKA_ALWAYS_SENSITIVE = 0x00000165L;
        private const long CKA_KEY_GEN_MECHANISM = 0x00000166L;

        private const long CKA_MODIFIABLE = 0x00000170L;

        private const long CKA_ECDSA_PARAMS = 0x00000180L;
        private const long CKA_EC_POINT = 0x00000181L;
        /* CKA_SECONDARY_AUTH, and CKA_AUTH_PIN_FLAGS,
 * are new for v2.10.  Deprecated in v2.11.
 */
        private const long CKA_SECONDARY_AUTH = 0x00000200L; /* Deprecated */
        /// <summary>
        /// Deprecated codes stay defined so values read back from a token can still be named.
        /// </summary>
        private const long CKA_AUTH_PIN_FLAGS = 0x00000201L; /* Deprecated */

        /* CKA_HW_FEATURE_TYPE, CKA_RESET_ON_INIT, and CKA_HAS_RESET,
 * are new for v2.10
 */
        private const long CKA_HW_FEATURE_TYPE = 0x00000300L;
        /// <summary>
        /// The hardware feature attributes use the 0x300 range and apply to objects of class
        /// CKO_HW_FEATURE.
        /// </summary>
        private const long CKA_RESET_ON_INIT = 0x00000301L;
        private const long CKA_HAS_RESET = 0x00000302L;

        /* Vendor defined attribute types */
        private const long CKA_VENDOR_DEFINED = 0x80000000L;
        /// <summary>
        /// Vendor attribute codes count up from CKA_VENDOR_DEFINED: CKA_OBJECT_INDEX is that base
        /// plus 1 and CKA_KEY_ID is the base plus 2.
        /// </summary>
        private const long CKA_OBJECT_INDEX = 0x80000001L;
        private const long CKA_KEY_ID = 0x80000002L;

        /* CK_MECHANISM_TYPE 
 * CKM_DSA_PARAMETER_GEN, CKM_DH_PKCS_PARAMETER_GEN and 
 * CKM_X9_42_DH_PARAMETER_GEN are new for v2.11 */
        private const long CKM_RSA_PKCS_KEY_PAIR_GEN = 0x00000000;
        /// <summary>
        /// The RSA mechanisms take the lowest codes, 0x0 to 0x9; key pair generation is 0 and the
        /// hash-with-RSA signing mechanisms run from 0x4 to 0x8.
        /// </summary>
        private const long CKM_RSA_PKCS = 0x00000001;
        private const long CKM_RSA_9796 = 0x00000002;
        private const long CKM_RSA_X_509 = 0x00000003;
        private const long CKM_MD2_RSA_PKCS = 0x00000004;
        private const long CKM_MD5_RSA_PKCS = 0x00000005;
        private const long CKM_SHA1_RSA_PKCS = 0x00000006;
        private const long CKM_RIPEMD128_RSA_PKCS = 0x00000007;
        private const long CKM_RIPEMD160_RSA_PKCS = 0x00000008;
        private const long CKM_RSA_PKCS_OAEP = 0x00000009;

        /* 0x0000000a-0x0000000f reserved for PSS, X9.31, SSL*/

        private const long CKM_DSA_KEY_PAIR_GEN = 0x00000010;
        private const long CKM_DSA = 0x00000011;
        private const long CKM_DSA_SHA1 = 0x00000012;
        private const long CKM_DH_PKCS_KEY_PAIR_GEN = 0x00000020;
        private const long CKM_DH_PKCS_DERIVE = 0x00000021;

        /* 0x00000022-0x0000002f reserved for X9.42 */

        private const long CKM_RC2_KEY_GEN = 0x00000100;
        /// <summary>
        /// Block cipher families follow one pattern in the low digit: 0 key generation, 1 ECB, 2
        /// CBC, 3 MAC, 4 general-length MAC, 5 CBC with padding. For example DES runs 0x120 to
        /// 0x125, and DES3 runs 0x132 to 0x136 because 0x130 and 0x131 are taken by the DES2 and
        /// DES3 key generators.
        /// </summary>
        private const long CKM_RC2_ECB = 0x00000101;
        private const long CKM_RC2_CBC = 0x00000102;
        private const long CKM_RC2_MAC = 0x00000103;
        private const long CKM_RC2_MAC_GENERAL = 0x00000104;
        private const long CKM_RC2_CBC_PAD = 0x00000105;
        private const long CKM_RC4_KEY_GEN = 0x00000110;
        private const long CKM_RC4 = 0x00000111;
        private const long CKM_DES_KEY_GEN = 0x00000120;
        private const long CKM_DES_ECB = 0x00000121;
        private const long CKM_DES_CBC = 0x00000122;
        private const long CKM_DES_MAC = 0x00000123;
        private const long CKM_DES_MAC_GENERAL = 0x00000124;
        private const long CKM_DES_CBC_PAD = 0x00000125;
        private const long CKM_DES2_KEY_GEN = 0x00000130;
        private const long CKM_DES3_KEY_GEN = 0x00000131;
        private const long CKM_DES3_ECB = 0x00000132;
        private const long CKM_DES3_CBC = 0x00000133;
        private const long CKM_DES3_MAC = 0x00000134;
        private const long CKM_DES3_MAC_GENERAL = 0x00000135;
        private const long CKM_DES3_CBC_PAD = 0x00000136;
        private const long CKM_CDMF_KEY_GEN = 0x00000140;
        private const long CKM_CDMF_ECB = 0x00000141;
        private const long CKM_CDMF_CBC = 0x00000142;
        private const long CKM_CDMF_MAC = 0x00000143;
        private const long CKM_CDMF_MAC_GENERAL = 0x00000144;
        private const long CKM_CDMF_CBC_PAD = 0x00000145;

        /* 0x00000146-0x0000014f reserved for miscellaneous DES */
        private const long CKM_MD2 = 0x00000200;
        /// <summary>
        /// Digest families use base, base+1 for HMAC and base+2 for general-length HMAC; SHA-1 for
        /// example is 0x220, 0x221 and 0x222.
        /// </summary>
        private const long CKM_MD2_HMAC = 0x00000201;
        private const long CKM_MD2_HMAC_GENERAL = 0x00000202;
        private const long CKM_MD5 = 0x00000210;
        private const long CKM_MD5_HMAC = 0x00000211;
        private const long CKM_MD5_HMAC_GENERAL = 0x00000212;
        private const long CKM_SHA_1 = 0x00000220;
        private const long CKM_SHA_1_HMAC = 0x00000221;
        private const long CKM_SHA_1_HMAC_GENERAL = 0x00000222;
        private const long CKM_RIPEMD128 = 0x00000230;
        private const long CKM_RIPEMD128_HMAC = 0x00000231;
        private const long CKM_RIPEMD128_HMAC_GENERAL = 0x00000232;
        private const long CKM_RIPEMD160 = 0x00000240;
        private const long CKM_RIPEMD160_HMAC = 0x00000241;
        private const long CKM_RIPEMD160_HMAC_GENERAL = 0x00000242;

        private const long CKM_CAST_KEY_GEN = 0x00000300;
        private const long CKM_CAST_ECB = 0x00000301;
        private const long CKM_CAST_CBC = 0x00000302;
        private const long CKM_CAST_MAC = 0x00000303;
        private const long CKM_CAST_MAC_GENERAL = 0x00000304;
        private const long CKM_CAST_CBC_PAD = 0x00000305;
        private const long CKM_CAST3_KEY_GEN = 0x00000310;
        private const long CKM_CAST3_ECB = 0x00000311;
        private const long CKM_CAST3_CBC = 0x00000312;
        private const long CKM_CAST3_MAC = 0x00000313;
        private const long CKM_CAST3_MAC_GENERAL = 0x00000314;
        private const long CKM_CAST3_CBC_PAD = 0x00000315;
        private const long CKM_CAST5_KEY_GEN = 0x00000320;
        /// <summary>
        /// The CAST128 names refer to the CAST5 constants instead of repeating literals, so
        /// changing a CAST5 value carries over to its alias.
        /// </summary>
        private const long CKM_CAST128_KEY_GEN = CKM_CAST5_KEY_GEN; /* for v2.20 */
        private const long CKM_CAST5_ECB = 0x00000321;
        private const long CKM_CAST128_ECB = CKM_CAST5_ECB; /* for v2.20 */
        private const long CKM_CAST5_CBC = 0x00000322;
        private const long CKM_CAST128_CBC = CKM_CAST5_CBC; /* for v2.20 */
        private const long CKM_CAST5_MAC = 0x00000323;
        private const long CKM_CAST128_MAC = CKM_CAST5_MAC; /* for v2.20 */
        private const long CKM_CAST5_MAC_GENERAL = 0x00000324;
        private const long CKM_CAST128_MAC_GENERAL = CKM_CAST5_MAC_GENERAL; /* for v2.20 */
        private const long CKM_CAST5_CBC_PAD = 0x00000325;
        private const long CKM_CAST128_CBC_PAD = CKM_CAST5_CBC_PAD;        /* for v2.20 */
        private const long CKM_RC5_KEY_GEN = 0x00000330;
        private const long CKM_RC5_ECB = 0x00000331;
        private const long CKM_RC5_CBC = 0x00000332;
        private const long CKM_RC5_MAC = 0x00000333;
        private const long CKM_RC5_MAC_GENERAL = 0x00000334;
        private const long CKM_RC5_CBC_PAD = 0x00000335;
        private const long CKM_IDEA_KEY_GEN = 0x00000340;
        private const long CKM_IDEA_ECB = 0x00000341;
        private const long CKM_IDEA_CBC = 0x00000342;
        private const long CKM_IDEA_MAC = 0x00000343;
        private const long CKM_IDEA_MAC_GENERAL = 0x00000344;
        private const long CKM_IDEA_CBC_PAD = 0x00000345;
        private const long CKM_GENERIC_SECRET_KEY_GEN = 0x00000350;
        private const long CKM_CONCATENATE_BASE_AND_KEY = 0x00000360;
        private const long CKM_CONCATENATE_BASE_AND_DATA = 0x00000362;
        private const long CKM_CONCATENATE_DATA_AND_BASE = 0x00000363;
        private const long CKM_XOR_BASE_AND_DATA = 0x00000364;
        private const long CKM_EXTRACT_KEY_FROM_KEY = 0x00000365;
        private const long CKM_SSL3_PRE_MASTER_KEY_GEN = 0x00000370;
        private const long CKM_SSL3_MASTER_KEY_DERIVE = 0x00000371;
        private const long CKM_SSL3_KEY_AND_MAC_DERIVE = 0x00000372;
        private const long CKM_SSL3_MD5_MAC = 0x00000380;
        private const long CKM_SSL3_SHA1_MAC = 0x00000381;
        private const long CKM_MD5_KEY_DERIVATION = 0x00000390;
        private const long CKM_MD2_KEY_DERIVATION = 0x00000391;
        private const long CKM_SHA1_KEY_DERIVATION = 0x00000392;
        private const long CKM_PBE_MD2_DES_CBC = 0x000003a0;
        private const long CKM_PBE_MD5_DES_CBC = 0x000003a1;
        private const long CKM_PBE_MD5_CAST_CBC = 0x000003a2;
        private const long CKM_PBE_MD5_CAST3_CBC = 0x000003a3;
        private const long CKM_PBE_MD5_CAST5_CBC = 0x000003a4;
        /// <summary>
        /// These two aliases repeat the literals 0x3a4 and 0x3a5 instead of referring to the CAST5
        /// constants, so a change to one name must be copied to its twin by hand.
        /// </summary>
        private const long CKM_PBE_MD5_CAST128_CBC = 0x000003a4;
        private const long CKM_PBE_SHA1_CAST5_CBC = 0x000003a5;
        private const long CKM_PBE_SHA1_CAST128_CBC = 0x000003a5;
        private const long CKM_PBE_SHA1_RC4_128 = 0x000003a6;
        private const long CKM_PBE_SHA1_RC4_40 = 0x000003a7;
        private const long CKM_PBE_SHA1_DES3_EDE_CBC = 0x000003a8;
        private const long CKM_PBE_SHA1_DES2_EDE_CBC = 0x000003a9;
        private const long CKM_PBE_SHA1_RC2_128_CBC = 0x000003aa;
        private const long CKM_PBE_SHA1_RC2_40_CBC = 0x000003ab;
        private const long CKM_PKCS5_PBKD2 = 0x000003b0;
        private const long CKM_PBA_SHA1_WITH_SHA1_HMAC = 0x000003c0;

        /// <summary>
        /// These two carry the L suffix while their neighbours do not; both forms give the same
        /// long value.
        /// </summary>
        private const long CKM_KEY_WRAP_LYNKS = 0x00000400L;
        private const long CKM_KEY_WRAP_SET_OAEP = 0x00000401L;

        /// <summary>
        /// The SKIPJACK mechanisms number 0x1000 to 0x100a in sequence, with key generation first.
        /// </summary>
        private const long CKM_SKIPJACK_KEY_GEN = 0x00001000;
        private const long CKM_SKIPJACK_ECB64 = 0x00001001;
        private const long CKM_SKIPJACK_CBC64 = 0x00001002;
        private const long CKM_SKIPJACK_OFB64 = 0x00001003;
        private const long CKM_SKIPJACK_CFB64 = 0x00001004;
        private const long CKM_SKIPJACK_CFB32 = 0x00001005;
        private const long CKM_SKIPJACK_CFB16 = 0x00001006;
        private const long CKM_SKIPJACK_CFB8 = 0x00001007;
        private const long CKM_SKIPJACK_WRAP = 0x00001008;
        private const long CKM_SKIPJACK_PRIVATE_WRAP = 0x00001009;
        private const long CKM_SKIPJACK_RELAYX = 0x0000100a;
        private const long CKM_KEA_KEY_PAIR_GEN = 0x00001010;
        private const long CKM_KEA_KEY_DERIVE = 0x00001011;
        private const long CKM_FORTEZZA_TIMESTAMP = 0x00001020;
        private const long CKM_BATON_KEY_GEN = 0x00001030;
        private const long CKM_BATON_ECB128 = 0x00001031;
        private const long CKM_BATON_ECB96 = 0x00001032;
        private const long CKM_BATON_CBC128 = 0x00001033;
        private const long CKM_BATON_COUNTER = 0x00001034;
        private const long CKM_BATON_SHUFFLE = 0x00001035;
        private const long CKM_BATON_WRAP = 0x00001036;

        /* CKM_ECDSA_KEY_PAIR_GEN is deprecated in v2.11,
 * CKM_EC_KEY_PAIR_GEN is preferred */
        private const long CKM_ECDSA_KEY_PAIR_GEN = 0x00001040;
        /// <summary>
        /// The ECDSA signing mechanisms follow key pair generation at 0x1040, with SHA-1 combined
        /// signing at 0x1042.
        /// </summary>
        private const long CKM_ECDSA = 0x00001041;
        private const long CKM_ECDSA_SHA1 = 0x00001042;

        private const long CKM_JUNIPER_KEY_GEN = 0x00001060;
        private const long CKM_JUNIPER_ECB128 = 0x00001061;
        private const long CKM_JUNIPER_CBC128 = 0x00001062;
        private const long CKM_JUNIPER_COUNTER = 0x00001063;
        private const long CKM_JUNIPER_SHUFFLE = 0x00001064;
        private const long CKM_JUNIPER_WRAP = 0x00001065;

        private const long CKM_FASTHASH = 0x00001070;

        /// <summary>
        /// AES follows the same low-digit pattern as DES: 0x1080 key generation through 0x1085 CBC
        /// with padding.
        /// </summary>
        private const long CKM_AES_KEY_GEN = 0x00001080;
        private const long CKM_AES_ECB = 0x00001081;
        private const long CKM_AES_CBC = 0x00001082;
        private const long CKM_AES_MAC = 0x00001083;
        private const long CKM_AES_MAC_GENERAL = 0x00001084;
        private const long CKM_AES_CBC_PAD = 0x00001085;

        private const long CKM_DSA_PARAMETER_GEN = 0x00002000;
        private const long CKM_DH_PKCS_PARAMETER_GEN = 0x00002001;
        private const long CKM_X9_42_DH_PARAMETER_GEN = 0x00002002;
        /// <summary>
        /// Any mechanism code with the top bit set is vendor specific, and 0x80000000 is the first
        /// such code.
        /// </summary>
        private const long CKM_VENDOR_DEFINED = 0x80000000;
        /* CK_MECHANISM_INFO_FLAGS */
        /* The flags are defined as follows:
 *      Bit Flag                Mask            Meaning */
        private const long CKF_HW = 0x00000001; /* performed by HW */
        /// <summary>
        /// These mechanism info bits reuse values seen elsewhere, for example 0x100 is also
        /// CKF_PROTECTED_AUTHENTICATION_PATH, so each must be tested only against a mechanism's
        /// flags field.
        /// </summary>
        private const long CKF_ENCRYPT = 0x00000100; /* perform encryption */
        private const long CKF_DECRYPT = 0x00000200; /* perform decryption */
        private const long CKF_DIGEST = 0x00000400; /* perform digest */
        private const long CKF_SIGN = 0x00000800; /* perform signature */
        private const long CKF_SIGN_RECOVER = 0x00001000; /* perform signature in which the
 entire data is recoverable */
        private const long CKF_VERIFY = 0x00002000; /* perform signature verification */
        private const long CKF_VERIFY_RECOVER = 0x00004000;/* perform genera signature verification
                     in which the entire data
                     is recoverable */
        private const long CKF_GENERATE = 0x00008000; /* generate secret key */
        /// <summary>
        /// Key pair generation (0x10000) is a separate bit from secret key generation (0x8000), so
        /// a mechanism may report either or both.
        /// </summary>
        private const long CKF_GENERATE_KEY_PAIR = 0x00010000; /* generate key pair */
        private const long CKF_WRAP = 0x00020000; /* wrap a key */
        private const long CKF_UNWRAP = 0x00040000; /* unwrap a key */
        private const long CKF_DERIVE = 0x00080000; /* derive a key */
        /* CKF_EXTENSION is deprecated in v2.11 */
        private const long CKF_EXTENSION = 0x80000000; /* Deprecated, do not use */

        #endregion
        #region "CKR"
        /// <summary>
        /// These codes back the cases of RetError. Each value must stay distinct, because two equal
        /// constants used as case labels in one switch do not compile.
        /// </summary>
        private const long CKR_OK = 0x00000000;
        private const long CKR_CANCEL = 0x00000001;
        private const long CKR_HOST_MEMORY = 0x00000002;
        private const long CKR_SLOT_ID_INVALID = 0x00000003;

        /* CKR_GENERAL_ERROR and CKR_FUNCTION_FAILED are new for v2.0 */
        private const long CKR_GENERAL_ERROR = 0x00000005;
        /// <summary>
        /// Codes 0x05 and 0x06 follow CKR_SLOT_ID_INVALID at 0x03; no constant here has the value
        /// 0x04.
        /// </summary>
        private const long CKR_FUNCTION_FAILED = 0x00000006;
        private const long CKR_ARGUMENTS_BAD = 0x00000007;
        private const long CKR_NO_EVENT = 0x00000008;
        private const long CKR_NEED_TO_CREATE_THREADS = 0x00000009;
        private const long CKR_CANT_LOCK = 0x0000000A;

        private const long CKR_ATTRIBUTE_READ_ONLY = 0x00000010;
        private const long CKR_ATTRIBUTE_SENSITIVE = 0x00000011;
        private const long CKR_ATTRIBUTE_TYPE_INVALID = 0x00000012;
        private const long CKR_ATTRIBUTE_VALUE_INVALID = 0x00000013;
        private const long CKR_DATA_INVALID = 0x00000020;
        private const long CKR_DATA_LEN_RANGE = 0x00000021;
        private const long CKR_DEVICE_ERROR = 0x00000030;
        private const long CKR_DEVICE_MEMORY = 0x00000031;
        private const long CKR_DEVICE_REMOVED = 0x00000032;
        private const long CKR_ENCRYPTED_DATA_INVALID = 0x00000040;
        private const long CKR_ENCRYPTED_DATA_LEN_RANGE = 0x00000041;
        private const long CKR_FUNCTION_CANCELED = 0x00000050;
        private const long CKR_FUNCTION_NOT_PARALLEL = 0x00000051;

        /* CKR_FUNCTION_NOT_SUPPORTED is new for v2.0 */
        private const long CKR_FUNCTION_NOT_SUPPORTED = 0x00000054;

        /* CKR_KEY_HANDLE_INVALID is new for v2.0 */
        private const long CKR_KEY_HANDLE_INVALID = 0x00000060;

        /* CKR_KEY_SENSITIVE was removed for v2.0 */
        private const long CKR_KEY_SIZE_RANGE = 0x00000062;
        private const long CKR_KEY_TYPE_INCONSISTENT = 0x00000063;

        /* CKR_KEY_NOT_NEEDED, CKR_KEY_CHANGED,
 * CKR_KEY_NEEDED, CKR_KEY_INDIGESTIBLE,
 * CKR_KEY_FUNCTION_NOT_PERMITTED, CKR_KEY_NOT_WRAPPABLE,
 * CKR_KEY_UNEXTRACTABLE are new for v2.0 */
        private const long CKR_KEY_NOT_NEEDED = 0x00000064;
        private const long CKR_KEY_CHANGED = 0x00000065;
        private const long CKR_KEY_NEEDED = 0x00000066;
        private const long CKR_KEY_INDIGESTIBLE = 0x00000067;
        private const long CKR_KEY_FUNCTION_NOT_PERMITTED = 0x00000068;
        private const long CKR_KEY_NOT_WRAPPABLE = 0x00000069;
        private const long CKR_KEY_UNEXTRACTABLE = 0x0000006A;

        private const long CKR_MECHANISM_INVALID = 0x00000070;
        private const long CKR_MECHANISM_PARAM_INVALID = 0x00000071;

        /* CKR_OBJECT_CLASS_INCONSISTENT and CKR_OBJECT_CLASS_INVALID
 * were removed for v2.0 */
        private const long CKR_OBJECT_HANDLE_INVALID = 0x00000082;
        /// <summary>
        /// These report sequencing errors: starting an operation while one is running, or
        /// continuing one that was never started.
        /// </summary>
        private const long CKR_OPERATION_ACTIVE = 0x00000090;
        private const long CKR_OPERATION_NOT_INITIALIZED = 0x00000091;
        /// <summary>
        /// The five PIN results are consecutive, from CKR_PIN_INCORRECT 0xA0 to CKR_PIN_LOCKED
        /// 0xA4, so the test 0xA0 &lt;= code &lt;= 0xA4 covers all of them.
        /// </summary>
        private const long CKR_PIN_INCORRECT = 0x000000A0;
        private const long CKR_PIN_INVALID = 0x000000A1;
        private const long CKR_PIN_LEN_RANGE = 0x000000A2;

        /* CKR_PIN_EXPIRED and CKR_PIN_LOCKED are new for v2.0 */
        private const long CKR_PIN_EXPIRED = 0x000000A3;
        private const long CKR_PIN_LOCKED = 0x000000A4;

        /// <summary>
        /// Session errors occupy the 0xB0 range, with no constant at 0xB2.
        /// </summary>
        private const long CKR_SESSION_CLOSED = 0x000000B0;
        private const long CKR_SESSION_COUNT = 0x000000B1;

        /* CKR_SESSION_HANDLE_INVALID is new for v2.0 */
        private const long CKR_SESSION_HANDLE_INVALID = 0x000000B3;
        private const long CKR_SESSION_PARALLEL_NOT_SUPPORTED = 0x000000B4;
        private const long CKR_SESSION_READ_ONLY = 0x000000B5;
        private const long CKR_SESSION_EXISTS = 0x000000B6;
        /* CKR_SESSION_READ_ONLY_EXISTS and
 * CKR_SESSION_READ_WRITE_SO_EXISTS are new for v2.0 */
        private const long CKR_SESSION_READ_ONLY_EXISTS = 0x000000B7;
        private const long CKR_SESSION_READ_WRITE_SO_EXISTS = 0x000000B8;

        private const long CKR_SIGNATURE_INVALID = 0x000000C0;
        private const long CKR_SIGNATURE_LEN_RANGE = 0x000000C1;
        private const long CKR_TEMPLATE_INCOMPLETE = 0x000000D0;
        private const long CKR_TEMPLATE_INCONSISTENT = 0x000000D1;
        private const long CKR_TOKEN_NOT_PRESENT = 0x000000E0;
        private const long CKR_TOKEN_NOT_RECOGNIZED = 0x000000E1;
        private const long CKR_TOKEN_WRITE_PROTECTED = 0x000000E2;
        private const long CKR_UNWRAPPING_KEY_HANDLE_INVALID = 0x000000F0;
        private const long CKR_UNWRAPPING_KEY_SIZE_RANGE = 0x000000F1;
        private const long CKR_UNWRAPPING_KEY_TYPE_INCONSISTENT = 0x000000F2;
        /// <summary>
        /// Login state codes run 0x100 to 0x105; 0x100 is also the value of CKF_ENCRYPT and
        /// CKM_RC2_KEY_GEN, so RetError names a value correctly only when its argument really is a
        /// return code.
        /// </summary>
        private const long CKR_USER_ALREADY_LOGGED_IN = 0x00000100;
        private const long CKR_USER_NOT_LOGGED_IN = 0x00000101;
        private const long CKR_USER_PIN_NOT_INITIALIZED = 0x00000102;
        private const long CKR_USER_TYPE_INVALID = 0x00000103;

        /* CKR_USER_ANOTHER_ALREADY_LOGGED_IN and CKR_USER_TOO_MANY_TYPES
 * are new to v2.01 */
        private const long CKR_USER_ANOTHER_ALREADY_LOGGED_IN = 0x00000104;
        private const long CKR_USER_TOO_MANY_TYPES = 0x00000105;

        private const long CKR_WRAPPED_KEY_INVALID = 0x00000110;
        private const long CKR_WRAPPED_KEY_LEN_RANGE = 0x00000112;
        private const long CKR_WRAPPING_KEY_HANDLE_INVALID = 0x00000113;
        private const long CKR_WRAPPING_KEY_SIZE_RANGE = 0x00000114;
        private const long CKR_WRAPPING_KEY_TYPE_INCONSISTENT = 0x00000115;

        /* CKR_RANDOM_SEED_NOT_SUPPORTED is new for v2.0 */
        private const long CKR_RANDOM_SEED_NOT_SUPPORTED = 0x00000120;

        /* These are new to v2.0 */
        private const long CKR_RANDOM_NO_RNG = 0x00000121;

        /// <summary>
        /// Under PKCS#11 this code means an output buffer was too small, and the call reports the
        /// length it needs instead of writing the data.
        /// </summary>
        private const long CKR_BUFFER_TOO_SMALL = 0x00000150;
        private const long CKR_SAVED_STATE_INVALID = 0x00000160;
        private const long CKR_INFORMATION_SENSITIVE = 0x00000170;
        private const long CKR_STATE_UNSAVEABLE = 0x00000180;
        /// <summary>
        /// This is what a second C_Initialize in the same process returns under PKCS#11.
        /// </summary>
        private const long CKR_CRYPTOKI_NOT_INITIALIZED = 0x00000190;
        private const long CKR_CRYPTOKI_ALREADY_INITIALIZED = 0x00000191;
        private const long CKR_MUTEX_BAD = 0x000001A0;
        private const long CKR_MUTEX_NOT_LOCKED = 0x000001A1;

        /// <summary>
        /// RetError matches only this exact base value; other vendor codes such as 0x80000001 fall
        /// to its default branch.
        /// </summary>
        private const long CKR_VENDOR_DEFINED = 0x80000000;
        #endregion
        #region "CKF"
        /* CKF_LIBRARY_CANT_CREATE_OS_THREADS is new for v2.01 */
        private const long CKF_LIBRARY_CANT_CREATE_OS_THREADS = 0x00000001;

        /// <summary>
        /// These are bits of the flags word in the initialization arguments that C_Initialize may
        /// receive; GetAllReader passes no such arguments.
        /// </summary>
        private const long CKF_OS_LOCKING_OK = 0x00000002;

        /// <summary>
        /// Several constants here equal 1 because each is a value for a different parameter field,
        /// so the equal values never meet in one field.
        /// </summary>
        private const long CKF_DONT_BLOCK = 1;
        private const long CKG_MGF1_SHA1 = 1;
        private const long CKZ_DATA_SPECIFIED = 1;
        private const long CKP_PKCS5_PBKD2_HMAC_SHA1 = 1;

        /// <summary>
        /// This is also 1 for the same reason: it is used only in its own salt source field.
        /// </summary>
        private const long CKZ_SALT_SPECIFIED = 1;

        #endregion
        #region "Var Global"
        /// <summary>
        /// Holds the trimmed description of each slot, one entry per slot ID, including slots whose
        /// session or token read fails; GetAllReader replaces the list on each call.
        /// </summary>
        public List<string> m_AllReader;
        /// <summary>
        /// Logout closes whatever handle is stored here; GetAllReader works with its own local
        /// session handle and does not change this field.
        /// </summary>
        public uint m_hSession = 0;
        /// <summary>
        /// Shared by every method, so it holds whichever native result was stored most recently,
        /// and RetError can name it.
        /// </summary>
        private long rv;
        /// <summary>
        /// Keeps the module handle that LoadLibrary returned, or 0 when loading failed.
        /// </summary>
        int PKCSLibMod;
        /// <summary>
        /// Logout uses this as an index into m_slotList, not as a slot ID itself.
        /// </summary>
        public int m_currentSlotID;
        /// <summary>
        /// Slot IDs as reported by C_GetSlotList; within this class GetAllReader fills it, and
        /// before that it is null.
        /// </summary>
        public int[] m_slotList;
        public PKCS11Lib_v4.CK_TOKEN_INFO TokenInfo;
        System.Diagnostics.Process pProcess = new System.Diagnostics.Process();

        public IntPtr hProv = IntPtr.Zero;
        public IntPtr hHash = IntPtr.Zero;
        public IntPtr hKey = IntPtr.Zero;
        #endregion
        #region "function GetAllReader"
        /// <summary>
        /// Returns the trimmed serial numbers of the tokens found in the slots and, as a side
        /// effect, refills m_AllReader and m_slotList. Every failure returns the list built so far,
        /// which is empty when the library cannot be loaded or reports no slots.
        /// </summary>
        public List<string> GetAllReader()
        {
            // pulCount is both input and output: it gives the capacity offered to C_GetSlotList
            // and receives the number of slots back.
            UInt32 pulCount = 0;
            UInt32 slotBuffer = 0;
            // Resetting here means a failed call leaves m_AllReader empty or partly filled rather
            // than holding the previous results.
            m_AllReader = new List<String>();
            List<string> lstListSerialReader = new List<string>();
            // LoadLibrary gives 0 when the DLL named by PKCS11Lib_v4.pkcs11lib cannot be loaded;
            // in that case the method returns an empty list and m_AllReader stays empty too.
            if ((PKCSLibMod = LoadLibrary(PKCS11Lib_v4.pkcs11lib)) == 0)
            {
                return lstListSerialReader;
            }

            // Under PKCS#11 a null argument tells the library that it will not be called from
            // several threads at once and supplies no locking callbacks. The result goes into rv
            // and is replaced by the next call, so a CKR_CRYPTOKI_ALREADY_INITIALIZED from a
            // repeated GetAllReader does not stop the method.
            rv = PKCS11Lib_v4.C_Initialize(IntPtr.Zero);
            
            // false asks for every slot, with or without a token. Only pulCount is read after this
            // call, and it becomes the size of the ID array below, for example 3 for three
            // readers.
            rv = PKCS11Lib_v4.C_GetSlotList(false, ref slotBuffer, ref pulCount);            
            // When no slots are reported, the method returns an empty list before any session is
            // opened.
            if (pulCount == 0)
            {
                return lstListSerialReader;
            }
            try
            {
                // The array is sized from the first count and handed to the second call, which
                // receives pulCount by ref and may lower it; the loop below uses the updated
                // count.
                m_slotList = new int[pulCount] ;
                // Pinning keeps the array at one address while the native call writes the slot IDs
                // into it; once the handle is freed, the IDs remain in m_slotList as ordinary
                // managed data.
                GCHandle hListSlot = GCHandle.Alloc(m_slotList, GCHandleType.Pinned);
                IntPtr pListSlot = hListSlot.AddrOfPinnedObject();
                rv = PKCS11Lib_v4.C_GetSlotList(false, pListSlot, ref pulCount);
                hListSlot.Free();
                // A failed second listing returns the still-empty serial list, while m_slotList
                // keeps the freshly allocated array.
                if (rv != PKCS11Lib_v4.CKR_OK) 
                {
                    return lstListSerialReader;
                } 
                // One 640-byte unmanaged buffer serves every slot's C_GetSlotInfo call, and each
                // result is copied out of it before the next call writes over it.
                IntPtr SlotInfo = Marshal.AllocHGlobal(640);
                for (uint i = 0; i < pulCount; i++)
                {
                    rv = PKCS11Lib_v4.C_GetSlotInfo((uint)m_slotList[i], SlotInfo);

                    // Marshal.PtrToStructure copies the native slot information into a managed
                    // CK_SLOT_INFO, and only its slotDescription is kept.
                    string strSlot = ((PKCS11Lib_v4.CK_SLOT_INFO)Marshal.PtrToStructure(SlotInfo, typeof(PKCS11Lib_v4.CK_SLOT_INFO))).slotDescription ;
                    // PKCS#11 pads fixed-length text fields with spaces, which TrimEnd removes;
                    // the description is added before, and regardless of, the session and token
                    // results below.
                    m_AllReader.Add(strSlot.TrimEnd());
                    
                    uint hSession = 0;
                    // The read/write serial session is opened only to read token data, and its
                    // handle stays in the local hSession. A slot without a token or with an
                    // unusable one fails here and adds no serial number.
                    rv = PKCS11Lib_v4.C_OpenSession((uint)m_slotList[i], PKCS11Lib_v4.CKF_SERIAL_SESSION | PKCS11Lib_v4.CKF_RW_SESSION, IntPtr.Zero, IntPtr.Zero,out hSession);                 
                    if (rv == PKCS11Lib_v4.CKR_OK)
                    {                  
                        //Get information about the token
                        IntPtr pTokenInfo = Marshal.AllocHGlobal(640);
                        // The same 640-byte size is used for the token information buffer, which
                        // is allocated and freed again for each slot.
                        rv = PKCS11Lib_v4.C_GetTokenInfo((uint)m_slotList[i], pTokenInfo);
                        // On failure the session is closed and the buffer freed here, because
                        // continue skips the close calls at the end of the loop body.
                        if (rv != PKCS11Lib_v4.CKR_OK)
                        {                                 
                            PKCS11Lib_v4.C_CloseSession(hSession);
                            PKCS11Lib_v4.C_CloseAllSessions((uint)m_slotList[i]);
                            // Free tokenData
                            Marshal.FreeHGlobal(pTokenInfo); 
                            continue;
                        }
                        // The token information is copied into a managed struct before the
                        // unmanaged buffer is freed on the next line, so the copy stays usable
                        // afterwards.
                        PKCS11Lib_v4.CK_TOKEN_INFO tokenInfo = (PKCS11Lib_v4.CK_TOKEN_INFO)Marshal.PtrToStructure(pTokenInfo,typeof(PKCS11Lib_v4.CK_TOKEN_INFO));
                        Marshal.FreeHGlobal(pTokenInfo);
                        // serialNumber is a space-padded fixed field, and Trim removes padding on
                        // both ends. With readers A, B (no token) and C, m_AllReader gets three
                        // names and this list gets two serial numbers, so the two lists cannot be
                        // matched by index.
                        lstListSerialReader.Add(tokenInfo.serialNumber.Trim());
                    }
                    // Runs for every slot that reaches the end of the loop body, whether or not
                    // its session opened.
                    PKCS11Lib_v4.C_CloseSession(hSession);
                    // Under PKCS#11 this closes every session the application holds on that slot,
                    // including one stored in m_hSession, so calling GetAllReader while a session
                    // is in use on a listed slot ends that session.
                    PKCS11Lib_v4.C_CloseAllSessions((uint)m_slotList[i]);
                }
                // The slot information buffer is released once after the loop, not once per slot.
                Marshal.FreeHGlobal(SlotInfo);
                

                // The close calls do not store their results, so rv holds the last C_OpenSession
                // or C_GetTokenInfo result from the loop; both branches return the list built so
                // far.
                if (rv != PKCS11Lib_v4.CKR_OK)
                {
                    return lstListSerialReader;
                }
            }
            catch (System.OutOfMemoryException)
            {
                // An exception inside the try block returns the serial numbers gathered before it
                // was thrown, and m_AllReader keeps whatever descriptions were already added.
                return lstListSerialReader;
            }
            catch (System.InvalidOperationException)
            {
                return lstListSerialReader;
            }
            catch
            {
                // The untyped catch takes every remaining exception the same way, so no exception
                // leaves this try block; calls made before it, such as LoadLibrary and
                // C_Initialize, are not covered.
                return lstListSerialReader;
            }
            // Reached after a full pass over all slots; the list holds one serial number per slot
            // whose session and token read succeeded.
            return lstListSerialReader;
        }
        #endregion
        #region "function Logout"
        /// <summary>
        /// Closes m_hSession and then every session on the slot m_slotList[m_currentSlotID]; under
        /// PKCS#11, closing the last session with a token also ends its login. m_slotList must have
        /// been filled and m_currentSlotID must be a valid index into it, otherwise the array
        /// access throws.
        /// </summary>
        public bool Logout()
        {
            // The result of this close is not kept; if m_hSession belongs to the chosen slot, the
            // next call closes it in any case.
            PKCS11Lib_v4.C_CloseSession(this.m_hSession);
            // m_currentSlotID is used as an index, so 0 selects the first ID in m_slotList, not
            // slot ID 0.
            rv = PKCS11Lib_v4.C_CloseAllSessions((uint)this.m_slotList[this.m_currentSlotID]);
            // Only this second result decides the return value. It is compared with this class's
            // CKR_OK, which is 0, and stays in rv so RetError can name it.
            if (rv != CKR_OK)
            {
                return false;
            }
            return true;
        }
        #endregion
        #region "funciton RetError"
        /// <summary>
        /// Maps a PKCS#11 return code to the name of its constant; for example 0xA0 gives
        /// "CKR_PIN_INCORRECT". The parameter rv hides the field of the same name, so the method
        /// names the argument it is given, not the stored last result.
        /// </summary>
        public string RetError(long rv)
        {
            // A switch on long accepts the private long constants as case labels because they are
            // compile-time constants; a code with no case, such as 0x04 or 0x1B0, falls to the
            // default branch.
            switch (rv)
            {
                // Success is named like any error, so the method always returns a name and never
                // throws; callers check for "CKR_OK" or test the numeric code directly.
                case CKR_OK:
                    return "CKR_OK";

                case CKR_CANCEL:
                    return "CKR_CANCEL";

                case CKR_HOST_MEMORY:
                    return "CKR_HOST_MEMORY";

                case CKR_SLOT_ID_INVALID:
                    return "CKR_SLOT_ID_INVALID";

                case CKR_GENERAL_ERROR:
                    return "CKR_GENERAL_ERROR";

                case CKR_FUNCTION_FAILED:
                    return "CKR_FUNCTION_FAILED";

                case CKR_ARGUMENTS_BAD:
                    return "CKR_ARGUMENTS_BAD";

                case CKR_NO_EVENT:
                    return "CKR_NO_EVENT";

                case CKR_NEED_TO_CREATE_THREADS:
                    return "CKR_NEED_TO_CREATE_THREADS";

                case CKR_CANT_LOCK:
                    return "CKR_CANT_LOCK";

                case CKR_ATTRIBUTE_READ_ONLY:
                    return "CKR_ATTRIBUTE_READ_ONLY";

                case CKR_ATTRIBUTE_SENSITIVE:
                    return "CKR_ATTRIBUTE_SENSITIVE";

                case CKR_ATTRIBUTE_TYPE_INVALID:
                    return "CKR_ATTRIBUTE_TYPE_INVALID";

                case CKR_ATTRIBUTE_VALUE_INVALID:
                    return "CKR_ATTRIBUTE_VALUE_INVALID";

                case CKR_DATA_INVALID:
                    return "CKR_DATA_INVALID";

                case CKR_DATA_LEN_RANGE:
                    return "CKR_DATA_LEN_RANGE";

                case CKR_DEVICE_ERROR:
                    return "CKR_DEVICE_ERROR";

                case CKR_DEVICE_MEMORY:
                    return "CKR_DEVICE_MEMORY";

                case CKR_DEVICE_REMOVED:
                    return "CKR_DEVICE_REMOVED";

                case CKR_ENCRYPTED_DATA_INVALID:
                    return "CKR_ENCRYPTED_DATA_INVALID";

                case CKR_ENCRYPTED_DATA_LEN_RANGE:
                    return "CKR_ENCRYPTED_DATA_LEN_RANGE";

                case CKR_FUNCTION_CANCELED:
                    return "CKR_FUNCTION_CANCELED";

                case CKR_FUNCTION_NOT_PARALLEL:
                    return "CKR_FUNCTION_NOT_PARALLEL";

                case CKR_FUNCTION_NOT_SUPPORTED:
                    return "CKR_FUNCTION_NOT_SUPPORTED";

                case CKR_KEY_HANDLE_INVALID:
                    return "CKR_KEY_HANDLE_INVALID";

                case CKR_KEY_SIZE_RANGE:
                    return "CKR_KEY_SIZE_RANGE";

                case CKR_KEY_TYPE_INCONSISTENT:
                    return "CKR_KEY_TYPE_INCONSISTENT";

                case CKR_KEY_NOT_NEEDED:
                    return "CKR_KEY_NOT_NEEDED";

                case CKR_KEY_CHANGED:
                    return "CKR_KEY_CHANGED";

                case CKR_KEY_NEEDED:
                    return "CKR_KEY_NEEDED";

                case CKR_KEY_INDIGESTIBLE:
                    return "CKR_KEY_INDIGESTIBLE";

                case CKR_KEY_FUNCTION_NOT_PERMITTED:
                    return "CKR_KEY_FUNCTION_NOT_PERMITTED";

                case CKR_KEY_NOT_WRAPPABLE:
                    return "CKR_KEY_NOT_WRAPPABLE";

                case CKR_KEY_UNEXTRACTABLE:
                    return "CKR_KEY_UNEXTRACTABLE";

                case CKR_MECHANISM_INVALID:
                    return "CKR_MECHANISM_INVALID";

                case CKR_MECHANISM_PARAM_INVALID:
                    return "CKR_MECHANISM_PARAM_INVALID";

                case CKR_OBJECT_HANDLE_INVALID:
                    return "CKR_OBJECT_HANDLE_INVALID";

                case CKR_OPERATION_ACTIVE:
                    return "CKR_OPERATION_ACTIVE";

                case CKR_OPERATION_NOT_INITIALIZED:
                    return "CKR_OPERATION_NOT_INITIALIZED";

                case CKR_PIN_INCORRECT:
                    return "CKR_PIN_INCORRECT";

                case CKR_PIN_INVALID:
                    return "CKR_PIN_INVALID";

                case CKR_PIN_LEN_RANGE:
                    return "CKR_PIN_LEN_RANGE";

                case CKR_PIN_EXPIRED:
                    return "CKR_PIN_EXPIRED";

                case CKR_PIN_LOCKED:
                    return "CKR_PIN_LOCKED";

                case CKR_SESSION_CLOSED:
                    return "CKR_SESSION_CLOSED";

                case CKR_SESSION_COUNT:
                    return "CKR_SESSION_COUNT";

                case CKR_SESSION_HANDLE_INVALID:
                    return "CKR_SESSION_HANDLE_INVALID";

                case CKR_SESSION_PARALLEL_NOT_SUPPORTED:
                    return "CKR_SESSION_PARALLEL_NOT_SUPPORTED";

                case CKR_SESSION_READ_ONLY:
                    return "CKR_SESSION_READ_ONLY";

                case CKR_SESSION_EXISTS:
                    return "CKR_SESSION_EXISTS";

                case CKR_SESSION_READ_ONLY_EXISTS:
                    return "CKR_SESSION_READ_ONLY_EXISTS";

                case CKR_SESSION_READ_WRITE_SO_EXISTS:
                    return "CKR_SESSION_READ_WRITE_SO_EXISTS";

                case CKR_SIGNATURE_INVALID:
                    return "CKR_SIGNATURE_INVALID";

                case CKR_SIGNATURE_LEN_RANGE:
                    return "CKR_SIGNATURE_LEN_RANGE";

                case CKR_TEMPLATE_INCOMPLETE:
                    return "CKR_TEMPLATE_INCOMPLETE";

                case CKR_TEMPLATE_INCONSISTENT:
                    return "CKR_TEMPLATE_INCONSISTENT";

                case CKR_TOKEN_NOT_PRESENT:
                    return "CKR_TOKEN_NOT_PRESENT";
                
                case CKR_TOKEN_NOT_RECOGNIZED:
                    return "CKR_TOKEN_NOT_RECOGNIZED";

                case CKR_TOKEN_WRITE_PROTECTED:
                    return "CKR_TOKEN_WRITE_PROTECTED";

                case CKR_UNWRAPPING_KEY_HANDLE_INVALID:
                    return "CKR_UNWRAPPING_KEY_HANDLE_INVALID";

                case CKR_UNWRAPPING_KEY_SIZE_RANGE:
                    return "CKR_UNWRAPPING_KEY_SIZE_RANGE";

                case CKR_UNWRAPPING_KEY_TYPE_INCONSISTENT:
                    return "CKR_UNWRAPPING_KEY_TYPE_INCONSISTENT";

                case CKR_USER_ALREADY_LOGGED_IN:
                    return "CKR_USER_ALREADY_LOGGED_IN";

                case CKR_USER_NOT_LOGGED_IN:
                    return "CKR_USER_NOT_LOGGED_IN";

                case CKR_USER_PIN_NOT_INITIALIZED:
                    return "CKR_USER_PIN_NOT_INITIALIZED";

                case CKR_USER_TYPE_INVALID:
                    return "CKR_USER_TYPE_INVALID";

                case CKR_USER_ANOTHER_ALREADY_LOGGED_IN:
                    return "CKR_USER_ANOTHER_ALREADY_LOGGED_IN";

                case CKR_USER_TOO_MANY_TYPES:
                    return "CKR_USER_TOO_MANY_TYPES";

                case CKR_WRAPPED_KEY_INVALID:
                    return "CKR_WRAPPED_KEY_INVALID";

                case CKR_WRAPPED_KEY_LEN_RANGE:
                    return "CKR_WRAPPED_KEY_LEN_RANGE";

                case CKR_WRAPPING_KEY_HANDLE_INVALID:
                    return "CKR_WRAPPING_KEY_HANDLE_INVALID";

                case CKR_WRAPPING_KEY_SIZE_RANGE:
                    return "CKR_WRAPPING_KEY_SIZE_RANGE";

                case CKR_WRAPPING_KEY_TYPE_INCONSISTENT:
                    return "CKR_WRAPPING_KEY_TYPE_INCONSISTENT";

                case CKR_RANDOM_SEED_NOT_SUPPORTED:
                    return "CKR_RANDOM_SEED_NOT_SUPPORTED";

                case CKR_RANDOM_NO_RNG:
                    return "CKR_RANDOM_NO_RNG";

                case CKR_BUFFER_TOO_SMALL:
                    return "CKR_BUFFER_TOO_SMALL";

                case CKR_SAVED_STATE_INVALID:
                    return "CKR_SAVED_STATE_INVALID";

                case CKR_INFORMATION_SENSITIVE:
                    return "CKR_INFORMATION_SENSITIVE";

                case CKR_STATE_UNSAVEABLE:
                    return "CKR_STATE_UNSAVEABLE";

                case CKR_CRYPTOKI_NOT_INITIALIZED:
                    return "CKR_CRYPTOKI_NOT_INITIALIZED";

                case CKR_CRYPTOKI_ALREADY_INITIALIZED:
                    return "CKR_CRYPTOKI_ALREADY_INITIALIZED";

                case CKR_MUTEX_BAD:
                    return "CKR_MUTEX_BAD";

                case CKR_MUTEX_NOT_LOCKED:
                    return "CKR_MUTEX_NOT_LOCKED";

                // Only the exact base value 0x80000000 matches this case.
                case CKR_VENDOR_DEFINED:
                    return "CKR_VENDOR_DEFINED";

                default:
                    // Callers that compare against this result must use the exact string returned
                    // here.
                    return "UNKNOW_ERROR";
            }
        }

        #endregion
        #region "function FReadByteArrayFrmFile"
        /// <summary>
        /// Compares two arrays by length first and then byte by byte, stopping at the first
        /// difference; {1,2,3} and {1,2,4} differ at index 2 and give false, while two empty arrays
        /// give true. A null argument throws NullReferenceException on the Length read.
        /// </summary>
        static bool ByteArrayCompare(byte[] a1, byte[] a2)
        {
            if (a1.Length != a2.Length)
                return false;
            // Because the loop returns at the first mismatch, the running time depends on where
            // the arrays first differ.
            for (int i = 0; i < a1.Length; i++)
                if (a1[i] != a2[i])
                    return false;
            return true;
        }
        /// <summary>
        /// Reads an entire file into a byte array. FileMode.Open throws FileNotFoundException when
        /// the path does not exist, and the exception passes to the caller.
        /// </summary>
        byte[] ReadByteArrayFromFile(string filename)
        {
            //Open the stream and read it back.
            using FileStream fs = new FileStream(filename, FileMode.Open, FileAccess.Read);
            // The reader wraps the stream opened above and is not disposed on its own; the using
            // declaration closes the stream when the method exits, also on an exception.
            BinaryReader br = new BinaryReader(fs);
            // The length comes from a separate FileInfo lookup on the same path rather than from
            // the stream, and the cast to int limits the read to lengths that fit in an int.
            long numBytes = new FileInfo(filename).Length;
            // ReadBytes returns fewer bytes than asked for only when the stream ends first, so a
            // file that shrinks between the length lookup and the read gives a shorter array.
            Byte[] buff = br.ReadBytes((int)numBytes);
            // Closing here and again at the end of the using scope does no harm, because closing
            // an already closed FileStream does not throw.
            fs.Close();
            return buff;
        }
        #endregion
        #region HexStringToByteArray
        /// <summary>
        /// Parses text made of two hex digits per byte, upper or lower case, into bytes in the same
        /// order; "0A1F" gives {0x0A, 0x1F}, and an empty string gives an empty array. A null
        /// argument throws on the Length read.
        /// </summary>
        public byte[] HexStringToByteArray(string Hex)
        {
            int numberChars = Hex.Length;
            // Integer division rounds down, so 3 characters give a 1-byte array; the loop then
            // still reaches i = 2, where Substring(2, 2) runs past the end and throws
            // ArgumentOutOfRangeException.
            byte[] bytes = new byte[numberChars / 2];
            // Each pass consumes two characters and fills slot i / 2; Convert.ToByte with base 16
            // throws FormatException when a pair holds a character that is not a hex digit.
            for (int i = 0; i < numberChars; i += 2)
                bytes[i / 2] = Convert.ToByte(Hex.Substring(i, 2), 16);
            // Every byte has been written by the loop when it ends, so a string of even length
            // never leaves a zero byte that was not parsed from the text.
            return bytes;
        }
        #endregion

    }
}
