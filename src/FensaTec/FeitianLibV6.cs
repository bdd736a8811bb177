/*
 * Wraps a native PKCS#11 library for a class that lists smart-card readers and the tokens in them.
 * GetAllReader loads the library, initializes it, asks for the slot list, and then, for each slot,
 * reads the slot description and probes for a token by opening a session and reading the token
 * info. It stores reader names and slot IDs on the instance but returns token serial numbers, so
 * the two lists can differ. Logout depends on that stored slot list and on a current slot index
 * set by other code. The other helpers map PKCS#11 return codes to names, compare byte arrays,
 * read a file into memory and parse hex text.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Runtime.InteropServices;
using System.Windows.Forms;

namespace FensaTec
{
    /// <summary>
    /// Instances carry state between calls: the slot IDs and reader names from the last
    /// GetAllReader, the last return code, and the session and slot index that Logout closes.
    /// </summary>
    public class FeitianLibV6
    {
        /// <summary>
        /// Session handle that Logout closes. GetAllReader opens and closes its own local handles
        /// and never assigns this field.
        /// </summary>
        public UInt32 m_hSession = 0;
        /// <summary>
        /// Reader names from the last GetAllReader call, one per slot whose info was read. It is
        /// replaced by a new list on each call, and stays null until the first call.
        /// </summary>
        public List<string> m_AllReader = null;
        /// <summary>
        /// Index into m_slotList, not a slot ID. Logout reads m_slotList at this index, so it must
        /// stay within the range of the last slot list.
        /// </summary>
        public Int32 m_currentSlotID;
        /// <summary>
        /// Public token info slot for callers. GetAllReader reads token info into a local variable
        /// and does not write here.
        /// </summary>
        public PKCS11Lib_v6.CK_TOKEN_INFO TokenInfo;

        /// <summary>
        /// C-style names for bool literals, so calls such as C_GetSlotList(FALSE, ...) read like
        /// the C API.
        /// </summary>
        public const bool FALSE = false;
        public const bool TRUE = true;

        /// <summary>
        /// Being a const of type object, it can only hold null.
        /// </summary>
        public const Object NULL_PTR = null;
        /// <summary>
        /// Stored as a signed long, so it is -1 here, not the all-ones unsigned value a native API
        /// would see.
        /// </summary>
        public const long CK_UNAVAILABLE_INFORMATION = (-1);
        public const long CK_EFFECTIVELY_INFINITE = 0;
        public const long CK_INVALID_HANDLE = 0;
        public const long CKN_SURRENDER = 0;
        /// <summary>
        /// Return code of the most recent PKCS#11 call. Each call overwrites it, so after a loop it
        /// holds only the last call's result.
        /// </summary>
        private long rv = 0;

        /// <summary>
        /// Module handle returned by LoadLibrary. A value of 0 means loading failed, and
        /// GetAllReader then stops before touching the library.
        /// </summary>
        private int PKCSLibMod;
        /// <summary>
        /// Slot IDs from the last successful GetAllReader, filled by the native call. It stays
        /// unchanged when GetAllReader returns early, before the slot count is known to be
        /// non-zero.
        /// </summary>
        public int[] m_slotList;
        /// <summary>
        /// Slot flag bits, tested against a slot info flags word. They overlap numerically with the
        /// token flags below, because each set belongs to a different flags field.
        /// </summary>
        public const long CKF_TOKEN_PRESENT = 0x00000001;
        public const long CKF_REMOVABLE_DEVICE = 0x00000002;
        public const long CKF_HW_SLOT = 0x00000004;
        /// <summary>
        /// Token flag bits from a token info flags word. CKF_RNG equals CKF_TOKEN_PRESENT, but the
        /// two are never read from the same field.
        /// </summary>
        public const long CKF_RNG = 0x00000001;
        public const long CKF_WRITE_PROTECTED = 0x00000002;
        public const long CKF_LOGIN_REQUIRED = 0x00000004;
        public const long CKF_USER_PIN_INITIALIZED = 0x00000008;
        public const long CKF_RESTORE_KEY_NOT_NEEDED = 0x00000020;
        public const long CKF_CLOCK_ON_TOKEN = 0x00000040;
        public const long CKF_PROTECTED_AUTHENTICATION_PATH = 0x00000100;
        public const long CKF_DUAL_CRYPTO_OPERATIONS = 0x00000200;
        /// <summary>
        /// More token flags, covering PIN counters and lock states. The user and SO PIN bits take
        /// separate nibbles, so a single mask test tells them apart.
        /// </summary>
        private const long CKF_TOKEN_INITIALIZED = 0x00000400;
        private const long CKF_SECONDARY_AUTHENTICATION = 0x00000800;
        private const long CKF_USER_PIN_COUNT_LOW = 0x00010000;
        private const long CKF_USER_PIN_FINAL_TRY = 0x00020000;
        private const long CKF_USER_PIN_LOCKED = 0x00040000;
        private const long CKF_USER_PIN_TO_BE_CHANGED = 0x00080000;
        private const long CKF_SO_PIN_COUNT_LOW = 0x00100000;
        private const long CKF_SO_PIN_FINAL_TRY = 0x00200000;
        private const long CKF_SO_PIN_LOCKED = 0x00400000;
        private const long CKF_SO_PIN_TO_BE_CHANGED = 0x00800000;
        /// <summary>
        /// Native handles stored as pointer-sized integers (nint), so they match the platform's
        /// word size.
        /// </summary>
        public nint hProv;
        public nint hHash;
        public nint hKey;
        //        /* SessionInfo */
        private const long CKU_SO = 0;
        /// <summary>
        /// User types passed to login, 0 for the security officer and 1 for the normal user.
        /// </summary>
        private const long CKU_USER = 1;
        /// <summary>
        /// Session state values, numbered 0 to 4, which tell read-only sessions from read/write
        /// ones and public sessions from logged-in ones.
        /// </summary>
        private const long CKS_RO_PUBLIC_SESSION = 0;
        private const long CKS_RO_USER_FUNCTIONS = 1;
        private const long CKS_RW_PUBLIC_SESSION = 2;
        private const long CKS_RW_USER_FUNCTIONS = 3;
        private const long CKS_RW_SO_FUNCTIONS = 4;
        /// <summary>
        /// Session flags used when opening a session. GetAllReader passes the matching PKCS11Lib_v6
        /// constants rather than these copies.
        /// </summary>
        private const long CKF_RW_SESSION = 0x00000002;
        private const long CKF_SERIAL_SESSION = 0x00000004;

        //OID
        private const long CKO_DATA = 0;
        /// <summary>
        /// Object class values used with the class attribute in search templates.
        /// </summary>
        private const long CKO_CERTIFICATE = 1;
        private const long CKO_PUBLIC_KEY = 2;
        private const long CKO_PRIVATE_KEY = 3;
        private const long CKO_SECRET_KEY = 4;
        private const long CKO_HW_FEATURE = 5;
        /// <summary>
        /// 0x80000000 is a positive long here. It fits the native unsigned 32-bit range, but it
        /// would be negative if narrowed to int.
        /// </summary>
        private const long CKO_VENDOR_DEFINED = 0x80000000;

        //CKH
        private const long CKH_MONOTONIC_COUNTER = 1;
        private const long CKH_CLOCK = 2;
        private const long CKH_VENDOR_DEFINED = 0x80000000;

        //CKKey
        private const long CKK_RSA = 00;
        /// <summary>
        /// Key type codes. CKK_RSA is written as 00, which is a plain zero.
        /// </summary>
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
        /// CAST128 is an alias of CAST5 and shares the value 0x18, so a switch over key types
        /// cannot list both.
        /// </summary>
        private const long CKK_CAST128 = 0x00000018;
        private const long CKK_RC5 = 0x00000019;
        private const long CKK_IDEA = 0x0000001A;
        private const long CKK_SKIPJACK = 0x0000001B;
        private const long CKK_BATON = 0x0000001C;
        private const long CKK_JUNIPER = 0x0000001D;
        private const long CKK_CDMF = 0x0000001E;
        private const long CKK_VENDOR_DEFINED = 0x80000000;

        //CKC
        private const long CKC_X_509 = 0x00000000;
        /// <summary>
        /// Certificate type codes, used with the certificate type attribute.
        /// </summary>
        private const long CKC_X_509_ATTR_CERT = 0x00000001;
        private const long CKC_VENDOR_DEFINED = 0x80000000;

        //CKA
        private const long CKA_CLASS = 0x00000000;
        /// <summary>
        /// Attribute type codes for object templates. The standard range ends below
        /// CKA_VENDOR_DEFINED, and the last two entries sit in the vendor range above it.
        /// </summary>
        private const long CKA_TOKEN = 0x00000001;
        private const long CKA_PRIVATE = 0x00000002;
        private const long CKA_LABEL = 0x00000003;
        private const long CKA_APPLICATION = 0x00000010;
        private const long CKA_VALUE = 0x00000011;
        private const long CKA_OBJECT_ID = 0x00000012;
        private const long CKA_CERTIFICATE_TYPE = 0x00000080;
        private const long CKA_ISSUER = 0x00000081;
        private const long CKA_SERIAL_NUMBER = 0x00000082;
        private const long CKA_AC_ISSUER = 0x00000083;
        private const long CKA_OWNER = 0x00000084;
        private const long CKA_ATTR_TYPES = 0x00000085;
        private const long CKA_TRUSTED = 0x00000086;
        private const long CKA_KEY_TYPE = 0x00000100;
        private const long CKA_SUBJECT = 0x00000101;
        private const long CKA_ID = 0x00000102;
        private const long CKA_SENSITIVE = 0x00000103;
        private const long CKA_ENCRYPT = 0x00000104;
        private const long CKA_DECRYPT = 0x00000105;
        private const long CKA_WRAP = 0x00000106;
        private const long CKA_UNWRAP = 0x00000107;
        private const long CKA_SIGN = 0x00000108;
        private const long CKA_SIGN_RECOVER = 0x00000109;
        private const long CKA_VERIFY = 0x0000010A;
        private const long CKA_VERIFY_RECOVER = 0x0000010B;
        private const long CKA_DERIVE = 0x0000010C;
        private const long CKA_START_DATE = 0x00000110;
        private const long CKA_END_DATE = 0x00000111;
        private const long CKA_MODULUS = 0x00000120;
        private const long CKA_MODULUS_BITS = 0x00000121;
        private const long CKA_PUBLIC_EXPONENT = 0x00000122;
        private const long CKA_PRIVATE_EXPONENT = 0x00000123;
        private const long CKA_PRIME_1 = 0x00000124;
        private const long CKA_PRIME_2 = 0x00000125;
        private const long CKA_EXPONENT_1 = 0x00000126;
        private const long CKA_EXPONENT_2 = 0x00000127;
        private const long CKA_COEFFICIENT = 0x00000128;
        private const long CKA_PRIME = 0x00000130;
        private const long CKA_SUBPRIME = 0x00000131;
        private const long CKA_BASE = 0x00000132;
        private const long CKA_VALUE_BITS = 0x00000160;
        private const long CKA_VALUE_LEN = 0x00000161;
        private const long CKA_EXTRACTABLE = 0x00000162;
        private const long CKA_LOCAL = 0x00000163;
        private const long CKA_NEVER_EXTRACTABLE = 0x00000164;
        private const long CKA_ALWAYS_SENSITIVE = 0x00000165;
        private const long CKA_KEY_GEN_MECHANISM = 0x00000166;
        private const long CKA_MODIFIABLE = 0x00000170;
        private const long CKA_ECDSA_PARAMS = 0x00000180;
        private const long CKA_EC_POINT = 0x00000181;
        private const long CKA_SECONDARY_AUTH = 0x00000200;
        private const long CKA_AUTH_PIN_FLAGS = 0x00000201;
        private const long CKA_HW_FEATURE_TYPE = 0x00000300;
        private const long CKA_RESET_ON_INIT = 0x00000301;
        private const long CKA_HAS_RESET = 0x00000302;
        private const long CKA_VENDOR_DEFINED = 0x80000000;
        /// <summary>
        /// These vendor attribute values are CKA_VENDOR_DEFINED plus 1 and plus 2. For example,
        /// 0x80000000 + 2 gives 0x80000002 for CKA_KEY_ID.
        /// </summary>
        private const long CKA_OBJECT_INDEX = 0x80000001;
        private const long CKA_KEY_ID = 0x80000002;

        //CKRSA
        //Mecnisms
        private const long CKM_RSA_PKCS_KEY_PAIR_GEN = 0x00000000;
        /// <summary>
        /// RSA mechanism codes. Each family below takes its own block of hex values, and the
        /// numbering groups key generation first, then the cipher modes.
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

        //CKDSA
        //Mecnisms
        private const long CKM_DSA_KEY_PAIR_GEN = 0x00000010;
        /// <summary>
        /// DSA mechanisms follow the same layout: key generation at 0x10, then the raw and SHA-1
        /// signing variants.
        /// </summary>
        private const long CKM_DSA = 0x00000011;
        private const long CKM_DSA_SHA1 = 0x00000012;

        // CKDH
        // Mecnisms
        private const long CKM_DH_PKCS_KEY_PAIR_GEN = 0x00000020;
        private const long CKM_DH_PKCS_DERIVE = 0x00000021;

        //CKRC2
        //Mecnisms
        private const long CKM_RC2_KEY_GEN = 0x00000100;
        private const long CKM_RC2_ECB = 0x00000101;
        private const long CKM_RC2_CBC = 0x00000102;
        private const long CKM_RC2_MAC = 0x00000103;
        private const long CKM_RC2_MAC_GENERAL = 0x00000104;
        private const long CKM_RC2_CBC_PAD = 0x00000105;

        //CKRC4
        //Mecnisms
        private const long CKM_RC4_KEY_GEN = 0x00000110;
        private const long CKM_RC4 = 0x00000111;

        //CKDES
        //Mecnisms
        private const long CKM_DES_KEY_GEN = 0x00000120;
        private const long CKM_DES_ECB = 0x00000121;
        private const long CKM_DES_CBC = 0x00000122;
        private const long CKM_DES_MAC = 0x00000123;
        private const long CKM_DES_MAC_GENERAL = 0x00000124;
        private const long CKM_DES_CBC_PAD = 0x00000125;

        // DES2
        // Mecnisms
        private const long CKM_DES2_KEY_GEN = 0x00000130;

        // DES3 
        // Mecnisms
        private const long CKM_DES3_KEY_GEN = 0x00000131;
        private const long CKM_DES3_ECB = 0x00000132;
        private const long CKM_DES3_CBC = 0x00000133;
        private const long CKM_DES3_MAC = 0x00000134;
        private const long CKM_DES3_MAC_GENERAL = 0x00000135;
        private const long CKM_DES3_CBC_PAD = 0x00000136;

        //CDMF
        // Mecnisms
        private const long CKM_CDMF_KEY_GEN = 0x00000140;
        private const long CKM_CDMF_ECB = 0x00000141;
        private const long CKM_CDMF_CBC = 0x00000142;
        private const long CKM_CDMF_MAC = 0x00000143;
        private const long CKM_CDMF_MAC_GENERAL = 0x00000144;
        private const long CKM_CDMF_CBC_PAD = 0x00000145;

        //CKMD2
        // Mecnisms
        private const long CKM_MD2 = 0x00000200;
        private const long CKM_MD2_HMAC = 0x00000201;
        private const long CKM_MD2_HMAC_GENERAL = 0x00000202;

        //CKMD5
        // Mecnisms
        private const long CKM_MD5 = 0x00000210;
        private const long CKM_MD5_HMAC = 0x00000211;
        private const long CKM_MD5_HMAC_GENERAL = 0x00000212;

        //CKSHA1
        //Mechanisms
        private const long CKM_SHA_1 = 0x00000220;
        private const long CKM_SHA_1_HMAC = 0x00000221;
        private const long CKM_SHA_1_HMAC_GENERAL = 0x00000222;

        //CKRIPEMD128
        //Mechanisms
        private const long CKM_RIPEMD128 = 0x00000230;
        private const long CKM_RIPEMD128_HMAC = 0x00000231;
        private const long CKM_RIPEMD128_HMAC_GENERAL = 0x00000232;

        //CKRIPEMD160
        private const long CKM_RIPEMD160 = 0x00000240;
        private const long CKM_RIPEMD160_HMAC = 0x00000241;
        private const long CKM_RIPEMD160_HMAC_GENERAL = 0x00000242;

        //CKCAST
        // Mechanisms
        private const long CKM_CAST_KEY_GEN = 0x00000300;
        private const long CKM_CAST_ECB = 0x00000301;
        private const long CKM_CAST_CBC = 0x00000302;
        private const long CKM_CAST_MAC = 0x00000303;
        private const long CKM_CAST_MAC_GENERAL = 0x00000304;
        private const long CKM_CAST_CBC_PAD = 0x00000305;

        //CKCAST3
        //Mechanisms
        private const long CKM_CAST3_KEY_GEN = 0x00000310;
        private const long CKM_CAST3_ECB = 0x00000311;
        private const long CKM_CAST3_CBC = 0x00000312;
        private const long CKM_CAST3_MAC = 0x00000313;
        private const long CKM_CAST3_MAC_GENERAL = 0x00000314;
        private const long CKM_CAST3_CBC_PAD = 0x00000315;

        //CKCAST5
        //Mechanisms
        private const long CKM_CAST5_KEY_GEN = 0x00000320;
        /// <summary>
        /// Each CAST128 mechanism constant repeats the CAST5 value on the line above it, so the two
        /// names are interchangeable.
        /// </summary>
        private const long CKM_CAST128_KEY_GEN = 0x00000320;
        private const long CKM_CAST5_ECB = 0x00000321;
        private const long CKM_CAST128_ECB = 0x00000321;
        private const long CKM_CAST5_CBC = 0x00000322;
        private const long CKM_CAST128_CBC = 0x00000322;
        private const long CKM_CAST5_MAC = 0x00000323;
        private const long CKM_CAST128_MAC = 0x00000323;
        private const long CKM_CAST5_MAC_GENERAL = 0x00000324;
        private const long CKM_CAST128_MAC_GENERAL = 0x00000324;
        private const long CKM_CAST5_CBC_PAD = 0x00000325;
        private const long CKM_CAST128_CBC_PAD = 0x00000325;

        //CKRC5
        //Mechanisms
        private const long CKM_RC5_KEY_GEN = 0x00000330;
        private const long CKM_RC5_ECB = 0x00000331;
        private const long CKM_RC5_CBC = 0x00000332;
        private const long CKM_RC5_MAC = 0x00000333;
        private const long CKM_RC5_MAC_GENERAL = 0x00000334;
        private const long CKM_RC5_CBC_PAD = 0x00000335;

        //CKIDEA
        //Mechanisms
        private const long CKM_IDEA_KEY_GEN = 0x00000340;
        private const long CKM_IDEA_ECB = 0x00000341;
        private const long CKM_IDEA_CBC = 0x00000342;
        private const long CKM_IDEA_MAC = 0x00000343;
        private const long CKM_IDEA_MAC_GENERAL = 0x00000344;
        private const long CKM_IDEA_CBC_PAD = 0x00000345;

        //CKGenericSecret
        private const long CKM_GENERIC_SECRET_KEY_GEN = 0x00000350;
        //CKConcatenate
        private const long CKM_CONCATENATE_BASE_AND_KEY = 0x00000360;
        private const long CKM_CONCATENATE_BASE_AND_DATA = 0x00000362;
        private const long CKM_CONCATENATE_DATA_AND_BASE = 0x00000363;
        private const long CKM_XOR_BASE_AND_DATA = 0x00000364;
        private const long CKM_EXTRACT_KEY_FROM_KEY = 0x00000365;

        //CKSSL3
        //Mechanisms
        private const long CKM_SSL3_PRE_MASTER_KEY_GEN = 0x00000370;
        private const long CKM_SSL3_MASTER_KEY_DERIVE = 0x00000371;
        private const long CKM_SSL3_KEY_AND_MAC_DERIVE = 0x00000372;
        private const long CKM_SSL3_MD5_MAC = 0x00000380;
        private const long CKM_SSL3_SHA1_MAC = 0x00000381;

        //CKDerive
        private const long CKM_MD5_KEY_DERIVATION = 0x00000390;
        private const long CKM_MD2_KEY_DERIVATION = 0x00000391;
        private const long CKM_SHA1_KEY_DERIVATION = 0x00000392;

        //CKPBE
        //Mechanisms
        private const long CKM_PBE_MD2_DES_CBC = 0x000003A0;
        private const long CKM_PBE_MD5_DES_CBC = 0x000003A1;
        private const long CKM_PBE_MD5_CAST_CBC = 0x000003A2;
        private const long CKM_PBE_MD5_CAST3_CBC = 0x000003A3;
        private const long CKM_PBE_MD5_CAST5_CBC = 0x000003A4;
        private const long CKM_PBE_MD5_CAST128_CBC = 0x000003A4;
        private const long CKM_PBE_SHA1_CAST5_CBC = 0x000003A5;
        private const long CKM_PBE_SHA1_CAST128_CBC = 0x000003A5;
        private const long CKM_PBE_SHA1_RC4_128 = 0x000003A6;
        private const long CKM_PBE_SHA1_RC4_40 = 0x000003A7;
        private const long CKM_PBE_SHA1_DES3_EDE_CBC = 0x000003A8;
        private const long CKM_PBE_SHA1_DES2_EDE_CBC = 0x000003A9;
        private const long CKM_PBE_SHA1_RC2_128_CBC = 0x000003AA;
        private const long CKM_PBE_SHA1_RC2_40_CBC = 0x000003AB;
        private const long CKM_PKCS5_PBKD2 = 0x000003B0;
        private const long CKM_PBA_SHA1_WITH_SHA1_HMAC = 0x000003C0;
        //CKKEY
        //Mechanisms
        private const long CKM_KEY_WRAP_LYNKS = 0x00000400;
        private const long CKM_KEY_WRAP_SET_OAEP = 0x00000401;

        //CKSkipJack
        //Mechanisms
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

        //CKKEA
        //Mechanisms
        private const long CKM_KEA_KEY_PAIR_GEN = 0x00001010;
        private const long CKM_KEA_KEY_DERIVE = 0x00001011;
        private const long CKM_FORTEZZA_TIMESTAMP = 0x00001020;

        //CKBaton
        //Mechanisms
        private const long CKM_BATON_KEY_GEN = 0x00001030;
        private const long CKM_BATON_ECB128 = 0x00001031;
        private const long CKM_BATON_ECB96 = 0x00001032;
        private const long CKM_BATON_CBC128 = 0x00001033;
        private const long CKM_BATON_COUNTER = 0x00001034;
        private const long CKM_BATON_SHUFFLE = 0x00001035;
        private const long CKM_BATON_WRAP = 0x00001036;

        //CKECDSA
        //Mechanisms
        private const long CKM_ECDSA_KEY_PAIR_GEN = 0x00001040;
        private const long CKM_ECDSA = 0x00001041;
        private const long CKM_ECDSA_SHA1 = 0x00001042;

        //CKJuniper
        //Mechanisms
        private const long CKM_JUNIPER_KEY_GEN = 0x00001060;
        private const long CKM_JUNIPER_ECB128 = 0x00001061;
        private const long CKM_JUNIPER_CBC128 = 0x00001062;
        private const long CKM_JUNIPER_COUNTER = 0x00001063;
        private const long CKM_JUNIPER_SHUFFLE = 0x00001064;
        private const long CKM_JUNIPER_WRAP = 0x00001065;

        //CKFasthash
        private const long CKM_FASTHASH = 0x00001070;

        //CKAES
        //Mechanisms
        private const long CKM_AES_KEY_GEN = 0x00001080;
        private const long CKM_AES_ECB = 0x00001081;
        private const long CKM_AES_CBC = 0x00001082;
        private const long CKM_AES_MAC = 0x00001083;
        private const long CKM_AES_MAC_GENERAL = 0x00001084;
        private const long CKM_AES_CBC_PAD = 0x00001085;

        //CKParameterGeneration
        //Mechanisms
        private const long CKM_DSA_PARAMETER_GEN = 0x00002000;
        private const long CKM_DH_PKCS_PARAMETER_GEN = 0x00002001;
        private const long CKM_X9_42_DH_PARAMETER_GEN = 0x00002002;

        /// <summary>
        /// Mechanism codes at or above this value belong to the vendor, so a range check against it
        /// tells vendor mechanisms from standard ones.
        /// </summary>
        private const long CKM_VENDOR_DEFINED = 0x80000000;

        
        /*
         *  MechanismInfo Flags
        */
        private const long CKF_HW = 0x00000001;
        /// <summary>
        /// Mechanism info capability bits. A mechanism may set several at once, for example encrypt
        /// | decrypt = 0x100 | 0x200 = 0x300.
        /// </summary>
        private const long CKF_ENCRYPT = 0x00000100;
        private const long CKF_DECRYPT = 0x00000200;
        private const long CKF_DIGEST = 0x00000400;
        private const long CKF_SIGN = 0x00000800;
        private const long CKF_SIGN_RECOVER = 0x00001000;
        private const long CKF_VERIFY = 0x00002000;
        private const long CKF_VERIFY_RECOVER = 0x00004000;
        private const long CKF_GENERATE = 0x00008000;
        private const long CKF_GENERATE_KEY_PAIR = 0x00010000;
        private const long CKF_WRAP = 0x00020000;
        private const long CKF_UNWRAP = 0x00040000;
        private const long CKF_DERIVE = 0x00080000;
        private const long CKF_EXTENSION = 0x80000000;//FALSE for this version

        /// <summary>
        /// Return value codes. RetError uses the same numbers as literal switch cases, so the two
        /// lists must change together.
        /// </summary>
        private const long CKR_OK = 0x00000000;
        private const long CKR_CANCEL = 0x00000001;
        private const long CKR_HOST_MEMORY = 0x00000002;
        private const long CKR_SLOT_ID_INVALID = 0x00000003;
        private const long CKR_GENERAL_ERROR = 0x00000005;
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
        private const long CKR_FUNCTION_NOT_SUPPORTED = 0x00000054;
        private const long CKR_KEY_HANDLE_INVALID = 0x00000060;
        private const long CKR_KEY_SIZE_RANGE = 0x00000062;
        private const long CKR_KEY_TYPE_INCONSISTENT = 0x00000063;
        private const long CKR_KEY_NOT_NEEDED = 0x00000064;

        private const long CKR_KEY_CHANGED = 0x00000065;
        private const long CKR_KEY_NEEDED = 0x00000066;
        private const long CKR_KEY_INDIGESTIBLE = 0x00000067;
        private const long CKR_KEY_FUNCTION_NOT_PERMITTED = 0x00000068;
        private const long CKR_KEY_NOT_WRAPPABLE = 0x00000069;
        private const long CKR_KEY_UNEXTRACTABLE = 0x0000006A;
        private const long CKR_MECHANISM_INVALID = 0x00000070;
        private const long CKR_MECHANISM_PARAM_INVALID = 0x00000071;
        private const long CKR_OBJECT_HANDLE_INVALID = 0x00000082;
        private const long CKR_OPERATION_ACTIVE = 0x00000090;
        private const long CKR_OPERATION_NOT_INITIALIZED = 0x00000091;
        private const long CKR_PIN_INCORRECT = 0x000000A0;
        private const long CKR_PIN_INVALID = 0x000000A1;
        private const long CKR_PIN_LEN_RANGE = 0x000000A2;
        private const long CKR_PIN_EXPIRED = 0x000000A3;
        private const long CKR_PIN_LOCKED = 0x000000A4;
        private const long CKR_SESSION_CLOSED = 0x000000B0;
        private const long CKR_SESSION_COUNT = 0x000000B1;
        private const long CKR_SESSION_HANDLE_INVALID = 0x000000B3;
        private const long CKR_SESSION_PARALLEL_NOT_SUPPORTED = 0x000000B4;
        private const long CKR_SESSION_READ_ONLY = 0x000000B5;
        private const long CKR_SESSION_EXISTS = 0x000000B6;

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
        private const long CKR_USER_ALREADY_LOGGED_IN = 0x00000100;
        private const long CKR_USER_NOT_LOGGED_IN = 0x00000101;
        private const long CKR_USER_PIN_NOT_INITIALIZED = 0x00000102;
        private const long CKR_USER_TYPE_INVALID = 0x00000103;
        private const long CKR_USER_ANOTHER_ALREADY_LOGGED_IN = 0x00000104;
        private const long CKR_USER_TOO_MANY_TYPES = 0x00000105;
        private const long CKR_WRAPPED_KEY_INVALID = 0x00000110;
        private const long CKR_WRAPPED_KEY_LEN_RANGE = 0x00000112;
        private const long CKR_WRAPPING_KEY_HANDLE_INVALID = 0x00000113;
        private const long CKR_WRAPPING_KEY_SIZE_RANGE = 0x00000114;
        private const long CKR_WRAPPING_KEY_TYPE_INCONSISTENT = 0x00000115;
        private const long CKR_RANDOM_SEED_NOT_SUPPORTED = 0x00000120;

        private const long CKR_RANDOM_NO_RNG = 0x00000121;

        private const long CKR_BUFFER_TOO_SMALL = 0x00000150;
        private const long CKR_SAVED_STATE_INVALID = 0x00000160;
        private const long CKR_INFORMATION_SENSITIVE = 0x00000170;
        private const long CKR_STATE_UNSAVEABLE = 0x00000180;

        private const long CKR_CRYPTOKI_NOT_INITIALIZED = 0x00000190;
        private const long CKR_CRYPTOKI_ALREADY_INITIALIZED = 0x00000191;
        private const long CKR_MUTEX_BAD = 0x000001A0;
        private const long CKR_MUTEX_NOT_LOCKED = 0x000001A1;

        /// <summary>
        /// GetAllReader compares results with PKCS11Lib_v6.CKR_OK, not with this class's private
        /// copies.
        /// </summary>
        private const long CKR_VENDOR_DEFINED = 0x80000000;


        /* defined flags */
        private const long CKF_LIBRARY_CANT_CREATE_OS_THREADS = 0x00000001;
        /// <summary>
        /// Initialization flags. CKF_DONT_BLOCK shares value 1 with
        /// CKF_LIBRARY_CANT_CREATE_OS_THREADS because each goes to a different function.
        /// </summary>
        private const long CKF_OS_LOCKING_OK = 0x00000002;
        private const long CKF_DONT_BLOCK = 0x00000001;

        /// <summary>
        /// Parameter selectors for OAEP, PBKDF2 and salt sources. Each equals 1 within its own
        /// parameter field.
        /// </summary>
        private const long CKG_MGF1_SHA1 = 0x00000001;
        private const long CKZ_DATA_SPECIFIED = 0x00000001;
        private const long CKP_PKCS5_PBKD2_HMAC_SHA1 = 0x00000001;
        private const long CKZ_SALT_SPECIFIED = 0x00000001;


        /// <summary>
        /// Created along with the instance.
        /// </summary>
        private Process pProcess = new Process();  // Make the new Process 

        /// <summary>
        /// Win32 loader import. The module handle comes back as int and the name is marshalled as
        /// an ANSI string (LPStr).
        /// </summary>
        [DllImport("kernel32.dll", EntryPoint = "LoadLibrary")]
        private static extern int LoadLibrary([MarshalAsAttribute(UnmanagedType.LPStr)] string lpLibFileName);
        /// <summary>
        /// Looks up an exported function by ANSI name in a module loaded by LoadLibrary. It returns
        /// a pointer-sized address, and 0 when the name is not found.
        /// </summary>
        [DllImport("kernel32.dll", EntryPoint = "GetProcAddress")]
        private static extern nint GetProcAddress(int hModule, [MarshalAsAttribute(UnmanagedType.LPStr)] string lpProcName);
        [DllImport("kernel32.dll", EntryPoint = "FreeLibrary")]
        private static extern bool FreeLibrary(int hModule);
        /// <summary>
        /// Two overloads of the same kernel export, one taking a UInt32 size and one a
        /// pointer-sized size, so callers can pass either type without a cast.
        /// </summary>
        [DllImport("kernel32.dll", EntryPoint = "RtlZeroMemory", SetLastError = true)]
        static extern void ZeroMemory(nint dest, UInt32 size);
        [DllImport("kernel32.dll", EntryPoint = "RtlZeroMemory", SetLastError = true)]
        static extern void ZeroMemory(nint dest, nint size);
        /// <summary>
        /// User32 import for system settings. The lpParam meaning depends on the Action code
        /// passed.
        /// </summary>
        [System.Runtime.InteropServices.DllImport("User32.dll", EntryPoint = "SystemParametersInfo")]
        public static extern bool SystemParametersInfo(Int32 Action, Int32 Param, System.IntPtr lpParam, Int32 WinIni);

        //Get reader name list
        public List<string> GetAllReader()
        {
            // Returns the trimmed serial numbers of tokens it could read and refills m_AllReader
            // with every slot's reader name. Because readers without a readable token add a name
            // but no serial, index i in the two lists may refer to different slots.
            uint iSlotBuffer = 0;
            uint iReaderCount = 0;
            // m_AllReader is reset before the library load, so a failed load leaves it empty, not
            // holding the previous call's names.
            m_AllReader = new List<string>();
            List<string> tokenSNList = new List<string>();

            //Load library
            PKCSLibMod = LoadLibrary(PKCS11Lib_v6.pkcs11lib);
            // An early return here gives an empty list. m_slotList and the native library are left
            // untouched.
            if (PKCSLibMod == 0)
            {
                return tokenSNList;
            }

            //Initialize the PKCS11 library
            rv = PKCS11Lib_v6.C_Initialize(IntPtr.Zero);

            //获取slot数量
            rv = PKCS11Lib_v6.C_GetSlotList(FALSE, ref iSlotBuffer, ref iReaderCount);
            //Get slot count failed
            if (iReaderCount == 0)  
            {
                return tokenSNList;

            }
            // Any exception inside returns the serials gathered so far, so callers can't tell a
            // partial list from a complete one.
            try
            {
                //Get all readers info
                m_slotList = new int[iReaderCount];

                //Get slot list
                GCHandle hSlotList = GCHandle.Alloc(m_slotList, GCHandleType.Pinned);
                // The array is pinned so the garbage collector can't move it while native code
                // writes slot IDs into it. The pointer is only valid until hSlotList.Free.
                IntPtr pSlotList = hSlotList.AddrOfPinnedObject();


                // In this second call iReaderCount is passed in as the buffer capacity and may
                // come back smaller, for example if a reader was unplugged between the two calls.
                // The loop uses the updated count.
                rv = PKCS11Lib_v6.C_GetSlotList(FALSE, pSlotList, ref iReaderCount);
                // The pin is released right after the native write, since the array is only read
                // from managed code later.
                hSlotList.Free();
                // If listing the slots fails, the method returns an empty serial list, and
                // m_slotList keeps the new, unfilled array.
                if (rv != PKCS11Lib_v6.CKR_OK)
                {
                    return tokenSNList;

                }
                else
                {
                    // One fixed 640-byte unmanaged buffer is reused for every slot's info and
                    // freed once after the loop. The marshalled slot structure must fit in it.
                    IntPtr pSlotInfo = Marshal.AllocHGlobal(640);
                    // Slot IDs are kept as int but converted to uint for each native call. Index j
                    // walks the array in the order the library returned.
                    for (uint j = 0; j < iReaderCount; j++)
                    {
                        rv = PKCS11Lib_v6.C_GetSlotInfo((uint)m_slotList[j], pSlotInfo);


                        // The raw buffer is copied into a managed CK_SLOT_INFO. Its layout is
                        // defined in PKCS11Lib_v6.
                        PKCS11Lib_v6.CK_SLOT_INFO slotInfo = (PKCS11Lib_v6.CK_SLOT_INFO) Marshal.PtrToStructure(pSlotInfo, typeof (PKCS11Lib_v6.CK_SLOT_INFO));

                        string szReaderNames = slotInfo.slotDescription;
                        // PKCS#11 pads fixed-width text fields with trailing blanks, so TrimEnd
                        // turns a padded description into the plain reader name.
                        m_AllReader.Add(szReaderNames.TrimEnd());

                        // A fresh local handle for each slot. m_hSession is not involved.
                        uint hSession = 0;
                        // The session only probes whether a token answers. PKCS#11 requires the
                        // serial-session flag, and when the session can't be opened, the slot adds
                        // a reader name but no serial.
                        rv = PKCS11Lib_v6.C_OpenSession((uint)m_slotList[j], PKCS11Lib_v6.CKF_RW_SESSION | PKCS11Lib_v6.CKF_SERIAL_SESSION, IntPtr.Zero, IntPtr.Zero, out hSession);
                        if (rv == PKCS11Lib_v6.CKR_OK)
                        {
                            
                            // Each token info read gets its own 640-byte buffer. It is freed on
                            // both the failure path and the success path.
                            IntPtr pTokenInfo = Marshal.AllocHGlobal(640);
                            rv = PKCS11Lib_v6.C_GetTokenInfo((uint)m_slotList[j], pTokenInfo);
                            // When token info can't be read, the session is closed here before
                            // continue, because continue skips the closing calls at the end of the
                            // loop.
                            if (rv != PKCS11Lib_v6.CKR_OK)
                            {
                                PKCS11Lib_v6.C_CloseSession(hSession);
                                // Per PKCS#11, closing all sessions on a slot ends every session
                                // this application holds on that token. That includes any session
                                // that m_hSession may refer to.
                                PKCS11Lib_v6.C_CloseAllSessions((uint)m_slotList[j]);
                                Marshal.FreeHGlobal(pTokenInfo);
                                continue;
                            }
                            
                            PKCS11Lib_v6.CK_TOKEN_INFO tokenInfo = (PKCS11Lib_v6.CK_TOKEN_INFO)Marshal.PtrToStructure(pTokenInfo, typeof(PKCS11Lib_v6.CK_TOKEN_INFO));
                            Marshal.FreeHGlobal(pTokenInfo);
                            // The serial number is a blank-padded fixed-width field, and Trim
                            // strips blanks at both ends before the value is added.
                            tokenSNList.Add(tokenInfo.serialNumber.Trim());


                        }

                        // For slots that reached this point, the probing session and any others on
                        // the slot are closed before the next slot is examined.
                        PKCS11Lib_v6.C_CloseSession(hSession);
                        PKCS11Lib_v6.C_CloseAllSessions((uint)m_slotList[j]);

                    }

                    // rv now holds the result of the last native call made in the loop, for the
                    // last slot only. Results from earlier slots are already lost.
                    Marshal.FreeHGlobal(pSlotInfo);
                    if (rv != PKCS11Lib_v6.CKR_OK)
                    {
                        return tokenSNList;
                    }
                }
            }
            catch (System.OutOfMemoryException)
            {
                // Every catch returns the partial list, so allocation failures, invalid-operation
                // errors and all other exceptions end the method the same way.
                return tokenSNList;
            }
            catch (System.InvalidOperationException)
            {
                return tokenSNList;
            }
            catch
            {
                return tokenSNList;
            }
            // Normal exit: the list holds one trimmed serial for each slot whose session opened
            // and whose token info was read.
            return tokenSNList;
        }

        
        /// <summary>
        /// Closes the stored session and then every session on the current slot. It needs
        /// m_slotList from GetAllReader and an in-range m_currentSlotID; otherwise indexing throws.
        /// </summary>
        public bool Logout()
        {
            // The result of this call is dropped, and only the close-all result on the next line
            // decides the return value.
            PKCS11Lib_v6.C_CloseSession(m_hSession);
            // m_currentSlotID is an index, so if it is 1 the slot ID used is m_slotList[1], not
            // the value 1.
            rv = PKCS11Lib_v6.C_CloseAllSessions((uint)m_slotList[m_currentSlotID]);
            
            // Returns true only when closing all sessions on the slot returns CKR_OK.
            if (rv != PKCS11Lib_v6.CKR_OK)
            {
                return false;
            }
            return true;
        }
        /// <summary>
        /// Turns a numeric PKCS#11 return code into its constant name, for example 0xA0 gives
        /// "CKR_PIN_INCORRECT".
        /// </summary>
        public string RetError(long rv)
        {
            // Only exact matches hit a case. 0x80000001 lies in the vendor range but does not
            // equal 0x80000000, so it falls through.
            switch (rv)
            {
                case 0x00000000:
                    return "CKR_OK";

                case 0x00000001:
                    return "CKR_CANCEL";

                case 0x00000002:
                    return "CKR_HOST_MEMORY";


                case 0x00000003:
                    return "CKR_SLOT_ID_INVALID";

                case 0x00000005:
                    return "CKR_GENERAL_ERROR";

                case 0x00000006:
                    return "CKR_FUNCTION_FAILED";

                case 0x00000007:
                    return "CKR_ARGUMENTS_BAD";

                case 0x00000008:
                    return "CKR_NO_EVENT";

                case 0x00000009:
                    return "CKR_NEED_TO_CREATE_THREADS";

                case 0x0000000A:
                    return "CKR_CANT_LOCK";

                case 0x00000010:
                    return "CKR_ATTRIBUTE_READ_ONLY";

                case 0x00000011:
                    return "CKR_ATTRIBUTE_SENSITIVE";

                case 0x00000012:
                    return "CKR_ATTRIBUTE_TYPE_INVALID";


                case 0x00000013:
                    return "CKR_ATTRIBUTE_VALUE_INVALID";



                case 0x00000020:
                    return "CKR_DATA_INVALID";



                case 0x00000021:
                    return "CKR_DATA_LEN_RANGE";


                case 0x00000030:
                    return "CKR_DEVICE_ERROR";


                case 0x00000031:
                    return "CKR_DEVICE_MEMORY";



                case 0x00000032:
                    return "CKR_DEVICE_REMOVED";



                case 0x00000040:
                    return "CKR_ENCRYPTED_DATA_INVALID";



                case 0x00000041:
                    return "CKR_ENCRYPTED_DATA_LEN_RANGE";


                case 0x00000050:
                    return "CKR_FUNCTION_CANCELED";



                case 0x00000051:
                    return "CKR_FUNCTION_NOT_PARALLEL";

                case 0x00000054:
                    return "CKR_FUNCTION_NOT_SUPPORTED";

                case 0x00000060:
                    return "CKR_KEY_HANDLE_INVALID";

                case 0x00000062:
                    return "CKR_KEY_SIZE_RANGE";

                case 0x00000063:
                    return "CKR_KEY_TYPE_INCONSISTENT";

                case 0x00000064:
                    return "CKR_KEY_NOT_NEEDED";
                case 0x00000065:
                    return "CKR_KEY_CHANGED";

                case 0x00000066:
                    return "CKR_KEY_NEEDED";

                case 0x00000067:
                    return "CKR_KEY_INDIGESTIBLE";

                case 0x00000068:
                    return "CKR_KEY_FUNCTION_NOT_PERMITTED";

                case 0x00000069:
                    return "CKR_KEY_NOT_WRAPPABLE";

                case 0x0000006A:
                    return "CKR_KEY_UNEXTRACTABLE";

                case 0x00000070:
                    return "CKR_MECHANISM_INVALID";

                case 0x00000071:
                    return "CKR_MECHANISM_PARAM_INVALID";

                case 0x00000082:
                    return "CKR_OBJECT_HANDLE_INVALID";

                case 0x00000090:
                    return "CKR_OPERATION_ACTIVE";

                case 0x00000091:
                    return "CKR_OPERATION_NOT_INITIALIZED";

                case 0x000000A0:
                    return "CKR_PIN_INCORRECT";

                case 0x000000A1:
                    return "CKR_PIN_INVALID";

                case 0x000000A2:
                    return "CKR_PIN_LEN_RANGE";

                case 0x000000A3:
                    return "CKR_PIN_EXPIRED";

                case 0x000000A4:
                    return "CKR_PIN_LOCKED";

                case 0x000000B0:
                    return "CKR_SESSION_CLOSED";

                case 0x000000B1:
                    return "CKR_SESSION_COUNT";

                case 0x000000B3:
                    return "CKR_SESSION_HANDLE_INVALID";

                case 0x000000B4:
                    return "CKR_SESSION_PARALLEL_NOT_SUPPORTED";

                case 0x000000B5:
                    return "CKR_SESSION_READ_ONLY";

                case 0x000000B6:
                    return "CKR_SESSION_EXISTS";

                case 0x000000B7:
                    return "CKR_SESSION_READ_ONLY_EXISTS";

                case 0x000000B8:
                    return "CKR_SESSION_READ_WRITE_SO_EXISTS";

                case 0x000000C0:
                    return "CKR_SIGNATURE_INVALID";

                case 0x000000C1:
                    return "CKR_SIGNATURE_LEN_RANGE";

                case 0x000000D0:
                    return "CKR_TEMPLATE_INCOMPLETE";

                case 0x000000D1:
                    return "CKR_TEMPLATE_INCONSISTENT";

                case 0x000000E0:
                    return "CKR_TOKEN_NOT_PRESENT";

                case 0x000000E1:
                    return "CKR_TOKEN_NOT_RECOGNIZED";

                case 0x000000E2:
                    return "CKR_TOKEN_WRITE_PROTECTED";

                case 0x000000F0:
                    return "CKR_UNWRAPPING_KEY_HANDLE_INVALID";

                case 0x000000F1:
                    return "CKR_UNWRAPPING_KEY_SIZE_RANGE";

                case 0x000000F2:
                    return "CKR_UNWRAPPING_KEY_TYPE_INCONSISTENT";

                case 0x00000100:
                    return "CKR_USER_ALREADY_LOGGED_IN";

                case 0x00000101:
                    return "CKR_USER_NOT_LOGGED_IN";

                case 0x00000102:
                    return "CKR_USER_PIN_NOT_INITIALIZED";

                case 0x00000103:
                    return "CKR_USER_TYPE_INVALID";

                case 0x00000104:
                    return "CKR_USER_ANOTHER_ALREADY_LOGGED_IN";

                case 0x00000105:
                    return "CKR_USER_TOO_MANY_TYPES";


                case 0x00000110:
                    return "CKR_WRAPPED_KEY_INVALID";

                case 0x00000112:
                    return "CKR_WRAPPED_KEY_LEN_RANGE";

                case 0x00000113:
                    return "CKR_WRAPPING_KEY_HANDLE_INVALID";

                case 0x00000114:
                    return "CKR_WRAPPING_KEY_SIZE_RANGE";

                case 0x00000115:
                    return "CKR_WRAPPING_KEY_TYPE_INCONSISTENT";

                case 0x00000120:
                    return "CKR_RANDOM_SEED_NOT_SUPPORTED";

                case 0x00000121:
                    return "CKR_RANDOM_NO_RNG";

                case 0x00000150:
                    return "CKR_BUFFER_TOO_SMALL";


                case 0x00000160:
                    return "CKR_SAVED_STATE_INVALID";

                case 0x00000170:
                    return "CKR_INFORMATION_SENSITIVE";

                case 0x00000180:
                    return "CKR_STATE_UNSAVEABLE";

                case 0x00000190:
                    return "CKR_CRYPTOKI_NOT_INITIALIZED";

                case 0x00000191:
                    return "CKR_CRYPTOKI_ALREADY_INITIALIZED";

                case 0x000001A0:
                    return "CKR_MUTEX_BAD";

                case 0x000001A1:
                    return "CKR_MUTEX_NOT_LOCKED";

                // Only the base vendor value itself is named, and other vendor codes fall through
                // to the default below.
                case 0x80000000:
                    return "CKR_VENDOR_DEFINED";

            }

            // Any code not listed, such as 0x4, returns this fixed text rather than throwing.
            return "UNKNOW_ERROR";

        }

      
        /// <summary>
        /// Compares two arrays byte by byte. Two empty arrays compare equal, and a null argument
        /// throws when Length is read.
        /// </summary>
        private static bool ByteArrayCompare(byte[] a1, byte[] a2)
        {
            // Checking the lengths first keeps the loop from indexing past the end of the shorter
            // array.
            if (a1.Length != a2.Length)
            {
                return false;
            }

            // Stops at the first differing byte. For {1,2,3} and {1,9,3}, the loop returns false
            // at i = 1.
            for (int i = 0; i < a1.Length; i++)
            {
                if (a1[i] != a2[i])
                {
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// read byte[] from file
        /// </summary>
        /// <param name="filename"></param>
        /// <returns></returns>
        private byte[] ReadByteArrayFromFile(string filename)
        {
            using FileStream fs =new FileStream(filename, FileMode.Open, FileAccess.Read);
            // The reader wraps the stream that the using declaration disposes at method exit. A
            // missing file throws before this line, since FileMode.Open does not create it.
            BinaryReader r = new BinaryReader(fs);
            // The byte count comes from the file system rather than the stream. ReadBytes returns
            // fewer bytes if the file shrinks before the read.
            long numBytes = new FileInfo(filename).Length;
            // An empty file gives a zero-length array.
            byte[] buff = r.ReadBytes((int)numBytes);
            // Closes the stream before returning. The using declaration still disposes it at the
            // end of the method.
            fs.Close();
            return buff;
        }

        /// <summary>
        /// Parses hex text, two characters per byte, in either letter case. For example, "0A1f"
        /// gives {0x0A, 0x1F}. A null argument throws when Length is read.
        /// </summary>
        public byte[] HexStringToByteArray(string Hex)
        {
            int NumberChars = Hex.Length;
            // Integer division gives one byte per character pair. For an odd length such as 5, it
            // allocates 2 bytes.
            byte[] bytes = new byte[NumberChars / 2];
            // With an odd length, the last step calls Substring(4, 2) on a 5-character string,
            // which throws ArgumentOutOfRangeException.
            for (int i = 0; i < NumberChars; i += 2)
                bytes[i / 2] = Convert.ToByte(Hex.Substring(i, 2), 16);
            return bytes;
        }

     } /* END FeitianLibV6*/
}/* END FensaTec*/
