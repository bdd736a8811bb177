/*
 * Enumerates PKCS#11 (Cryptoki) slots through the PKCS11Lib_v5 bindings and keeps the Cryptoki
 * constant tables used to read their results. GetAllReader loads the native library and
 * initializes Cryptoki. It then fills m_slotList with slot IDs and records every slot description
 * in m_AllReader. It returns the serial numbers of tokens on which a read/write session could be
 * opened, closing each such session at once. Logout then closes m_hSession and all sessions on the
 * slot found by indexing m_slotList with m_currentSlotID, so it depends on GetAllReader having
 * filled m_slotList first. RetError turns a return code into its constant name, and
 * HexStringToByteArray turns hex text into bytes.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Diagnostics;
using System.IO;

namespace FensaTec
{
    /// <summary>
    /// Each instance keeps its own slot list and session fields, so Logout has to run on the same
    /// instance whose GetAllReader call filled m_slotList.
    /// </summary>
    public class FeitianLibV5
    {
        /// <summary>
        /// FALSE is passed as the tokenPresent argument of C_GetSlotList, which under PKCS#11 asks
        /// for every slot, including empty ones, rather than only slots holding a token.
        /// </summary>
        public const bool FALSE = false;
        public const bool TRUE = true;
        public const Object NULL_PTR = null;
        /// <summary>
        /// Session handle that Logout closes; GetAllReader opens and closes only local sessions and
        /// never writes this field.
        /// </summary>
        public uint m_hSession;
        /// <summary>
        /// Rebuilt from empty on each GetAllReader call with the trimmed description of every slot
        /// visited, in m_slotList order. It can therefore hold more entries than the returned
        /// serial-number list, and its indexes do not line up with that list.
        /// </summary>
        public List<string> m_AllReader;
        /// <summary>
        /// An index into m_slotList, not a Cryptoki slot ID; Logout reads m_slotList at this
        /// position, so it must stay below the slot count found by GetAllReader.
        /// </summary>
        public int m_currentSlotID;
        public PKCS11Lib_v5.CK_TOKEN_INFO TokenInfo;
        /// <summary>
        /// Last Cryptoki return code stored by GetAllReader or Logout; pass it to RetError to get
        /// its constant name.
        /// </summary>
        long rv;
        /// <summary>
        /// Module handle from LoadLibrary; zero means the library did not load, and GetAllReader
        /// then returns before calling any Cryptoki function.
        /// </summary>
        int PKCSLibMod;
        /// <summary>
        /// Slot IDs written by the native side during the second C_GetSlotList call; each entry is
        /// cast to UInt32 before being passed to the per-slot functions.
        /// </summary>
        public int[] m_slotList;
        public nint hProv;
        public nint hHash;
        public nint hKey;

        /// <summary>
        /// Returns the loaded module's handle, or zero on failure, which is the value GetAllReader
        /// tests for.
        /// </summary>
        [DllImport("kernel32.dll", PreserveSig = true)]
        static extern int LoadLibrary([MarshalAs(UnmanagedType.LPStr)] string lpLibFileName);
        [DllImport("kernel32.dll", PreserveSig = true)]
        static extern IntPtr GetProcAddress(int hModule, [MarshalAs(UnmanagedType.LPStr)] string lpProcName);
        [DllImport("kernel32.dll", PreserveSig = true)]
        static extern bool FreeLibrary(int hModule);

        /* Some special values for certain CK_LONG fields. */
        public const long CK_UNAVAILABLE_INFORMATION = (-1L);
        public const long CK_EFFECTIVELY_INFINITE = 0L;
        /// <summary>
        /// Cryptoki reserves 0 as the invalid handle; GetAllReader's local hSession starts at this
        /// value until C_OpenSession writes a real handle.
        /// </summary>
        public const long CK_INVALID_HANDLE = 0;

        /* CKN_SURRENDER is the notification that an application can
         * expect (in the future) surrendering of the token it's using.
         */
        public const long CKN_SURRENDER = 0;

        /* CK_FLAGS says how the slot is capable of being used. */
        public const long CKF_TOKEN_PRESENT = 0x00000001;	/* a token is there */
        public const long CKF_REMOVABLE_DEVICE = 0x00000002;	/* removable devices*/
        public const long CKF_HW_SLOT = 0x00000004;	/* hardware slot */

        /* CK_FLAGS says certain useful facts about a token */
        public const long CKF_RNG = 0x00000001;/* has random # generator */
        public const long CKF_WRITE_PROTECTED = 0x00000002;/* token is write-protected */
        public const long CKF_LOGIN_REQUIRED = 0x00000004;/* user must login */
        public const long CKF_USER_PIN_INITIALIZED = 0x00000008;/* normal user's PIN is set */
        public const long CKF_RESTORE_KEY_NOT_NEEDED = 0x00000020; /* if it is set, that means */
                                                            /* that *every* time the state of cryptographic */
                                                            /* operations of a session is successfully saved, */
                                                            /* all keys needed to continue those operations */
                                                            /* are stored in the state */
        public const long CKF_CLOCK_ON_TOKEN = 0x00000040;/* has its own clock */
        public const long CKF_PROTECTED_AUTHENTICATION_PATH = 0x00000100;/* token has
								       * "secure 
                                                                       * authentication
								       * path" */

        public const long CKF_DUAL_CRYPTO_OPERATIONS = 0x00000200;/* token supports simultaneous sign/encrypt and decrypt/digest */

        /* The following 4 flags are deprecated in v2.11 and onwards. */
        const long CKF_TOKEN_INITIALIZED = 0x00000400; /* token was initialized using C_InitializeToken or an equivalent mechanism outside PKCS #11. */
        const long CKF_SECONDARY_AUTHENTICATION = 0x00000800; /* secondary_authentication */
        const long CKF_USER_PIN_COUNT_LOW = 0x00010000;/* if an incorrect user login PIN has been entered at 
				       * least once since the last successful authentication */
        const long CKF_USER_PIN_FINAL_TRY = 0x00020000;/* supplying an incorrect user PIN will 
				       * it to become locked */
        const long CKF_USER_PIN_LOCKED = 0x00040000;/* the user PIN has been locked. */
        const long CKF_USER_PIN_TO_BE_CHANGED = 0x00080000;/* the user PIN value is the default value set
					by token initialization or manufacturing. */
        const long CKF_SO_PIN_COUNT_LOW = 0x00100000;/* an incorrect SO login PIN has been entered at least 
				     * once since the last successful authentication. */
        const long CKF_SO_PIN_FINAL_TRY = 0x00200000;/* supplying an incorrect SO PIN will likely cause it to become locked. */
        const long CKF_SO_PIN_LOCKED = 0x00400000;/* the SO PIN has been locked. */
        const long CKF_SO_PIN_TO_BE_CHANGED = 0x00800000;/* the SO PIN value is the default value set by token initialization or manufacturing. */

        /* CK_USER_TYPE enumerates the types of Cryptoki users */
        const long CKU_SO = 0;      /* Security Officer */
        const long CKU_USER = 1;      /* Normal user */

        /* CK_SESSION_STATE enumerates the state of a session  */
        const long CKS_RO_PUBLIC_SESSION = 0;
        const long CKS_RO_USER_FUNCTIONS = 1;
        const long CKS_RW_PUBLIC_SESSION = 2;
        const long CKS_RW_USER_FUNCTIONS = 3;
        const long CKS_RW_SO_FUNCTIONS = 4;

        /* CK_SESSION_INFO provides information about a session */
        const long CKF_RW_SESSION = 2;	/* session is r/w */
        const long CKF_SERIAL_SESSION = 4;	/* no parallel */

        /* CK_OBJECT_CLASS is a value that identifies the classes (or types) */
        /* of objects that Cryptoki recognizes.  It is defined as follows:   */
        const long CKO_DATA = 0x00;
        const long CKO_CERTIFICATE = 0X01;
        const long CKO_PUBLIC_KEY = 0x02;
        const long CKO_PRIVATE_KEY = 0x03;
        const long CKO_SECRET_KEY = 0x04;
        const long CKO_HW_FEATURE = 0x05;
        const long CKO_VENDOR_DEFINED = 0x80000000;

        /* CK_HW_FEATURE_TYPE is a value that identifies the sort of    */
        /* hardware feature that a CKO_HW_FEATURE represents.  It is    */
        /* defined as follows:                                          */
        const long CKH_MONOTONIC_COUNTER = 0x01;
        const long CKH_CLOCK = 0x02;
        const long CKH_VENDOR_DEFINED = 0X80000000;

        /* CK_KEY_TYPE is a value that identifies a key type.  It is defined
         * as follows: */
        const long CKK_RSA = 0x00;
        const long CKK_DSA = 0x01;
        const long CKK_DH = 0x02;
        const long CKK_ECDSA = 0x03;
        const long CKK_KEA = 0x05;

        const long CKK_GENERIC_SECRET = 0x10;
        const long CKK_RC2 = 0x11;
        const long CKK_RC4 = 0x12;
        const long CKK_DES = 0x13;
        const long CKK_DES2 = 0x14;
        const long CKK_DES3 = 0x15;
        const long CKK_CAST = 0x16;
        const long CKK_CAST3 = 0x17;
        const long CKK_CAST5 = 0x18;       /* Deprecated. Use CKK_CAST128 */
        const long CKK_CAST128 = 0x18;
        const long CKK_RC5 = 0x19;
        const long CKK_IDEA = 0x1A;
        const long CKK_SKIPJACK = 0x1B;
        const long CKK_BATON = 0x1C;
        const long CKK_JUNIPER = 0x1D;
        const long CKK_CDMF = 0x1E;

        const long CKK_VENDOR_DEFINED = 0x80000000;

        /* CK_CERTIFICATE_TYPE is a value that identifies a certificate
         * type.  It is defined as follows: */
        const long CKC_X_509 = 0x00;
        const long CKC_X_509_ATTR_CERT = 0x01;
        const long CKC_VENDOR_DEFINED = 0x80000000;

        /* CK_ATTRIBUTE_TYPE is a value that identifies an attribute type */

        const long CKA_CLASS = 0x00;
        const long CKA_TOKEN = 0x01;
        const long CKA_PRIVATE = 0x02;
        const long CKA_LABEL = 0x03;
        const long CKA_APPLICATION = 0x10;
        const long CKA_VALUE = 0x11;
        const long CKA_OBJECT_ID = 0x12;

        /*CKA_CERTIFICATE_TYPE : CKA_OBJECT_ID are for PKCS#11*/

        const long CKA_CERTIFICATE_TYPE = 0x80;
        const long CKA_ISSUER = 0x81;
        const long CKA_SERIAL_NUMBER = 0x82;
        const long CKA_AC_ISSUER = 0x83;
        const long CKA_OWNER = 0x84;
        const long CKA_ATTR_TYPES = 0x85;
        const long CKA_TRUSTED = 0x86;

        const long CKA_KEY_TYPE = 0x100;
        const long CKA_SUBJECT = 0x101;
        const long CKA_ID = 0x102;
        const long CKA_SENSITIVE = 0x103;
        const long CKA_ENCRYPT = 0x104;
        const long CKA_DECRYPT = 0x105;
        const long CKA_WRAP = 0x106;
        const long CKA_UNWRAP = 0x107;
        const long CKA_SIGN = 0x108;
        const long CKA_SIGN_RECOVER = 0x109;
        const long CKA_VERIFY = 0x10A;
        const long CKA_VERIFY_RECOVER = 0x10B;
        const long CKA_DERIVE = 0x10C;
        const long CKA_START_DATE = 0x110;
        const long CKA_END_DATE = 0x111;
        const long CKA_MODULUS = 0x120;
        const long CKA_MODULUS_BITS = 0x121;
        const long CKA_PUBLIC_EXPONENT = 0x122;
        const long CKA_PRIVATE_EXPONENT = 0x123;
        const long CKA_PRIME_1 = 0x124;
        const long CKA_PRIME_2 = 0x125;
        const long CKA_EXPONENT_1 = 0x126;
        const long CKA_EXPONENT_2 = 0x127;
        const long CKA_COEFFICIENT = 0x128;


        const long CKA_PRIME = 0x130;
        const long CKA_SUBPRIME = 0x131;
        const long CKA_BASE = 0x132;

        const long CKA_VALUE_BITS = 0x160;
        const long CKA_VALUE_LEN = 0x161;
        const long CKA_EXTRACTABLE = 0x162;
        const long CKA_LOCAL = 0x163;
        const long CKA_NEVER_EXTRACTABLE = 0x164;
        const long CKA_ALWAYS_SENSITIVE = 0x165;
        const long CKA_KEY_GEN_MECHANISM = 0x166;

        const long CKA_MODIFIABLE = 0x170;
        /*These following 2 are for version 2.20 AND onwards*/
        const long CKA_ECDSA_PARAMS = 0x180;
        const long CKA_EC_POINT = 0x181;

        /* CKA_SECONDARY_AUTH and CKA_AUTH_PIN_FLAGS are deprecated in v2.11. */
        const long CKA_SECONDARY_AUTH = 0x200; /* Deprecated */
        const long CKA_AUTH_PIN_FLAGS = 0x201; /* Deprecated */
        const long CKA_HW_FEATURE_TYPE = 0x300;
        const long CKA_RESET_ON_INIT = 0x301;
        const long CKA_HAS_RESET = 0x302;

        const long CKA_VENDOR_DEFINED = 0x80000000;
        /* this is for PKCS#11 Cryptoki library */
        const long CKA_OBJECT_INDEX = 0x80000001;
        const long CKA_KEY_ID = 0x80000002;

        /* CK_MECHANISM_TYPE is a value that identifies a mechanism
         * type. */
        const long CKM_RSA_PKCS_KEY_PAIR_GEN = 0x0;
        const long CKM_RSA_PKCS = 0x1;
        const long CKM_RSA_9796 = 0x2;
        const long CKM_RSA_X_509 = 0x3;
        const long CKM_MD2_RSA_PKCS = 0x4;
        const long CKM_MD5_RSA_PKCS = 0x5;
        const long CKM_SHA1_RSA_PKCS = 0x6;
        const long CKM_RIPEMD128_RSA_PKCS = 0x7;
        const long CKM_RIPEMD160_RSA_PKCS = 0x8;
        const long CKM_RSA_PKCS_OAEP = 0x9;

        const long CKM_DSA_KEY_PAIR_GEN = 0x10;
        const long CKM_DSA = 0x11;
        const long CKM_DSA_SHA1 = 0x12;
        const long CKM_DH_PKCS_KEY_PAIR_GEN = 0x20;
        const long CKM_DH_PKCS_DERIVE = 0x21;

        const long CKM_RC2_KEY_GEN = 0x100;
        const long CKM_RC2_ECB = 0x101;
        const long CKM_RC2_CBC = 0x102;
        const long CKM_RC2_MAC = 0x103;
        const long CKM_RC2_MAC_GENERAL = 0x104;
        const long CKM_RC2_CBC_PAD = 0x105;

        const long CKM_RC4_KEY_GEN = 0x110;
        const long CKM_RC4 = 0x111;
        const long CKM_DES_KEY_GEN = 0x120;
        const long CKM_DES_ECB = 0x121;
        const long CKM_DES_CBC = 0x122;
        const long CKM_DES_MAC = 0x123;
        const long CKM_DES_MAC_GENERAL = 0x124;
        const long CKM_DES_CBC_PAD = 0x125;

        const long CKM_DES2_KEY_GEN = 0x130;
        const long CKM_DES3_KEY_GEN = 0x131;
        const long CKM_DES3_ECB = 0x132;
        const long CKM_DES3_CBC = 0x133;
        const long CKM_DES3_MAC = 0x134;
        const long CKM_DES3_MAC_GENERAL = 0x135;
        const long CKM_DES3_CBC_PAD = 0x136;
        const long CKM_CDMF_KEY_GEN = 0x140;
        const long CKM_CDMF_ECB = 0x141;
        const long CKM_CDMF_CBC = 0x142;
        const long CKM_CDMF_MAC = 0x143;
        const long CKM_CDMF_MAC_GENERAL = 0x144;
        const long CKM_CDMF_CBC_PAD = 0x145;

        const long CKM_MD2 = 0x200;

        const long CKM_MD2_HMAC = 0x201;
        const long CKM_MD2_HMAC_GENERAL = 0x202;

        const long CKM_MD5 = 0x210;
        const long CKM_MD5_HMAC = 0x211;
        const long CKM_MD5_HMAC_GENERAL = 0x212;

        const long CKM_SHA_1 = 0x220;
        const long CKM_SHA_1_HMAC = 0x221;
        const long CKM_SHA_1_HMAC_GENERAL = 0x222;

        const long CKM_RIPEMD128 = 0x230;
        const long CKM_RIPEMD128_HMAC = 0x231;
        const long CKM_RIPEMD128_HMAC_GENERAL = 0x232;

        const long CKM_RIPEMD160 = 0x240;
        const long CKM_RIPEMD160_HMAC = 0x241;
        const long CKM_RIPEMD160_HMAC_GENERAL = 0x242;

        const long CKM_CAST_KEY_GEN = 0x300;
        const long CKM_CAST_ECB = 0x301;
        const long CKM_CAST_CBC = 0x302;
        const long CKM_CAST_MAC = 0x303;
        const long CKM_CAST_MAC_GENERAL = 0x304;
        const long CKM_CAST_CBC_PAD = 0x305;
        const long CKM_CAST3_KEY_GEN = 0x310;
        const long CKM_CAST3_ECB = 0x311;
        const long CKM_CAST3_CBC = 0x312;
        const long CKM_CAST3_MAC = 0x313;
        const long CKM_CAST3_MAC_GENERAL = 0x314;
        const long CKM_CAST3_CBC_PAD = 0x315;

        const long CKM_CAST5_KEY_GEN = 0x320;
        const long CKM_CAST128_KEY_GEN = 0x320;
        const long CKM_CAST5_ECB = 0x321;
        const long CKM_CAST128_ECB = 0x321;
        const long CKM_CAST5_CBC = 0x322;
        const long CKM_CAST128_CBC = 0x322;
        const long CKM_CAST5_MAC = 0x323;
        const long CKM_CAST128_MAC = 0x323;
        const long CKM_CAST5_MAC_GENERAL = 0x324;
        const long CKM_CAST128_MAC_GENERAL = 0x324;
        const long CKM_CAST5_CBC_PAD = 0x325;
        const long CKM_CAST128_CBC_PAD = 0x325;  /* Deprecated */
        const long CKM_RC5_KEY_GEN = 0x330;
        const long CKM_RC5_ECB = 0x331;
        const long CKM_RC5_CBC = 0x332;
        const long CKM_RC5_MAC = 0x333;
        const long CKM_RC5_MAC_GENERAL = 0x334;
        const long CKM_RC5_CBC_PAD = 0x335;

        const long CKM_IDEA_KEY_GEN = 0x340;
        const long CKM_IDEA_ECB = 0x341;
        const long CKM_IDEA_CBC = 0x342;
        const long CKM_IDEA_MAC = 0x343;
        const long CKM_IDEA_MAC_GENERAL = 0x344;
        const long CKM_IDEA_CBC_PAD = 0x345;

        const long CKM_GENERIC_SECRET_KEY_GEN = 0x350;

        const long CKM_CONCATENATE_BASE_AND_KEY = 0x360;
        const long CKM_CONCATENATE_BASE_AND_DATA = 0x362;
        const long CKM_CONCATENATE_DATA_AND_BASE = 0x363;
        const long CKM_XOR_BASE_AND_DATA = 0x364;
        const long CKM_EXTRACT_KEY_FROM_KEY = 0x365;

        const long CKM_SSL3_PRE_MASTER_KEY_GEN = 0x370;
        const long CKM_SSL3_MASTER_KEY_DERIVE = 0x371;
        const long CKM_SSL3_KEY_AND_MAC_DERIVE = 0x372;

        const long CKM_SSL3_MD5_MAC = 0x380;
        const long CKM_SSL3_SHA1_MAC = 0x381;

        const long CKM_MD5_KEY_DERIVATION = 0x390;
        const long CKM_MD2_KEY_DERIVATION = 0x391;
        const long CKM_SHA1_KEY_DERIVATION = 0x392;

        const long CKM_PBE_MD2_DES_CBC = 0x3A0;
        const long CKM_PBE_MD5_DES_CBC = 0x3A1;
        const long CKM_PBE_MD5_CAST_CBC = 0x3A2;
        const long CKM_PBE_MD5_CAST3_CBC = 0x3A3;
        const long CKM_PBE_MD5_CAST5_CBC = 0x3A4;
        const long CKM_PBE_MD5_CAST128_CBC = 0x3A4;  /* Deprecated */
        const long CKM_PBE_SHA1_CAST5_CBC = 0x3A5;
        const long CKM_PBE_SHA1_CAST128_CBC = 0x3A5; /* Deprecated */
        const long CKM_PBE_SHA1_RC4_128 = 0x3A6;
        const long CKM_PBE_SHA1_RC4_40 = 0x3A7;
        const long CKM_PBE_SHA1_DES3_EDE_CBC = 0x3A8;
        const long CKM_PBE_SHA1_DES2_EDE_CBC = 0x3A9;
        const long CKM_PBE_SHA1_RC2_128_CBC = 0x3AA;
        const long CKM_PBE_SHA1_RC2_40_CBC = 0x3AB;

        const long CKM_PKCS5_PBKD2 = 0x3B0;

        const long CKM_PBA_SHA1_WITH_SHA1_HMAC = 0x3C0;

        const long CKM_KEY_WRAP_LYNKS = 0x400;
        const long CKM_KEY_WRAP_SET_OAEP = 0x401;

        const long CKM_SKIPJACK_KEY_GEN = 0x1000;
        const long CKM_SKIPJACK_ECB64 = 0x1001;
        const long CKM_SKIPJACK_CBC64 = 0x1002;
        const long CKM_SKIPJACK_OFB64 = 0x1003;
        const long CKM_SKIPJACK_CFB64 = 0x1004;
        const long CKM_SKIPJACK_CFB32 = 0x1005;
        const long CKM_SKIPJACK_CFB16 = 0x1006;
        const long CKM_SKIPJACK_CFB8 = 0x1007;
        const long CKM_SKIPJACK_WRAP = 0x1008;
        const long CKM_SKIPJACK_PRIVATE_WRAP = 0x1009;
        const long CKM_SKIPJACK_RELAYX = 0x100a;
        const long CKM_KEA_KEY_PAIR_GEN = 0x1010;
        const long CKM_KEA_KEY_DERIVE = 0x1011;
        const long CKM_FORTEZZA_TIMESTAMP = 0x1020;
        const long CKM_BATON_KEY_GEN = 0x1030;
        const long CKM_BATON_ECB128 = 0x1031;
        const long CKM_BATON_ECB96 = 0x1032;
        const long CKM_BATON_CBC128 = 0x1033;
        const long CKM_BATON_COUNTER = 0x1034;
        const long CKM_BATON_SHUFFLE = 0x1035;
        const long CKM_BATON_WRAP = 0x1036;

        /* Has been added in v2.20 */
        const long CKM_ECDSA_KEY_PAIR_GEN = 0x1040;
        const long CKM_ECDSA = 0x1041;
        const long CKM_ECDSA_SHA1 = 0x1042;

        const long CKM_JUNIPER_KEY_GEN = 0x1060;
        const long CKM_JUNIPER_ECB128 = 0x1061;
        const long CKM_JUNIPER_CBC128 = 0x1062;
        const long CKM_JUNIPER_COUNTER = 0x1063;
        const long CKM_JUNIPER_SHUFFLE = 0x1064;
        const long CKM_JUNIPER_WRAP = 0x1065;
        const long CKM_FASTHASH = 0x1070;

        const long CKM_AES_KEY_GEN = 0x1080;
        const long CKM_AES_ECB = 0x1081;
        const long CKM_AES_CBC = 0x1082;
        const long CKM_AES_MAC = 0x1083;
        const long CKM_AES_MAC_GENERAL = 0x1084;
        const long CKM_AES_CBC_PAD = 0x1085;

        const long CKM_DSA_PARAMETER_GEN = 0x2000;
        const long CKM_DH_PKCS_PARAMETER_GEN = 0x2001;
        const long CKM_X9_42_DH_PARAMETER_GEN = 0x2002;

        const long CKM_VENDOR_DEFINED = 0x80000000;


        /* CKF_HW means that the operation is performed by dedicated hardware
         * (possibly in addition to software).  A productized implementation
         * will not have this flag set, as all productized implementations will
         * do all cryptographic functions in dedicated hardware.  Software
         * implementations and experimental hardware implementations will not
         * have this flag set, as they will perform cryptographic functions in
         * software. */
        const long CKF_HW = 0x00000001;
        const long CKF_ENCRYPT = 0x00000100;
        const long CKF_DECRYPT = 0x00000200;
        const long CKF_DIGEST = 0x00000400;
        const long CKF_SIGN = 0x00000800;
        const long CKF_SIGN_RECOVER = 0x00001000;
        const long CKF_VERIFY = 0x00002000;
        const long CKF_VERIFY_RECOVER = 0x00004000;
        const long CKF_GENERATE = 0x00008000;
        const long CKF_GENERATE_KEY_PAIR = 0x00010000;
        const long CKF_WRAP = 0x00020000;
        const long CKF_UNWRAP = 0x00040000;
        const long CKF_DERIVE = 0x00080000;
        const long CKF_EXTENSION = 0x80000000;

        /* CK_RV is a value that identifies the return value of a
         * Cryptoki function */
        /* CK_RV was changed from CK_USHORT to CK_ULONG for v2.0 */
        const long CKR_OK = 0x00;
        const long CKR_CANCEL = 0x1;
        const long CKR_HOST_MEMORY = 0x02;
        const long CKR_SLOT_ID_INVALID = 0x03;
        const long CKR_GENERAL_ERROR = 0x05;
        const long CKR_FUNCTION_FAILED = 0x06;
        const long CKR_ARGUMENTS_BAD = 0x07;
        const long CKR_NO_EVENT = 0x08;
        const long CKR_NEED_TO_CREATE_THREADS = 0x09;
        const long CKR_CANT_LOCK = 0x0A;
        const long CKR_ATTRIBUTE_READ_ONLY = 0x10;
        const long CKR_ATTRIBUTE_SENSITIVE = 0x11;
        const long CKR_ATTRIBUTE_TYPE_INVALID = 0x12;
        const long CKR_ATTRIBUTE_VALUE_INVALID = 0x13;
        const long CKR_DATA_INVALID = 0x20;
        const long CKR_DATA_LEN_RANGE = 0x21;
        const long CKR_DEVICE_ERROR = 0x30;
        const long CKR_DEVICE_MEMORY = 0x31;
        const long CKR_DEVICE_REMOVED = 0x32;
        const long CKR_ENCRYPTED_DATA_INVALID = 0x40;
        const long CKR_ENCRYPTED_DATA_LEN_RANGE = 0x41;
        const long CKR_FUNCTION_CANCELED = 0x50;
        const long CKR_FUNCTION_NOT_PARALLEL = 0x51;
        const long CKR_FUNCTION_NOT_SUPPORTED = 0x54;
        const long CKR_KEY_HANDLE_INVALID = 0x60;
        const long CKR_KEY_SIZE_RANGE = 0x62;
        const long CKR_KEY_TYPE_INCONSISTENT = 0x63;
        const long CKR_KEY_NOT_NEEDED = 0x64;
        const long CKR_KEY_CHANGED = 0x65;
        const long CKR_KEY_NEEDED = 0x66;
        const long CKR_KEY_INDIGESTIBLE = 0x67;
        const long CKR_KEY_FUNCTION_NOT_PERMITTED = 0x68;
        const long CKR_KEY_NOT_WRAPPABLE = 0x69;
        const long CKR_KEY_UNEXTRACTABLE = 0x6A;
        const long CKR_MECHANISM_INVALID = 0x70;
        const long CKR_MECHANISM_PARAM_INVALID = 0x71;
        const long CKR_OBJECT_HANDLE_INVALID = 0x82;
        const long CKR_OPERATION_ACTIVE = 0x90;
        const long CKR_OPERATION_NOT_INITIALIZED = 0x91;
        const long CKR_PIN_INCORRECT = 0xA0;
        const long CKR_PIN_INVALID = 0xA1;
        const long CKR_PIN_LEN_RANGE = 0xA2;
        const long CKR_PIN_EXPIRED = 0xA3;
        const long CKR_PIN_LOCKED = 0xA4;
        const long CKR_SESSION_CLOSED = 0xB0;
        const long CKR_SESSION_COUNT = 0xB1;
        const long CKR_SESSION_HANDLE_INVALID = 0xB3;
        const long CKR_SESSION_PARALLEL_NOT_SUPPORTED = 0xB4;
        const long CKR_SESSION_READ_ONLY = 0xB5;
        const long CKR_SESSION_EXISTS = 0xB6;
        const long CKR_SESSION_READ_ONLY_EXISTS = 0xB7;
        const long CKR_SESSION_READ_WRITE_SO_EXISTS = 0xB8;
        const long CKR_SIGNATURE_INVALID = 0xC0;
        const long CKR_SIGNATURE_LEN_RANGE = 0xC1;
        const long CKR_TEMPLATE_INCOMPLETE = 0xD0;
        const long CKR_TEMPLATE_INCONSISTENT = 0xD1;
        const long CKR_TOKEN_NOT_PRESENT = 0xE0;
        const long CKR_TOKEN_NOT_RECOGNIZED = 0xE1;
        const long CKR_TOKEN_WRITE_PROTECTED = 0xE2;
        const long CKR_UNWRAPPING_KEY_HANDLE_INVALID = 0xF0;
        const long CKR_UNWRAPPING_KEY_SIZE_RANGE = 0xF1;
        const long CKR_UNWRAPPING_KEY_TYPE_INCONSISTENT = 0xF2;
        const long CKR_USER_ALREADY_LOGGED_IN = 0x100;
        const long CKR_USER_NOT_LOGGED_IN = 0x101;
        const long CKR_USER_PIN_NOT_INITIALIZED = 0x102;
        const long CKR_USER_TYPE_INVALID = 0x103;
        /* CKR_USER_ANOTHER_ALREADY_LOGGED_IN is new for v2.01 */
        const long CKR_USER_ANOTHER_ALREADY_LOGGED_IN = 0x104;
        /* CKR_USER_TOO_MANY_TYPES is new for v2.01 */
        const long CKR_USER_TOO_MANY_TYPES = 0x105;
        const long CKR_WRAPPED_KEY_INVALID = 0x110;
        const long CKR_WRAPPED_KEY_LEN_RANGE = 0x112;
        const long CKR_WRAPPING_KEY_HANDLE_INVALID = 0x113;
        const long CKR_WRAPPING_KEY_SIZE_RANGE = 0x114;
        const long CKR_WRAPPING_KEY_TYPE_INCONSISTENT = 0x115;
        const long CKR_RANDOM_SEED_NOT_SUPPORTED = 0x120;
        const long CKR_RANDOM_NO_RNG = 0x121;
        const long CKR_BUFFER_TOO_SMALL = 0x150;
        const long CKR_SAVED_STATE_INVALID = 0x160;
        const long CKR_INFORMATION_SENSITIVE = 0x170;
        const long CKR_STATE_UNSAVEABLE = 0x180;
        const long CKR_CRYPTOKI_NOT_INITIALIZED = 0x190;
        const long CKR_CRYPTOKI_ALREADY_INITIALIZED = 0x191;
        const long CKR_MUTEX_BAD = 0x1A0;
        const long CKR_MUTEX_NOT_LOCKED = 0x1A1;
        /// <summary>
        /// Only this exact value gets a name from RetError; a vendor code such as 0x80000001 is
        /// reported as unknown.
        /// </summary>
        const long CKR_VENDOR_DEFINED = 0x80000000;

        /* flags: bit flags that provide capabilities of the slot
         *      Bit Flag              Mask        Meaning
         */
        const long CKF_LIBRARY_CANT_CREATE_OS_THREADS = 0x01;
        const long CKF_OS_LOCKING_OK = 0x02;

        /* The flags parameter is defined as follows:
         *      Bit Flag                Mask        Meaning
         */
        const long CKF_DONT_BLOCK = 1;

        /* The following MGFs are defined */
        const long CKG_MGF1_SHA1 = 0x00000001;

        /* The following encoding parameter sources are defined */
        const long CKZ_DATA_SPECIFIED = 0x00000001;


        /* The following PRFs are defined in PKCS #5 v2.0. */
        const long CKP_PKCS5_PBKD2_HMAC_SHA1 = 0x00000001;

        /* The following salt value sources are defined in PKCS #5 v2.0. */
        const long CKZ_SALT_SPECIFIED = 0x00000001;
        ///// Dll Import definition /////
        [DllImport("User32.dll")]
        public static extern bool SystemParametersInfo(int Action, int Param, IntPtr lpParam, int WinIni);

        [DllImport("kernel32.dll", EntryPoint = "RtlZeroMemory", SetLastError = true)]
        static extern void ZeroMemory(IntPtr dest, UInt32 size);

        [DllImport("kernel32.dll", EntryPoint = "RtlZeroMemory", SetLastError = true)]
        static extern void ZeroMemory(IntPtr dest, IntPtr size);

        /* This function loads the PKCS#11 library and walks all slots connected to this machine.
        *  The slot descriptions are collected in m_AllReader, and the serial numbers of the
        *  tokens on which a session could be opened are returned as a List<String>().
        */
        public List<string> GetAllReader()
        {
            // Placeholder for the first C_GetSlotList call. With pulCount at 0, that call only
            // serves to learn how many slots exist, and its return code is never examined; only
            // the count it writes back is used.
            UInt32 slotBuffer = 0;
            UInt32 pulCount = 0;
            // Cleared on every call so descriptions from an earlier enumeration never linger; the
            // list actually returned is separate and holds token serial numbers only.
            m_AllReader = new List<string>();
            List<string> ReturnReaderValue = new List<string>();
           
            // The library named by PKCS11Lib_v5.pkcs11lib is loaded before any Cryptoki call; if
            // that fails, the caller gets an empty list and m_slotList keeps whatever it held
            // before.
            if ((PKCSLibMod = LoadLibrary(PKCS11Lib_v5.pkcs11lib)) == 0)
            {
                return ReturnReaderValue;
            }
            // The result of C_Initialize is overwritten by the next call without being checked, so
            // a repeated GetAllReader call carries on even when Cryptoki reports it is already
            // initialized.
            rv = PKCS11Lib_v5.C_Initialize(IntPtr.Zero);
            rv = PKCS11Lib_v5.C_GetSlotList(FALSE, ref slotBuffer, ref pulCount);

            // With no slots there is nothing to enumerate, and the empty list is returned before
            // any array or unmanaged buffer is allocated.
            if (pulCount == 0)
            {
                return ReturnReaderValue;
            }

            try
            {
                // Sized from the count the first call reported. The array is pinned so the native
                // side can write into it without the garbage collector moving it, and the pin is
                // released right after the call.
                m_slotList = new int[pulCount];
                GCHandle hSlotList = GCHandle.Alloc(m_slotList, GCHandleType.Pinned);
                IntPtr pSlotList = hSlotList.AddrOfPinnedObject();

                // pulCount is passed by reference again, so if fewer slots are reported now, the
                // loop uses the smaller count. If more slots appeared since the first call, the
                // library reports the buffer as too small, rv is not CKR_OK, and the empty list is
                // returned.
                rv = PKCS11Lib_v5.C_GetSlotList(FALSE, pSlotList, ref pulCount);
                hSlotList.Free();

                if (rv != CKR_OK)
                {
                    return ReturnReaderValue;
                }

                // One unmanaged buffer is reused for every slot. PtrToStructure copies the struct
                // out on each pass, so the buffer must be at least as large as the marshaled
                // CK_SLOT_INFO.
                IntPtr PSlotInfo = Marshal.AllocHGlobal(640);
                for (UInt32 i = 0; i < pulCount; i++)
                {
                    rv = PKCS11Lib_v5.C_GetSlotInfo((UInt32)m_slotList[i], PSlotInfo);
                    // PKCS#11 pads text fields with blanks, so TrimEnd strips the trailing spaces
                    // before the description is stored.
                    String slotName = ((PKCS11Lib_v5.CK_SLOT_INFO)Marshal.PtrToStructure(PSlotInfo, typeof(PKCS11Lib_v5.CK_SLOT_INFO))).slotDescription;
                    m_AllReader.Add(slotName.TrimEnd());
                    uint hSession = 0;
                    // The session shows whether a usable token sits in the slot. A slot where
                    // opening fails still appears in m_AllReader but adds no serial number.
                    rv = PKCS11Lib_v5.C_OpenSession((UInt32)m_slotList[i], (uint)(CKF_SERIAL_SESSION | CKF_RW_SESSION), IntPtr.Zero, IntPtr.Zero, out hSession);

                    if (rv == CKR_OK)
                    {
                        // Allocated for each slot and freed on both the error branch and the
                        // success branch, in the success case after PtrToStructure has copied the
                        // token info out.
                        IntPtr PTokenInfo = Marshal.AllocHGlobal(640);
                        rv = PKCS11Lib_v5.C_GetTokenInfo((UInt32)m_slotList[i], PTokenInfo);

                        // A slot whose token info cannot be read is skipped: its sessions are
                        // closed and its buffer freed before the loop moves to the next slot, so
                        // the bottom of the loop does not run for it.
                        if (rv != CKR_OK)
                        {
                            PKCS11Lib_v5.C_CloseSession(hSession);
                            PKCS11Lib_v5.C_CloseAllSessions((UInt32)m_slotList[i]);
                            Marshal.FreeHGlobal(PTokenInfo);
                            continue;
                        }

                        PKCS11Lib_v5.CK_TOKEN_INFO Token_Info = (PKCS11Lib_v5.CK_TOKEN_INFO)Marshal.PtrToStructure(PTokenInfo, typeof(PKCS11Lib_v5.CK_TOKEN_INFO));
                        Marshal.FreeHGlobal(PTokenInfo);
                        // Trim removes blank padding from both ends of the serial number; these
                        // trimmed strings are what callers receive, in slot order.
                        ReturnReaderValue.Add(Token_Info.serialNumber.Trim());
                    }
                    // Every slot that reaches this point ends with its sessions closed, so
                    // enumeration leaves no session open. Under PKCS#11, C_CloseAllSessions closes
                    // every session this application holds on that slot, not just the one opened
                    // here.
                    PKCS11Lib_v5.C_CloseSession(hSession);
                    PKCS11Lib_v5.C_CloseAllSessions((UInt32)m_slotList[i]);
                }

                Marshal.FreeHGlobal(PSlotInfo);
                if (rv != CKR_OK)
                {
                    return ReturnReaderValue;
                }
            }
            catch (OutOfMemoryException)
            {
                // This handler and the two below it all return the serial numbers gathered before
                // the exception, so a failure midway through the loop yields a partial list
                // instead of an exception.
                return ReturnReaderValue;
            }
            catch (InvalidOperationException)
            {
                return ReturnReaderValue;
            }
            catch
            {
                return ReturnReaderValue;
            }
            return ReturnReaderValue;
        }

        /* This function closes the current session and all sessions on the current slot.
         */
        public bool Logout()
        {
            // The return value of C_CloseSession is not kept; Logout's true or false reflects
            // C_CloseAllSessions alone.
            PKCS11Lib_v5.C_CloseSession(m_hSession);
            // m_slotList must already have been filled by GetAllReader, and m_currentSlotID must
            // be a valid index into it; otherwise this line throws before any status is returned.
            rv = PKCS11Lib_v5.C_CloseAllSessions((uint)m_slotList[m_currentSlotID]);
            if (rv != CKR_OK)
            {
                return false;
            }
            return true;
        }

        /* This function try to convert a Cryptoki return value to a string
         */
        public String RetError(long rv)
        {
            // The parameter hides the rv field, so the code has to be passed in explicitly, for
            // example RetError(rv) after a call. 0xA0 yields "CKR_PIN_INCORRECT" and 0 yields
            // "CKR_OK".
            switch (rv)
            {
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
                case CKR_VENDOR_DEFINED:
                    return "CKR_VENDOR_DEFINED";
            }
            // Reached for any code without a case label, such as 0x04, which sits between
            // CKR_SLOT_ID_INVALID and CKR_GENERAL_ERROR.
            return "UNKNOW_ERROR";
        }
        /* A utility function that compares byte array. This function is
         * used primarily to find whether the search result (e.g. CKA_LABEL attribute)
         * is the same as the one that the caller is looking for.
         * It returns true if both arrays are the same, and false otherwise.
         */
        private static bool ByteArrayCompare(byte[] a1, byte[] a2)
        {
            if (a1.Length != a2.Length)
            {
                return false;
            }
            for (int x = 0; x < a1.Length; x++)
            {
                if (a1[x] != a2[x])
                {
                    return false;
                }
            }

            return true;
        }
        private byte[] ReadByteArrayFromFile(string filename)
        {
            using FileStream fs = new FileStream(filename, FileMode.Open, FileAccess.Read);
            BinaryReader r = new BinaryReader(fs);
            long fileLength = ((new FileInfo(filename)).Length);
            byte[] bytes = r.ReadBytes((int)fileLength);
            fs.Close();

            return bytes;
        }
        /// <summary>
        /// Each pair of hex digits becomes one byte, upper or lower case; for example, "0A1F" gives
        /// {0x0A, 0x1F}, and an empty string gives an empty array. A null string throws, an
        /// odd-length string throws ArgumentOutOfRangeException when Substring reaches the last
        /// lone digit, and a non-hex pair throws FormatException.
        /// </summary>
        public byte[] HexStringToByteArray(String Hex)
        {
            int NumberChars = Hex.Length;
            // Integer division sizes the result at half the character count: 4 characters give 2
            // bytes, and the loop fills index i / 2 on each step of 2.
            byte[] bytes = new byte[NumberChars / 2];
            for (int i = 0; i < NumberChars; i += 2)
                bytes[i / 2] = Convert.ToByte(Hex.Substring(i, 2), 16);
            return bytes;
        }

        Process pProcess = new Process();
    }
}
