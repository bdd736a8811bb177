/*
 * Drives a PKCS#11 token library that is loaded at run time. GetAllReader loads and initializes
 * the module, lists every slot, and records each slot's trimmed description in m_AllReader and its
 * slot ID in m_slotList. It returns the serial numbers of the tokens it can open a session on and
 * read. Logout depends on that state: it closes m_hSession and every session on the slot at index
 * m_currentSlotID of m_slotList, so GetAllReader must have filled m_slotList first. RetError turns
 * a return code into its constant name, and small helpers compare byte arrays, read a whole file
 * and parse hex text.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.IO;
using System.Diagnostics;

namespace FensaTec
{
    /// <summary>
    /// Instances carry state between calls. GetAllReader writes m_AllReader, m_slotList and
    /// PKCSLibMod, and Logout reads m_slotList together with the public m_hSession and
    /// m_currentSlotID that callers set.
    /// </summary>
    public class FeitianLibV2
    {
        /// <summary>
        /// Session handle that Logout passes to C_CloseSession. GetAllReader opens and closes its
        /// own per-slot sessions and does not store any of them here.
        /// </summary>
        public UInt32 m_hSession;                       // Current Session Handle
        /// <summary>
        /// Each GetAllReader call replaces this with a new list, even when the library then fails
        /// to load. It gets one trimmed description per slot visited, including slots whose token
        /// can't be read, so it can be longer than the list GetAllReader returns and its positions
        /// need not match that list.
        /// </summary>
        public List<string> m_AllReader;                //List of All Slot Name of CK_SLOT_INFO
        /// <summary>
        /// This is an index into m_slotList, not a slot ID. Logout reads
        /// m_slotList[m_currentSlotID], so the value must lie between 0 and the slot count minus
        /// one.
        /// </summary>
        public int m_currentSlotID;                     //Current choise of Slot
        public PKCS11Lib_v2.CK_TOKEN_INFO TokenInfo;
        /// <summary>
        /// Code of the latest library call made in GetAllReader or Logout. Each call overwrites it,
        /// so a later check sees only the most recent assignment. RetError's parameter of the same
        /// name hides this field inside that method.
        /// </summary>
        private long rv;                                // Current Result Code.
        /// <summary>
        /// Module handle returned by LoadLibrary. GetAllReader treats 0 as a failed load and
        /// returns an empty list.
        /// </summary>
        int PKCSLibMod;                                 //Lib Pointer of Dll
        /// <summary>
        /// Slot IDs filled by the second C_GetSlotList call, in the order the library reports them.
        /// It stays null until GetAllReader gets past its zero-count check, so Logout before that
        /// point throws.
        /// </summary>
        public int[] m_slotList;                        //List of Slot ID
        public IntPtr hProv;
        public IntPtr hHash;
        public IntPtr hKey;

        /// <summary>
        /// C-style spellings of the boolean and null values, for code written in that style.
        /// </summary>
        public const bool FALSE = false;
        public const bool TRUE = true;
        public const object NULL_PTR = null;
        /// <summary>
        /// -1 marks information the library cannot supply. 0 is shared by the infinite marker, the
        /// invalid handle and the surrender notification, so a 0 on its own does not say which
        /// meaning applies.
        /// </summary>
        public const long CK_UNAVAILABLE_INFORMATION = -1L;
        public const long CK_EFFECTIVELY_INFINITE = 0L;
        public const long CK_INVALID_HANDLE = 0L;
        public const long CKN_SURRENDER = 0L;
        /// <summary>
        /// Slot flag bits. Each is a single power of two so several can be ORed into one flags word
        /// and tested with a bitwise AND; for example 1 | 2 = 3 means a token is present in a
        /// removable device.
        /// </summary>
        public const long CKF_TOKEN_PRESENT = 1L;
        public const long CKF_REMOVABLE_DEVICE = 2L;
        public const long CKF_HW_SLOT = 4L;
        /// <summary>
        /// Token flag bits restart at 1, so CKF_RNG has the same value as CKF_TOKEN_PRESENT and
        /// CKF_WRITE_PROTECTED the same as CKF_REMOVABLE_DEVICE. Which meaning a bit has depends on
        /// the flags field it was read from.
        /// </summary>
        public const long CKF_RNG = 1L;
        public const long CKF_WRITE_PROTECTED = 2L;
        public const long CKF_LOGIN_REQUIRED = 4L;
        public const long CKF_USER_PIN_INITIALIZED = 8L;
        public const long CKF_RESTORE_KEY_NOT_NEEDED = 32L;
        public const long CKF_CLOCK_ON_TOKEN = 64L;
        public const long CKF_PROTECTED_AUTHENTICATION_PATH = 256L;
        public const long CKF_DUAL_CRYPTO_OPERATIONS = 512L;
        private const long CKF_TOKEN_INITIALIZED = 1024L;
        private const long CKF_SECONDARY_AUTHENTICATION = 2048L;
        /// <summary>
        /// PIN state bits run from 65536 up to 8388608, each one bit above the previous. Each bit
        /// can be tested on its own against a token's flags word.
        /// </summary>
        private const long CKF_USER_PIN_COUNT_LOW = 65536L;
        private const long CKF_USER_PIN_FINAL_TRY = 131072L;
        private const long CKF_USER_PIN_LOCKED = 262144L;
        private const long CKF_USER_PIN_TO_BE_CHANGED = 524288L;
        private const long CKF_SO_PIN_COUNT_LOW = 1048576L;
        private const long CKF_SO_PIN_FINAL_TRY = 2097152L;
        private const long CKF_SO_PIN_LOCKED = 4194304L;
        private const long CKF_SO_PIN_TO_BE_CHANGED = 8388608L;
        /// <summary>
        /// User types are plain values, 0 for the security officer and 1 for the normal user, not
        /// bits to combine.
        /// </summary>
        private const long CKU_SO = 0L;
        private const long CKU_USER = 1L;
        /// <summary>
        /// Session states are consecutive values from 0 to 4, not bits, so they are compared with
        /// equality rather than masked.
        /// </summary>
        private const long CKS_RO_PUBLIC_SESSION = 0L;
        private const long CKS_RO_USER_FUNCTIONS = 1L;
        private const long CKS_RW_PUBLIC_SESSION = 2L;
        private const long CKS_RW_USER_FUNCTIONS = 3L;
        private const long CKS_RW_SO_FUNCTIONS = 4L;
        /// <summary>
        /// Flags for opening a session. GetAllReader ORs them into 2 | 4 = 6 to ask for a
        /// read-write serial session.
        /// </summary>
        private const long CKF_RW_SESSION = 2L;
        private const long CKF_SERIAL_SESSION = 4L;
        /// <summary>
        /// Object class values, compared whole against an object's class attribute.
        /// </summary>
        private const long CKO_DATA = 0L;
        private const long CKO_CERTIFICATE = 1L;
        private const long CKO_PUBLIC_KEY = 2L;
        private const long CKO_PRIVATE_KEY = 3L;
        private const long CKO_SECRET_KEY = 4L;
        private const long CKO_HW_FEATURE = 5L;
        /// <summary>
        /// 2147483648 is the highest bit of a 32-bit word. Here and in the later VENDOR_DEFINED
        /// constants it is the lowest value of the range set aside for vendor extensions.
        /// </summary>
        private const long CKO_VENDOR_DEFINED = 2147483648L;
        private const long CKH_MONOTONIC_COUNTER = 1L;
        private const long CKH_CLOCK = 2L;
        private const long CKH_VENDOR_DEFINED = 2147483648L;
        /// <summary>
        /// Key type values. CKK_CAST5 and CKK_CAST128 below are both 24, two names for one key
        /// type, so a switch over these constants can list only one of them.
        /// </summary>
        private const long CKK_RSA = 0L;
        private const long CKK_DSA = 1L;
        private const long CKK_DH = 2L;
        private const long CKK_ECDSA = 3L;
        private const long CKK_KEA = 5L;
        private const long CKK_GENERIC_SECRET = 16L;
        private const long CKK_RC2 = 17L;
        private const long CKK_RC4 = 18L;
        private const long CKK_DES = 19L;
        private const long CKK_DES2 = 20L;
        private const long CKK_DES3 = 21L;
        private const long CKK_CAST = 22L;
        private const long CKK_CAST3 = 23L;
        private const long CKK_CAST5 = 24L;
        private const long CKK_CAST128 = 24L;
        private const long CKK_RC5 = 25L;
        private const long CKK_IDEA = 26L;
        private const long CKK_SKIPJACK = 27L;
        private const long CKK_BATON = 28L;
        private const long CKK_JUNIPER = 29L;
        private const long CKK_CDMF = 30L;
        private const long CKK_VENDOR_DEFINED = 2147483648L;
        /// <summary>
        /// Certificate type values, with the vendor range beginning at the high bit as for object
        /// classes.
        /// </summary>
        private const long CKC_X_509 = 0L;
        private const long CKC_X_509_ATTR_CERT = 1L;
        private const long CKC_VENDOR_DEFINED = 2147483648L;
        /// <summary>
        /// Attribute type codes identify the fields of an object template. Gaps in the numbering,
        /// such as from 3 to 16 and from 18 to 128, separate the attribute groups.
        /// </summary>
        private const long CKA_CLASS = 0L;
        private const long CKA_TOKEN = 1L;
        private const long CKA_PRIVATE = 2L;
        private const long CKA_LABEL = 3L;
        private const long CKA_APPLICATION = 16L;
        private const long CKA_VALUE = 17L;
        private const long CKA_OBJECT_ID = 18L;
        private const long CKA_CERTIFICATE_TYPE = 128L;
        private const long CKA_ISSUER = 129L;
        private const long CKA_SERIAL_NUMBER = 130L;
        private const long CKA_AC_ISSUER = 131L;
        private const long CKA_OWNER = 132L;
        private const long CKA_ATTR_TYPES = 133L;
        private const long CKA_TRUSTED = 134L;
        private const long CKA_KEY_TYPE = 256L;
        private const long CKA_SUBJECT = 257L;
        private const long CKA_ID = 258L;
        private const long CKA_SENSITIVE = 259L;
        private const long CKA_ENCRYPT = 260L;
        private const long CKA_DECRYPT = 261L;
        private const long CKA_WRAP = 262L;
        private const long CKA_UNWRAP = 263L;
        private const long CKA_SIGN = 264L;
        private const long CKA_SIGN_RECOVER = 265L;
        private const long CKA_VERIFY = 266L;
        private const long CKA_VERIFY_RECOVER = 267L;
        private const long CKA_DERIVE = 268L;
        private const long CKA_START_DATE = 272L;
        private const long CKA_END_DATE = 273L;
        private const long CKA_MODULUS = 288L;
        private const long CKA_MODULUS_BITS = 289L;
        private const long CKA_PUBLIC_EXPONENT = 290L;
        private const long CKA_PRIVATE_EXPONENT = 291L;
        private const long CKA_PRIME_1 = 292L;
        private const long CKA_PRIME_2 = 293L;
        private const long CKA_EXPONENT_1 = 294L;
        private const long CKA_EXPONENT_2 = 295L;
        private const long CKA_COEFFICIENT = 296L;
        private const long CKA_PRIME = 304L;
        private const long CKA_SUBPRIME = 305L;
        private const long CKA_BASE = 306L;
        private const long CKA_VALUE_BITS = 352L;
        private const long CKA_VALUE_LEN = 353L;
        private const long CKA_EXTRACTABLE = 354L;
        private const long CKA_LOCAL = 355L;
        private const long CKA_NEVER_EXTRACTABLE = 356L;
        private const long CKA_ALWAYS_SENSITIVE = 357L;
        private const long CKA_KEY_GEN_MECHANISM = 358L;
        private const long CKA_MODIFIABLE = 368L;
        private const long CKA_ECDSA_PARAMS = 384L;
        private const long CKA_EC_POINT = 385L;
        private const long CKA_SECONDARY_AUTH = 512L;
        private const long CKA_AUTH_PIN_FLAGS = 513L;
        private const long CKA_HW_FEATURE_TYPE = 768L;
        private const long CKA_RESET_ON_INIT = 769L;
        private const long CKA_HAS_RESET = 770L;
        private const long CKA_VENDOR_DEFINED = 2147483648L;
        /// <summary>
        /// Vendor attribute codes placed directly above the vendor base value, at base + 1 and base
        /// + 2.
        /// </summary>
        private const long CKA_OBJECT_INDEX = 2147483649L;
        private const long CKA_KEY_ID = 2147483650L;
        /// <summary>
        /// Mechanism codes. Each algorithm family sits in its own block of 16 values, for example
        /// the DES modes at 288 to 293 and the DES3 modes at 305 to 310.
        /// </summary>
        private const long CKM_RSA_PKCS_KEY_PAIR_GEN = 0L;
        private const long CKM_RSA_PKCS = 1L;
        private const long CKM_RSA_9796 = 2L;
        private const long CKM_RSA_X_509 = 3L;
        private const long CKM_MD2_RSA_PKCS = 4L;
        private const long CKM_MD5_RSA_PKCS = 5L;
        private const long CKM_SHA1_RSA_PKCS = 6L;
        private const long CKM_RIPEMD128_RSA_PKCS = 7L;
        private const long CKM_RIPEMD160_RSA_PKCS = 8L;
        private const long CKM_RSA_PKCS_OAEP = 9L;
        private const long CKM_DSA_KEY_PAIR_GEN = 16L;
        private const long CKM_DSA = 17L;
        private const long CKM_DSA_SHA1 = 18L;
        private const long CKM_DH_PKCS_KEY_PAIR_GEN = 32L;
        private const long CKM_DH_PKCS_DERIVE = 33L;
        private const long CKM_RC2_KEY_GEN = 256L;
        private const long CKM_RC2_ECB = 257L;
        private const long CKM_RC2_CBC = 258L;
        private const long CKM_RC2_MAC = 259L;
        private const long CKM_RC2_MAC_GENERAL = 260L;
        private const long CKM_RC2_CBC_PAD = 261L;
        private const long CKM_RC4_KEY_GEN = 272L;
        private const long CKM_RC4 = 273L;
        private const long CKM_DES_KEY_GEN = 288L;
        private const long CKM_DES_ECB = 289L;
        private const long CKM_DES_CBC = 290L;
        private const long CKM_DES_MAC = 291L;
        private const long CKM_DES_MAC_GENERAL = 292L;
        private const long CKM_DES_CBC_PAD = 293L;
        private const long CKM_DES2_KEY_GEN = 304L;
        private const long CKM_DES3_KEY_GEN = 305L;
        private const long CKM_DES3_ECB = 306L;
        private const long CKM_DES3_CBC = 307L;
        private const long CKM_DES3_MAC = 308L;
        private const long CKM_DES3_MAC_GENERAL = 309L;
        private const long CKM_DES3_CBC_PAD = 310L;
        private const long CKM_CDMF_KEY_GEN = 320L;
        private const long CKM_CDMF_ECB = 321L;
        private const long CKM_CDMF_CBC = 322L;
        private const long CKM_CDMF_MAC = 323L;
        private const long CKM_CDMF_MAC_GENERAL = 324L;
        private const long CKM_CDMF_CBC_PAD = 325L;
        private const long CKM_MD2 = 512L;
        private const long CKM_MD2_HMAC = 513L;
        private const long CKM_MD2_HMAC_GENERAL = 514L;
        private const long CKM_MD5 = 528L;
        private const long CKM_MD5_HMAC = 529L;
        private const long CKM_MD5_HMAC_GENERAL = 530L;
        private const long CKM_SHA_1 = 544L;
        private const long CKM_SHA_1_HMAC = 545L;
        private const long CKM_SHA_1_HMAC_GENERAL = 546L;
        private const long CKM_RIPEMD128 = 560L;
        private const long CKM_RIPEMD128_HMAC = 561L;
        private const long CKM_RIPEMD128_HMAC_GENERAL = 562L;
        private const long CKM_RIPEMD160 = 576L;
        private const long CKM_RIPEMD160_HMAC = 577L;
        private const long CKM_RIPEMD160_HMAC_GENERAL = 578L;
        private const long CKM_CAST_KEY_GEN = 768L;
        private const long CKM_CAST_ECB = 769L;
        private const long CKM_CAST_CBC = 770L;
        private const long CKM_CAST_MAC = 771L;
        private const long CKM_CAST_MAC_GENERAL = 772L;
        private const long CKM_CAST_CBC_PAD = 773L;
        private const long CKM_CAST3_KEY_GEN = 784L;
        private const long CKM_CAST3_ECB = 785L;
        private const long CKM_CAST3_CBC = 786L;
        private const long CKM_CAST3_MAC = 787L;
        private const long CKM_CAST3_MAC_GENERAL = 788L;
        private const long CKM_CAST3_CBC_PAD = 789L;
        /// <summary>
        /// The CAST5 and CAST128 names here, and the matching PBE names further down, are pairs
        /// that share one value.
        /// </summary>
        private const long CKM_CAST5_KEY_GEN = 800L;
        private const long CKM_CAST128_KEY_GEN = 800L;
        private const long CKM_CAST5_ECB = 801L;
        private const long CKM_CAST128_ECB = 801L;
        private const long CKM_CAST5_CBC = 802L;
        private const long CKM_CAST128_CBC = 802L;
        private const long CKM_CAST5_MAC = 803L;
        private const long CKM_CAST128_MAC = 803L;
        private const long CKM_CAST5_MAC_GENERAL = 804L;
        private const long CKM_CAST128_MAC_GENERAL = 804L;
        private const long CKM_CAST5_CBC_PAD = 805L;
        private const long CKM_CAST128_CBC_PAD = 805L;
        private const long CKM_RC5_KEY_GEN = 816L;
        private const long CKM_RC5_ECB = 817L;
        private const long CKM_RC5_CBC = 818L;
        private const long CKM_RC5_MAC = 819L;
        private const long CKM_RC5_MAC_GENERAL = 820L;
        private const long CKM_RC5_CBC_PAD = 821L;
        private const long CKM_IDEA_KEY_GEN = 832L;
        private const long CKM_IDEA_ECB = 833L;
        private const long CKM_IDEA_CBC = 834L;
        private const long CKM_IDEA_MAC = 835L;
        private const long CKM_IDEA_MAC_GENERAL = 836L;
        private const long CKM_IDEA_CBC_PAD = 837L;
        private const long CKM_GENERIC_SECRET_KEY_GEN = 848L;
        private const long CKM_CONCATENATE_BASE_AND_KEY = 864L;
        private const long CKM_CONCATENATE_BASE_AND_DATA = 866L;
        private const long CKM_CONCATENATE_DATA_AND_BASE = 867L;
        private const long CKM_XOR_BASE_AND_DATA = 868L;
        private const long CKM_EXTRACT_KEY_FROM_KEY = 869L;
        private const long CKM_SSL3_PRE_MASTER_KEY_GEN = 880L;
        private const long CKM_SSL3_MASTER_KEY_DERIVE = 881L;
        private const long CKM_SSL3_KEY_AND_MAC_DERIVE = 882L;
        private const long CKM_SSL3_MD5_MAC = 896L;
        private const long CKM_SSL3_SHA1_MAC = 897L;
        private const long CKM_MD5_KEY_DERIVATION = 912L;
        private const long CKM_MD2_KEY_DERIVATION = 913L;
        private const long CKM_SHA1_KEY_DERIVATION = 914L;
        private const long CKM_PBE_MD2_DES_CBC = 928L;
        private const long CKM_PBE_MD5_DES_CBC = 929L;
        private const long CKM_PBE_MD5_CAST_CBC = 930L;
        private const long CKM_PBE_MD5_CAST3_CBC = 931L;
        private const long CKM_PBE_MD5_CAST5_CBC = 932L;
        private const long CKM_PBE_MD5_CAST128_CBC = 932L;
        private const long CKM_PBE_SHA1_CAST5_CBC = 933L;
        private const long CKM_PBE_SHA1_CAST128_CBC = 933L;
        private const long CKM_PBE_SHA1_RC4_128 = 934L;
        private const long CKM_PBE_SHA1_RC4_40 = 935L;
        private const long CKM_PBE_SHA1_DES3_EDE_CBC = 936L;
        private const long CKM_PBE_SHA1_DES2_EDE_CBC = 937L;
        private const long CKM_PBE_SHA1_RC2_128_CBC = 938L;
        private const long CKM_PBE_SHA1_RC2_40_CBC = 939L;
        private const long CKM_PKCS5_PBKD2 = 944L;
        private const long CKM_PBA_SHA1_WITH_SHA1_HMAC = 960L;
        private const long CKM_KEY_WRAP_LYNKS = 1024L;
        private const long CKM_KEY_WRAP_SET_OAEP = 1025L;
        private const long CKM_SKIPJACK_KEY_GEN = 4096L;
        private const long CKM_SKIPJACK_ECB64 = 4097L;
        private const long CKM_SKIPJACK_CBC64 = 4098L;
        private const long CKM_SKIPJACK_OFB64 = 4099L;
        private const long CKM_SKIPJACK_CFB64 = 4100L;
        private const long CKM_SKIPJACK_CFB32 = 4101L;
        private const long CKM_SKIPJACK_CFB16 = 4102L;
        private const long CKM_SKIPJACK_CFB8 = 4103L;
        private const long CKM_SKIPJACK_WRAP = 4104L;
        private const long CKM_SKIPJACK_PRIVATE_WRAP = 4105L;
        private const long CKM_SKIPJACK_RELAYX = 4106L;
        private const long CKM_KEA_KEY_PAIR_GEN = 4112L;
        private const long CKM_KEA_KEY_DERIVE = 4113L;
        private const long CKM_FORTEZZA_TIMESTAMP = 4128L;
        private const long CKM_BATON_KEY_GEN = 4144L;
        private const long CKM_BATON_ECB128 = 4145L;
        private const long CKM_BATON_ECB96 = 4146L;
        private const long CKM_BATON_CBC128 = 4147L;
        private const long CKM_BATON_COUNTER = 4148L;
        private const long CKM_BATON_SHUFFLE = 4149L;
        private const long CKM_BATON_WRAP = 4150L;
        private const long CKM_ECDSA_KEY_PAIR_GEN = 4160L;
        private const long CKM_ECDSA = 4161L;
        private const long CKM_ECDSA_SHA1 = 4162L;
        private const long CKM_JUNIPER_KEY_GEN = 4192L;
        private const long CKM_JUNIPER_ECB128 = 4193L;
        private const long CKM_JUNIPER_CBC128 = 4194L;
        private const long CKM_JUNIPER_COUNTER = 4195L;
        private const long CKM_JUNIPER_SHUFFLE = 4196L;
        private const long CKM_JUNIPER_WRAP = 4197L;
        private const long CKM_FASTHASH = 4208L;
        private const long CKM_AES_KEY_GEN = 4224L;
        private const long CKM_AES_ECB = 4225L;
        private const long CKM_AES_CBC = 4226L;
        private const long CKM_AES_MAC = 4227L;
        private const long CKM_AES_MAC_GENERAL = 4228L;
        private const long CKM_AES_CBC_PAD = 4229L;
        private const long CKM_DSA_PARAMETER_GEN = 8192L;
        private const long CKM_DH_PKCS_PARAMETER_GEN = 8193L;
        private const long CKM_X9_42_DH_PARAMETER_GEN = 8194L;
        private const long CKM_VENDOR_DEFINED = 2147483648L;
        /// <summary>
        /// Mechanism capability bits, tested with a bitwise AND against a mechanism's flags. CKF_HW
        /// is 1, like the first slot and token flags, so the same value means different things
        /// depending on the field it comes from.
        /// </summary>
        private const long CKF_HW = 1L;
        private const long CKF_ENCRYPT = 256L;
        private const long CKF_DECRYPT = 512L;
        private const long CKF_DIGEST = 1024L;
        private const long CKF_SIGN = 2048L;
        private const long CKF_SIGN_RECOVER = 4096L;
        private const long CKF_VERIFY = 8192L;
        private const long CKF_VERIFY_RECOVER = 16384L;
        private const long CKF_GENERATE = 32768L;
        private const long CKF_GENERATE_KEY_PAIR = 65536L;
        private const long CKF_WRAP = 131072L;
        private const long CKF_UNWRAP = 262144L;
        private const long CKF_DERIVE = 524288L;
        private const long CKF_EXTENSION = 2147483648L;
        /// <summary>
        /// Return codes. RetError has a case for each of them, so a code added here also needs a
        /// case there to be named.
        /// </summary>
        private const long CKR_OK = 0L;
        private const long CKR_CANCEL = 1L;
        private const long CKR_HOST_MEMORY = 2L;
        private const long CKR_SLOT_ID_INVALID = 3L;
        private const long CKR_GENERAL_ERROR = 5L;
        private const long CKR_FUNCTION_FAILED = 6L;
        private const long CKR_ARGUMENTS_BAD = 7L;
        private const long CKR_NO_EVENT = 8L;
        private const long CKR_NEED_TO_CREATE_THREADS = 9L;
        private const long CKR_CANT_LOCK = 10L;
        private const long CKR_ATTRIBUTE_READ_ONLY = 16L;
        private const long CKR_ATTRIBUTE_SENSITIVE = 17L;
        private const long CKR_ATTRIBUTE_TYPE_INVALID = 18L;
        private const long CKR_ATTRIBUTE_VALUE_INVALID = 19L;
        private const long CKR_DATA_INVALID = 32L;
        private const long CKR_DATA_LEN_RANGE = 33L;
        private const long CKR_DEVICE_ERROR = 48L;
        private const long CKR_DEVICE_MEMORY = 49L;
        private const long CKR_DEVICE_REMOVED = 50L;
        private const long CKR_ENCRYPTED_DATA_INVALID = 64L;
        private const long CKR_ENCRYPTED_DATA_LEN_RANGE = 65L;
        private const long CKR_FUNCTION_CANCELED = 80L;
        private const long CKR_FUNCTION_NOT_PARALLEL = 81L;
        private const long CKR_FUNCTION_NOT_SUPPORTED = 84L;
        private const long CKR_KEY_HANDLE_INVALID = 96L;
        private const long CKR_KEY_SIZE_RANGE = 98L;
        private const long CKR_KEY_TYPE_INCONSISTENT = 99L;
        private const long CKR_KEY_NOT_NEEDED = 100L;
        private const long CKR_KEY_CHANGED = 101L;
        private const long CKR_KEY_NEEDED = 102L;
        private const long CKR_KEY_INDIGESTIBLE = 103L;
        private const long CKR_KEY_FUNCTION_NOT_PERMITTED = 104L;
        private const long CKR_KEY_NOT_WRAPPABLE = 105L;
        private const long CKR_KEY_UNEXTRACTABLE = 106L;
        private const long CKR_MECHANISM_INVALID = 112L;
        private const long CKR_MECHANISM_PARAM_INVALID = 113L;
        private const long CKR_OBJECT_HANDLE_INVALID = 130L;
        private const long CKR_OPERATION_ACTIVE = 144L;
        private const long CKR_OPERATION_NOT_INITIALIZED = 145L;
        private const long CKR_PIN_INCORRECT = 160L;
        private const long CKR_PIN_INVALID = 161L;
        private const long CKR_PIN_LEN_RANGE = 162L;
        private const long CKR_PIN_EXPIRED = 163L;
        private const long CKR_PIN_LOCKED = 164L;
        private const long CKR_SESSION_CLOSED = 176L;
        private const long CKR_SESSION_COUNT = 177L;
        private const long CKR_SESSION_HANDLE_INVALID = 179L;
        private const long CKR_SESSION_PARALLEL_NOT_SUPPORTED = 180L;
        private const long CKR_SESSION_READ_ONLY = 181L;
        private const long CKR_SESSION_EXISTS = 182L;
        private const long CKR_SESSION_READ_ONLY_EXISTS = 183L;
        private const long CKR_SESSION_READ_WRITE_SO_EXISTS = 184L;
        private const long CKR_SIGNATURE_INVALID = 192L;
        private const long CKR_SIGNATURE_LEN_RANGE = 193L;
        private const long CKR_TEMPLATE_INCOMPLETE = 208L;
        private const long CKR_TEMPLATE_INCONSISTENT = 209L;
        private const long CKR_TOKEN_NOT_PRESENT = 224L;
        private const long CKR_TOKEN_NOT_RECOGNIZED = 225L;
        private const long CKR_TOKEN_WRITE_PROTECTED = 226L;
        private const long CKR_UNWRAPPING_KEY_HANDLE_INVALID = 240L;
        private const long CKR_UNWRAPPING_KEY_SIZE_RANGE = 241L;
        private const long CKR_UNWRAPPING_KEY_TYPE_INCONSISTENT = 242L;
        private const long CKR_USER_ALREADY_LOGGED_IN = 256L;
        private const long CKR_USER_NOT_LOGGED_IN = 257L;
        private const long CKR_USER_PIN_NOT_INITIALIZED = 258L;
        private const long CKR_USER_TYPE_INVALID = 259L;
        private const long CKR_USER_ANOTHER_ALREADY_LOGGED_IN = 260L;
        private const long CKR_USER_TOO_MANY_TYPES = 261L;
        private const long CKR_WRAPPED_KEY_INVALID = 272L;
        private const long CKR_WRAPPED_KEY_LEN_RANGE = 274L;
        private const long CKR_WRAPPING_KEY_HANDLE_INVALID = 275L;
        private const long CKR_WRAPPING_KEY_SIZE_RANGE = 276L;
        private const long CKR_WRAPPING_KEY_TYPE_INCONSISTENT = 277L;
        private const long CKR_RANDOM_SEED_NOT_SUPPORTED = 288L;
        private const long CKR_RANDOM_NO_RNG = 289L;
        private const long CKR_BUFFER_TOO_SMALL = 336L;
        private const long CKR_SAVED_STATE_INVALID = 352L;
        private const long CKR_INFORMATION_SENSITIVE = 368L;
        private const long CKR_STATE_UNSAVEABLE = 384L;
        private const long CKR_CRYPTOKI_NOT_INITIALIZED = 400L;
        private const long CKR_CRYPTOKI_ALREADY_INITIALIZED = 401L;
        private const long CKR_MUTEX_BAD = 416L;
        private const long CKR_MUTEX_NOT_LOCKED = 417L;
        private const long CKR_VENDOR_DEFINED = 2147483648L;
        /// <summary>
        /// Initialization and wait flags. These, and the generator, source and PRF values below,
        /// all start at 1 within their own field, so their equal values do not clash.
        /// </summary>
        private const long CKF_LIBRARY_CANT_CREATE_OS_THREADS = 1L;
        private const long CKF_OS_LOCKING_OK = 2L;
        private const long CKF_DONT_BLOCK = 1L;
        private const long CKG_MGF1_SHA1 = 1L;
        private const long CKZ_DATA_SPECIFIED = 1L;
        private const long CKP_PKCS5_PBKD2_HMAC_SHA1 = 1L;
        private const long CKZ_SALT_SPECIFIED = 1L;

        Process pProcess = new Process();
        #region Chen Lib va cac H file gia lap
        /// <summary>
        /// Returns the module handle as an int, or 0 when loading fails. GetAllReader treats that 0
        /// as failure.
        /// </summary>
        [DllImport("kernel32.dll", EntryPoint = "LoadLibrary")]//Con tro ham LoadLib
        private static extern int LoadLibrary([MarshalAs(UnmanagedType.LPStr)] string lpLibFileName);
        /// <summary>
        /// Looks up an exported function by name in a module handle of the same int form that
        /// LoadLibrary returns.
        /// </summary>
        [DllImport("kernel32.dll", EntryPoint = "GetProcAddress")]//Tra ve con tro ham
        private static extern IntPtr GetProcAddress(int hModule, [MarshalAs(UnmanagedType.LPStr)] string lpProcName);
        /// <summary>
        /// Takes the int module handle that LoadLibrary returned.
        /// </summary>
        [DllImport("kernel32.dll", EntryPoint = "FreeLibrary")]//Giai phong vung nho cua dll
        private static extern bool FreeLibrary(int hModule);
        /// <summary>
        /// Both ZeroMemory overloads bind to the same RtlZeroMemory entry point. They differ only
        /// in whether the byte count is passed as a uint or as an IntPtr.
        /// </summary>
        [DllImport("kernel32.dll", EntryPoint = "RtlZeroMemory", SetLastError = true)]
        private static extern void ZeroMemory(IntPtr dest, uint size);
        [DllImport("kernel32.dll", EntryPoint = "RtlZeroMemory", SetLastError = true)]
        private static extern void ZeroMemory(IntPtr dest, IntPtr size);
        /// <summary>
        /// User32 system parameter call, with the action code and the pointer argument passed
        /// straight through.
        /// </summary>
        [DllImport("User32.dll", EntryPoint = "SystemParametersInfo")]
        public static extern bool SystemParametersInfo(int Action, int Param, IntPtr lpParam, int WinIni);

        /// <summary>
        /// Enumerates every slot and returns the trimmed serial numbers of the tokens whose
        /// information it could read. If the library does not load, if no slot is listed, or if the
        /// slot ID fetch fails, it returns an empty list. Any exception returns the serial numbers
        /// gathered up to that point. For example, with three slots where the middle one has no
        /// token, m_AllReader ends with three descriptions and the result holds two serials.
        /// </summary>
        public List<string> GetAllReader()
        {
            UInt32 slotBuffer = 0;
            UInt32 slotCount = 0;


            // Reset before the load check, so a failed call also leaves the slot description list
            // empty.
            m_AllReader = new List<string>();
            List<string> result = new List<string>();

            // A 0 handle means the module could not be loaded, and the method stops before any
            // library call.
            PKCSLibMod = LoadLibrary(PKCS11Lib_v2.pkcs11lib);
            if (PKCSLibMod == 0)
            {
                return result;
            }

            // Its return code is overwritten by the next line before any check, so a library that
            // reports itself as already initialized does not stop enumeration.
            rv = PKCS11Lib_v2.C_Initialize(IntPtr.Zero);
            // First pass of the two-call pattern. With tokenPresent false it counts all slots,
            // with or without a token, and writes only the count into slotCount.
            rv = PKCS11Lib_v2.C_GetSlotList(false, ref slotBuffer, ref slotCount);
            if (slotCount == 0)
            {
                return result;
            }
            // Get Slot ID Device
            try
            {
                // The array is pinned so the native side can write slot IDs straight into it. The
                // handle is freed right after the call, which ends the pinning.
                m_slotList = new int[slotCount];
                GCHandle hSlotID = GCHandle.Alloc(m_slotList, GCHandleType.Pinned);
                IntPtr pSlotList = hSlotID.AddrOfPinnedObject();

                // Second pass: fills m_slotList and can lower slotCount if fewer slots are
                // reported this time. Only a CKR_OK result lets the loop run.
                rv = PKCS11Lib_v2.C_GetSlotList(false, pSlotList, ref slotCount);
                hSlotID.Free();
                if (rv != CKR_OK)
                {
                    return result;
                }
                // Get Information About each Slot
                IntPtr SlotInfoPtr = Marshal.AllocHGlobal(160*4);
                // One 640-byte unmanaged buffer is reused for every slot's info and freed once,
                // after the loop.
                for (uint i = 0; i < slotCount; i++)
                {

                    // Its return code is not checked before the structure is read, so a failing
                    // call yields whatever the buffer already holds.
                    rv = PKCS11Lib_v2.C_GetSlotInfo((uint)m_slotList[i], SlotInfoPtr);

                    var slotInfo = (PKCS11Lib_v2.CK_SLOT_INFO)Marshal.PtrToStructure(SlotInfoPtr, typeof(PKCS11Lib_v2.CK_SLOT_INFO));
                    string slotname = slotInfo.slotDescription;
                    // Slot descriptions are padded at the end with blanks, so TrimEnd removes that
                    // padding and leaves any leading text as it is.
                    m_AllReader.Add(slotname.TrimEnd());

                    // Open Session With Each Slot
                    UInt32 hconnect = 0;
                    // Opens a read-write serial session with no callback (flags 2 | 4 = 6). A
                    // failed open skips the token read, so the slot gets a description but no
                    // serial number.
                    rv = PKCS11Lib_v2.C_OpenSession((uint)m_slotList[i], (uint)(CKF_RW_SESSION | CKF_SERIAL_SESSION), IntPtr.Zero, IntPtr.Zero, out hconnect);
                    if (rv == CKR_OK)
                    {
                        //if open session Ok => Read Information about Token Storage
                        IntPtr TokenInfoPtr = Marshal.AllocHGlobal(160*4);
                        // Token info is read into a fresh 640-byte buffer for each slot that
                        // opened a session.
                        rv = PKCS11Lib_v2.C_GetTokenInfo((uint)m_slotList[i], TokenInfoPtr);
                        // On failure the session and every other session on this slot are closed
                        // and the buffer is freed. `continue` then skips the shared close calls
                        // below, so nothing is closed twice.
                        if (rv != CKR_OK)
                        {
                            PKCS11Lib_v2.C_CloseSession(hconnect);
                            PKCS11Lib_v2.C_CloseAllSessions((uint)m_slotList[i]);
                            Marshal.FreeHGlobal(TokenInfoPtr);
                            continue;
                        }

                        // The structure is copied out before the buffer is freed, so tokenInfo
                        // stays valid after the free.
                        var tokenInfo = (PKCS11Lib_v2.CK_TOKEN_INFO)Marshal.PtrToStructure(TokenInfoPtr, typeof(PKCS11Lib_v2.CK_TOKEN_INFO));
                        Marshal.FreeHGlobal(TokenInfoPtr);
                        // Trim removes blanks at both ends of the padded serial number.
                        result.Add(tokenInfo.serialNumber.Trim());
                        }
                    // Runs after a successful read and also after a failed open. In the failed
                    // case hconnect still holds its starting value 0.
                    PKCS11Lib_v2.C_CloseSession(hconnect);
                    // Closing all sessions on the slot also ends any session that other code in
                    // this process holds on it.
                    PKCS11Lib_v2.C_CloseAllSessions((uint)m_slotList[i]);
                }
                Marshal.FreeHGlobal(SlotInfoPtr);
                // rv here comes from the last slot's open or token info call. Both outcomes return
                // the same list.
                if (rv != CKR_OK)
                {
                    return result;
                }
            }
            catch (System.OutOfMemoryException error)
            {

                // Any exception ends enumeration with the serials collected so far. Unmanaged
                // buffers allocated before the throw are not freed on this path.
                return result;
            }
            catch (System.InvalidOperationException error)
            {
                return result;
            }
            catch
            {
                return result;
            }

            return result;
        }

        // Logout Token and Close Session
        public bool Logout()
        {
            // Its return code is not checked, so an invalid m_hSession does not by itself make
            // Logout return false.
            PKCS11Lib_v2.C_CloseSession(m_hSession);
            // m_currentSlotID is used as an index. A null m_slotList throws
            // NullReferenceException, and an index out of range throws IndexOutOfRangeException.
            rv = PKCS11Lib_v2.C_CloseAllSessions((uint)m_slotList[m_currentSlotID]);
            if (rv != CKR_OK)
            {
                return false;
            }
            else return true;
        }

        //Return Error Result
        public string RetError(long rv)
        {
            // The cases compare whole values. Of the vendor range, only the base value 2147483648
            // itself is named, so 2147483649 falls to the default.
            switch (rv)
            {
                case CKR_OK: return "CKR_OK";
                case CKR_CANCEL: return "CKR_CANCEL";
                case CKR_HOST_MEMORY: return "CKR_HOST_MEMORY";
                case CKR_SLOT_ID_INVALID: return "CKR_SLOT_ID_INVALID";
                case CKR_GENERAL_ERROR: return "CKR_GENERAL_ERROR";
                case CKR_FUNCTION_FAILED: return "CKR_FUNCTION_FAILED";
                case CKR_ARGUMENTS_BAD: return "CKR_ARGUMENTS_BAD";
                case CKR_NO_EVENT: return "CKR_NO_EVENT";
                case CKR_NEED_TO_CREATE_THREADS: return "CKR_NEED_TO_CREATE_THREADS";
                case CKR_CANT_LOCK: return "CKR_CANT_LOCK";
                case CKR_ATTRIBUTE_READ_ONLY: return "CKR_ATTRIBUTE_READ_ONLY";
                case CKR_ATTRIBUTE_SENSITIVE: return "CKR_ATTRIBUTE_SENSITIVE";
                case CKR_ATTRIBUTE_TYPE_INVALID: return "CKR_ATTRIBUTE_TYPE_INVALID";
                case CKR_ATTRIBUTE_VALUE_INVALID: return "CKR_ATTRIBUTE_VALUE_INVALID";
                case CKR_DATA_INVALID: return "CKR_DATA_INVALID";
                case CKR_DATA_LEN_RANGE: return "CKR_DATA_LEN_RANGE";
                case CKR_DEVICE_ERROR: return "CKR_DEVICE_ERROR";
                case CKR_DEVICE_MEMORY: return "CKR_DEVICE_MEMORY";
                case CKR_DEVICE_REMOVED: return "CKR_DEVICE_REMOVED";
                case CKR_ENCRYPTED_DATA_INVALID: return "CKR_ENCRYPTED_DATA_INVALID";
                case CKR_ENCRYPTED_DATA_LEN_RANGE: return "CKR_ENCRYPTED_DATA_LEN_RANGE";
                case CKR_FUNCTION_CANCELED: return "CKR_FUNCTION_CANCELED";
                case CKR_FUNCTION_NOT_PARALLEL: return "CKR_FUNCTION_NOT_PARALLEL";
                case CKR_FUNCTION_NOT_SUPPORTED: return "CKR_FUNCTION_NOT_SUPPORTED";
                case CKR_KEY_HANDLE_INVALID: return "CKR_KEY_HANDLE_INVALID";
                case CKR_KEY_SIZE_RANGE: return "CKR_KEY_SIZE_RANGE";
                case CKR_KEY_TYPE_INCONSISTENT: return "CKR_KEY_TYPE_INCONSISTENT";
                case CKR_KEY_NOT_NEEDED: return "CKR_KEY_NOT_NEEDED";
                case CKR_KEY_CHANGED: return "CKR_KEY_CHANGED";
                case CKR_KEY_NEEDED: return "CKR_KEY_NEEDED";
                case CKR_KEY_INDIGESTIBLE: return "CKR_KEY_INDIGESTIBLE";
                case CKR_KEY_FUNCTION_NOT_PERMITTED: return "CKR_KEY_FUNCTION_NOT_PERMITTED";
                case CKR_KEY_NOT_WRAPPABLE: return "CKR_KEY_NOT_WRAPPABLE";
                case CKR_KEY_UNEXTRACTABLE: return "CKR_KEY_UNEXTRACTABLE";
                case CKR_MECHANISM_INVALID: return "CKR_MECHANISM_INVALID";
                case CKR_MECHANISM_PARAM_INVALID: return "CKR_MECHANISM_PARAM_INVALID";
                case CKR_OBJECT_HANDLE_INVALID: return "CKR_OBJECT_HANDLE_INVALID";
                case CKR_OPERATION_ACTIVE: return "CKR_OPERATION_ACTIVE";
                case CKR_OPERATION_NOT_INITIALIZED: return "CKR_OPERATION_NOT_INITIALIZED";
                case CKR_PIN_INCORRECT: return "CKR_PIN_INCORRECT";
                case CKR_PIN_INVALID: return "CKR_PIN_INVALID";
                case CKR_PIN_LEN_RANGE: return "CKR_PIN_LEN_RANGE";
                case CKR_PIN_EXPIRED: return "CKR_PIN_EXPIRED";
                case CKR_PIN_LOCKED: return "CKR_PIN_LOCKED";
                case CKR_SESSION_CLOSED: return "CKR_SESSION_CLOSED";
                case CKR_SESSION_COUNT: return "CKR_SESSION_COUNT";
                case CKR_SESSION_HANDLE_INVALID: return "CKR_SESSION_HANDLE_INVALID";
                case CKR_SESSION_PARALLEL_NOT_SUPPORTED: return "CKR_SESSION_PARALLEL_NOT_SUPPORTED";
                case CKR_SESSION_READ_ONLY: return "CKR_SESSION_READ_ONLY";
                case CKR_SESSION_EXISTS: return "CKR_SESSION_EXISTS";
                case CKR_SESSION_READ_ONLY_EXISTS: return "CKR_SESSION_READ_ONLY_EXISTS";
                case CKR_SESSION_READ_WRITE_SO_EXISTS: return "CKR_SESSION_READ_WRITE_SO_EXISTS";
                case CKR_SIGNATURE_INVALID: return "CKR_SIGNATURE_INVALID";
                case CKR_SIGNATURE_LEN_RANGE: return "CKR_SIGNATURE_LEN_RANGE";
                case CKR_TEMPLATE_INCOMPLETE: return "CKR_TEMPLATE_INCOMPLETE";
                case CKR_TEMPLATE_INCONSISTENT: return "CKR_TEMPLATE_INCONSISTENT";
                case CKR_TOKEN_NOT_PRESENT: return "CKR_TOKEN_NOT_PRESENT";
                case CKR_TOKEN_NOT_RECOGNIZED: return "CKR_TOKEN_NOT_RECOGNIZED";
                case CKR_TOKEN_WRITE_PROTECTED: return "CKR_TOKEN_WRITE_PROTECTED";
                case CKR_UNWRAPPING_KEY_HANDLE_INVALID: return "CKR_UNWRAPPING_KEY_HANDLE_INVALID";
                case CKR_UNWRAPPING_KEY_SIZE_RANGE: return "CKR_UNWRAPPING_KEY_SIZE_RANGE";
                case CKR_UNWRAPPING_KEY_TYPE_INCONSISTENT: return "CKR_UNWRAPPING_KEY_TYPE_INCONSISTENT";
                case CKR_USER_ALREADY_LOGGED_IN: return "CKR_USER_ALREADY_LOGGED_IN";
                case CKR_USER_NOT_LOGGED_IN: return "CKR_USER_NOT_LOGGED_IN";
                case CKR_USER_PIN_NOT_INITIALIZED: return "CKR_USER_PIN_NOT_INITIALIZED";
                case CKR_USER_TYPE_INVALID: return "CKR_USER_TYPE_INVALID";
                case CKR_USER_ANOTHER_ALREADY_LOGGED_IN: return "CKR_USER_ANOTHER_ALREADY_LOGGED_IN";
                case CKR_USER_TOO_MANY_TYPES: return "CKR_USER_TOO_MANY_TYPES";
                case CKR_WRAPPED_KEY_INVALID: return "CKR_WRAPPED_KEY_INVALID";
                case CKR_WRAPPED_KEY_LEN_RANGE: return "CKR_WRAPPED_KEY_LEN_RANGE";
                case CKR_WRAPPING_KEY_HANDLE_INVALID: return "CKR_WRAPPING_KEY_HANDLE_INVALID";
                case CKR_WRAPPING_KEY_SIZE_RANGE: return "CKR_WRAPPING_KEY_SIZE_RANGE";
                case CKR_WRAPPING_KEY_TYPE_INCONSISTENT: return "CKR_WRAPPING_KEY_TYPE_INCONSISTENT";
                case CKR_RANDOM_SEED_NOT_SUPPORTED: return "CKR_RANDOM_SEED_NOT_SUPPORTED";
                case CKR_RANDOM_NO_RNG: return "CKR_RANDOM_NO_RNG";
                case CKR_BUFFER_TOO_SMALL: return "CKR_BUFFER_TOO_SMALL";
                case CKR_SAVED_STATE_INVALID: return "CKR_SAVED_STATE_INVALID";
                case CKR_INFORMATION_SENSITIVE: return "CKR_INFORMATION_SENSITIVE";
                case CKR_STATE_UNSAVEABLE: return "CKR_STATE_UNSAVEABLE";
                case CKR_CRYPTOKI_NOT_INITIALIZED: return "CKR_CRYPTOKI_NOT_INITIALIZED";
                case CKR_CRYPTOKI_ALREADY_INITIALIZED: return "CKR_CRYPTOKI_ALREADY_INITIALIZED";
                case CKR_MUTEX_BAD: return "CKR_MUTEX_BAD";
                case CKR_MUTEX_NOT_LOCKED: return "CKR_MUTEX_NOT_LOCKED";
                case CKR_VENDOR_DEFINED: return "CKR_VENDOR_DEFINED";
                // Any code without a constant above, such as 4 or 11, returns this fixed text
                // rather than throwing.
                default: return "UNKNOW_ERROR";
            }
        }
        #endregion

        #region Utilitie
        /// <summary>
        /// Compares two arrays element by element and returns false at the first difference. Two
        /// empty arrays are equal. A null argument throws NullReferenceException when Length is
        /// read.
        /// </summary>
        private static bool ByteArrayCompare(byte[] a1, byte[] a2)
        {
            // Checking the length first keeps the loop from indexing past the shorter array.
            if (a1.Length != a2.Length) return false;

            for (int i = 0; i < a1.Length; i++)
            {
                if (a1[i] != a2[i])
                    return false;
            }

            return true;
        }

        /// <summary>
        /// Returns every byte of the file. A missing file makes the FileStream constructor throw
        /// FileNotFoundException.
        /// </summary>
        private byte[] ReadByteArrayFromFile(string filename)
        {
            //Read Byte Array of File
            using FileStream fileStream = new FileStream(filename, FileMode.Open, FileAccess.Read);
            // The reader wraps the same stream, which the using declaration disposes when the
            // method returns.
            BinaryReader binReader = new BinaryReader(fileStream);
            // The length comes from the file system rather than the stream. A file larger than
            // int.MaxValue bytes turns into a negative count in the cast, and ReadBytes throws
            // ArgumentOutOfRangeException.
            long inputField = new FileInfo(filename).Length;
            byte[] rawData = binReader.ReadBytes((int)inputField);
            // Closing here and disposing again when the method ends is allowed, because a second
            // Dispose on a FileStream does nothing.
            fileStream.Close();
            return rawData;
        }

        /// <summary>
        /// Parses two hex digits per byte, upper or lower case: "0A1f" gives {0x0A, 0x1F}. An empty
        /// string gives an empty array.
        /// </summary>
        public byte[] HexStringToByteArray(String Hex)
        {
            int NumberChars = Hex.Length;
            // With an odd length the division rounds down, and the last pass asks Substring for
            // two characters where only one is left, which throws ArgumentOutOfRangeException.
            byte[] bytes = new byte[NumberChars / 2];
            for (int i = 0; i < NumberChars; i += 2)
                bytes[i / 2] = Convert.ToByte(Hex.Substring(i, 2), 16);
            return bytes;
        }
        #endregion

    }
}
