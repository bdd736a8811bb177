/*
 * Wraps a PKCS#11 (Cryptoki) token library for .NET code. It defines the Cryptoki constant set,
 * lists readers and their tokens, closes sessions and turns return codes into names. GetAllReader
 * loads the library named by PKCS11Lib_v3.pkcs11lib, initializes it and lists every slot. For each
 * slot it records the description in m_AllReader; when a session opens and token information can
 * be read, it also adds the token serial number to the list it returns. It stores the slot IDs in
 * m_slotList, which Logout later indexes with m_currentSlotID, so GetAllReader must run before
 * Logout. Library return codes go into the shared rv field, RetError turns a code into its
 * symbolic name, and small helpers compare byte arrays, read a whole file and parse hex strings.
 */
namespace FensaTec
{
  using System;
  using System.Collections.Generic;
  using System.Diagnostics;
  using System.IO;
  using System.Runtime.InteropServices;

  /// <summary>
  /// All state here belongs to the instance: the loaded module handle, the slot ID array, the
  /// current session handle, the slot index and the last return code. Calls on one instance share
  /// that state; only the native imports and ByteArrayCompare are static.
  /// </summary>
  public class FeitianLibV3
  {
    /// <summary>
    /// C-style aliases for the boolean and null literals. FALSE is passed as the tokenPresent
    /// argument of C_GetSlotList, and Logout returns these in place of false and true. A const of
    /// type object can only hold null.
    /// </summary>
    public const bool FALSE = false;
    public const bool TRUE = true;
    public const object NULL_PTR = null;
    /// <summary>
    /// Special PKCS#11 values: -1 marks information a token cannot supply. Zero serves both as
    /// "effectively infinite" in counters and as the invalid handle, so a zero session or object
    /// handle means none.
    /// </summary>
    public const long CK_UNAVAILABLE_INFORMATION = -1L;
    public const long CK_EFFECTIVELY_INFINITE = 0L;
    public const long CK_INVALID_HANDLE = 0L;
    public const long CKN_SURRENDER = 0L;
    /// <summary>
    /// Slot flags, tested bitwise against the flags field of slot information. They reuse bit
    /// values of the token flags below, so a bit is meaningful only against the structure it came
    /// from.
    /// </summary>
    public const long CKF_TOKEN_PRESENT = 1L;
    public const long CKF_REMOVABLE_DEVICE = 2L;
    public const long CKF_HW_SLOT = 4L;
    /// <summary>
    /// Token flags, each a single bit combined with OR in the token information flags field. For
    /// example, a token that has an RNG and requires login reports at least 1 | 4 = 5.
    /// </summary>
    public const long CKF_RNG = 1L;
    public const long CKF_WRITE_PROTECTED = 2L;
    public const long CKF_LOGIN_REQUIRED = 4L;
    public const long CKF_USER_PIN_INITIALIZED = 8L;
    public const long CKF_RESTORE_KEY_NOT_NEEDED = 32L;
    public const long CKF_CLOCK_ON_TOKEN = 0x40L;
    public const long CKF_PROTECTED_AUTHENTICATION_PATH = 0x100L;
    public const long CKF_DUAL_CRYPTO_OPERATIONS = 0x200L;
    /// <summary>
    /// The constants from here on are private, so code outside the class can use only the slot and
    /// token flags above and reads return codes through RetError.
    /// </summary>
    private const long CKF_TOKEN_INITIALIZED = 0x400L;
    private const long CKF_SECONDARY_AUTHENTICATION = 0x800L;
    private const long CKF_USER_PIN_COUNT_LOW = 0x10000L;
    /// <summary>
    /// PIN retry state bits for the user and security officer PINs, each a separate power of two
    /// from 0x10000 upward, so several can be set at once.
    /// </summary>
    private const long CKF_USER_PIN_FINAL_TRY = 131072L;
    private const long CKF_USER_PIN_LOCKED = 262144L;
    private const long CKF_USER_PIN_TO_BE_CHANGED = 524288L;
    private const long CKF_SO_PIN_COUNT_LOW = 1048576L;
    private const long CKF_SO_PIN_FINAL_TRY = 2097152L;
    private const long CKF_SO_PIN_LOCKED = 4194304L;
    private const long CKF_SO_PIN_TO_BE_CHANGED = 8388608L;
    /// <summary>
    /// User types for login: 0 is the security officer and 1 the normal user.
    /// </summary>
    private const long CKU_SO = 0L;
    private const long CKU_USER = 1L;
    /// <summary>
    /// Session states reported in session information, from read-only public (0) through read/write
    /// security officer functions (4).
    /// </summary>
    private const long CKS_RO_PUBLIC_SESSION = 0L;
    private const long CKS_RO_USER_FUNCTIONS = 1L;
    private const long CKS_RW_PUBLIC_SESSION = 2L;
    private const long CKS_RW_USER_FUNCTIONS = 3L;
    private const long CKS_RW_SO_FUNCTIONS = 4L;
    /// <summary>
    /// Flags for C_OpenSession; GetAllReader combines them as 2 | 4 = 6, a serial read/write
    /// session.
    /// </summary>
    private const long CKF_RW_SESSION = 2L;
    private const long CKF_SERIAL_SESSION = 4L;
    /// <summary>
    /// Object classes stored in the CKA_CLASS attribute; vendor classes start at bit 31.
    /// </summary>
    private const long CKO_DATA = 0L;
    private const long CKO_CERTIFICATE = 1L;
    private const long CKO_PUBLIC_KEY = 2L;
    private const long CKO_PRIVATE_KEY = 3L;
    private const long CKO_SECRET_KEY = 4L;
    private const long CKO_HW_FEATURE = 5L;
    private const long CKO_VENDOR_DEFINED = 0x80000000L;
    private const long CKH_MONOTONIC_COUNTER = 1L;
    private const long CKH_CLOCK = 2L;
    private const long CKH_VENDOR_DEFINED = 0x80000000L;
    /// <summary>
    /// Key types stored in CKA_KEY_TYPE. CKK_CAST5 and CKK_CAST128 both equal 24, so the two names
    /// denote one key type and a switch over these values could list only one of them.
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
    private const long CKK_VENDOR_DEFINED = 0x80000000L;
    private const long CKC_X_509 = 0L;
    private const long CKC_X_509_ATTR_CERT = 1L;
    private const long CKC_VENDOR_DEFINED = 0x80000000L;
    /// <summary>
    /// Attribute types used in templates to read or set object properties. Values are grouped by
    /// area, for example the 0x100 block for general key attributes, 0x120 for RSA components and
    /// 0x130 for DSA/DH domain parameters.
    /// </summary>
    private const long CKA_CLASS = 0L;
    private const long CKA_TOKEN = 1L;
    private const long CKA_PRIVATE = 2L;
    private const long CKA_LABEL = 3L;
    private const long CKA_APPLICATION = 0x10L;
    private const long CKA_VALUE = 0x11L;
    private const long CKA_OBJECT_ID = 0x12L;
    private const long CKA_CERTIFICATE_TYPE = 0x80L;
    private const long CKA_ISSUER = 0x81L;
    private const long CKA_SERIAL_NUMBER = 0x82L;
    private const long CKA_AC_ISSUER = 0x83L;
    private const long CKA_OWNER = 0x84L;
    private const long CKA_ATTR_TYPES = 0x85L;
    private const long CKA_TRUSTED = 0x86L;
    private const long CKA_KEY_TYPE = 0x100L;
    private const long CKA_SUBJECT = 0x101L;
    private const long CKA_ID = 0x102L;
    private const long CKA_SENSITIVE = 0x103L;
    private const long CKA_ENCRYPT = 260L;
    private const long CKA_DECRYPT = 0x105L;
    private const long CKA_WRAP = 262L;
    private const long CKA_UNWRAP = 263L;
    private const long CKA_SIGN = 0x108L;
    private const long CKA_SIGN_RECOVER = 0x109L;
    private const long CKA_VERIFY = 0x10aL;
    private const long CKA_VERIFY_RECOVER = 0x10bL;
    private const long CKA_DERIVE = 0x10cL;
    private const long CKA_START_DATE = 0x110L;
    private const long CKA_END_DATE = 0x111L;
    private const long CKA_MODULUS = 0x120L;
    private const long CKA_MODULUS_BITS = 0x121L;
    private const long CKA_PUBLIC_EXPONENT = 290L;
    private const long CKA_PRIVATE_EXPONENT = 0x123L;
    private const long CKA_PRIME_1 = 0x124L;
    private const long CKA_PRIME_2 = 0x125L;
    private const long CKA_EXPONENT_1 = 0x126L;
    private const long CKA_EXPONENT_2 = 0x127L;
    private const long CKA_COEFFICIENT = 0x128L;
    private const long CKA_PRIME = 0x130L;
    private const long CKA_SUBPRIME = 0x131L;
    private const long CKA_BASE = 0x132L;
    private const long CKA_VALUE_BITS = 0x160L;
    private const long CKA_VALUE_LEN = 0x161L;
    private const long CKA_EXTRACTABLE = 0x162L;
    private const long CKA_LOCAL = 0x163L;
    private const long CKA_NEVER_EXTRACTABLE = 0x164L;
    private const long CKA_ALWAYS_SENSITIVE = 0x165L;
    private const long CKA_KEY_GEN_MECHANISM = 0x166L;
    private const long CKA_MODIFIABLE = 0x170L;
    private const long CKA_ECDSA_PARAMS = 0x180L;
    private const long CKA_EC_POINT = 0x181L;
    private const long CKA_SECONDARY_AUTH = 0x200L;
    private const long CKA_AUTH_PIN_FLAGS = 0x201L;
    private const long CKA_HW_FEATURE_TYPE = 0x300L;
    private const long CKA_RESET_ON_INIT = 0x301L;
    private const long CKA_HAS_RESET = 0x302L;
    private const long CKA_VENDOR_DEFINED = 0x80000000L;
    /// <summary>
    /// Two attribute types placed at CKA_VENDOR_DEFINED + 1 and + 2, inside the range PKCS#11
    /// reserves for vendor extensions.
    /// </summary>
    private const long CKA_OBJECT_INDEX = 0x80000001L;
    private const long CKA_KEY_ID = 0x80000002L;
    /// <summary>
    /// Mechanism types that name the algorithm passed to operations such as encryption, signing or
    /// key generation. Families sit in blocks of 0x10, for example DES at 0x120 to 0x125 and AES at
    /// 0x1080 to 0x1085.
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
    private const long CKM_DSA_KEY_PAIR_GEN = 0x10L;
    private const long CKM_DSA = 0x11L;
    private const long CKM_DSA_SHA1 = 0x12L;
    private const long CKM_DH_PKCS_KEY_PAIR_GEN = 0x20L;
    private const long CKM_DH_PKCS_DERIVE = 0x21L;
    private const long CKM_RC2_KEY_GEN = 0x100L;
    private const long CKM_RC2_ECB = 0x101L;
    private const long CKM_RC2_CBC = 0x102L;
    private const long CKM_RC2_MAC = 0x103L;
    private const long CKM_RC2_MAC_GENERAL = 260L;
    private const long CKM_RC2_CBC_PAD = 0x105L;
    private const long CKM_RC4_KEY_GEN = 0x110L;
    private const long CKM_RC4 = 0x111L;
    private const long CKM_DES_KEY_GEN = 0x120L;
    private const long CKM_DES_ECB = 0x121L;
    private const long CKM_DES_CBC = 0x122L;
    private const long CKM_DES_MAC = 0x123L;
    private const long CKM_DES_MAC_GENERAL = 0x124L;
    private const long CKM_DES_CBC_PAD = 0x125L;
    private const long CKM_DES2_KEY_GEN = 0x130L;
    private const long CKM_DES3_KEY_GEN = 0x131L;
    private const long CKM_DES3_ECB = 0x132L;
    private const long CKM_DES3_CBC = 0x133L;
    private const long CKM_DES3_MAC = 0x134L;
    private const long CKM_DES3_MAC_GENERAL = 0x135L;
    private const long CKM_DES3_CBC_PAD = 0x136L;
    private const long CKM_CDMF_KEY_GEN = 320L;
    private const long CKM_CDMF_ECB = 0x141L;
    private const long CKM_CDMF_CBC = 0x142L;
    private const long CKM_CDMF_MAC = 0x143L;
    private const long CKM_CDMF_MAC_GENERAL = 0x144L;
    private const long CKM_CDMF_CBC_PAD = 0x145L;
    private const long CKM_MD2 = 0x200L;
    private const long CKM_MD2_HMAC = 0x201L;
    private const long CKM_MD2_HMAC_GENERAL = 0x202L;
    private const long CKM_MD5 = 0x210L;
    private const long CKM_MD5_HMAC = 0x211L;
    private const long CKM_MD5_HMAC_GENERAL = 530L;
    private const long CKM_SHA_1 = 0x220L;
    private const long CKM_SHA_1_HMAC = 0x221L;
    private const long CKM_SHA_1_HMAC_GENERAL = 0x222L;
    private const long CKM_RIPEMD128 = 0x230L;
    private const long CKM_RIPEMD128_HMAC = 0x231L;
    private const long CKM_RIPEMD128_HMAC_GENERAL = 0x232L;
    private const long CKM_RIPEMD160 = 0x240L;
    private const long CKM_RIPEMD160_HMAC = 0x241L;
    private const long CKM_RIPEMD160_HMAC_GENERAL = 0x242L;
    private const long CKM_CAST_KEY_GEN = 0x300L;
    private const long CKM_CAST_ECB = 0x301L;
    private const long CKM_CAST_CBC = 770L;
    private const long CKM_CAST_MAC = 0x303L;
    private const long CKM_CAST_MAC_GENERAL = 0x304L;
    private const long CKM_CAST_CBC_PAD = 0x305L;
    private const long CKM_CAST3_KEY_GEN = 0x310L;
    private const long CKM_CAST3_ECB = 0x311L;
    private const long CKM_CAST3_CBC = 0x312L;
    private const long CKM_CAST3_MAC = 0x313L;
    private const long CKM_CAST3_MAC_GENERAL = 0x314L;
    private const long CKM_CAST3_CBC_PAD = 0x315L;
    /// <summary>
    /// The CAST5 and CAST128 mechanisms come in alias pairs with identical values, 800 through
    /// 0x325; the PBE CAST5/CAST128 pairs further down do the same.
    /// </summary>
    private const long CKM_CAST5_KEY_GEN = 800L;
    private const long CKM_CAST128_KEY_GEN = 800L;
    private const long CKM_CAST5_ECB = 0x321L;
    private const long CKM_CAST128_ECB = 0x321L;
    private const long CKM_CAST5_CBC = 0x322L;
    private const long CKM_CAST128_CBC = 0x322L;
    private const long CKM_CAST5_MAC = 0x323L;
    private const long CKM_CAST128_MAC = 0x323L;
    private const long CKM_CAST5_MAC_GENERAL = 0x324L;
    private const long CKM_CAST128_MAC_GENERAL = 0x324L;
    private const long CKM_CAST5_CBC_PAD = 0x325L;
    private const long CKM_CAST128_CBC_PAD = 0x325L;
    private const long CKM_RC5_KEY_GEN = 0x330L;
    private const long CKM_RC5_ECB = 0x331L;
    private const long CKM_RC5_CBC = 0x332L;
    private const long CKM_RC5_MAC = 0x333L;
    private const long CKM_RC5_MAC_GENERAL = 820L;
    private const long CKM_RC5_CBC_PAD = 0x335L;
    private const long CKM_IDEA_KEY_GEN = 0x340L;
    private const long CKM_IDEA_ECB = 0x341L;
    private const long CKM_IDEA_CBC = 0x342L;
    private const long CKM_IDEA_MAC = 0x343L;
    private const long CKM_IDEA_MAC_GENERAL = 0x344L;
    private const long CKM_IDEA_CBC_PAD = 0x345L;
    private const long CKM_GENERIC_SECRET_KEY_GEN = 0x350L;
    private const long CKM_CONCATENATE_BASE_AND_KEY = 0x360L;
    private const long CKM_CONCATENATE_BASE_AND_DATA = 0x362L;
    private const long CKM_CONCATENATE_DATA_AND_BASE = 0x363L;
    private const long CKM_XOR_BASE_AND_DATA = 0x364L;
    private const long CKM_EXTRACT_KEY_FROM_KEY = 0x365L;
    private const long CKM_SSL3_PRE_MASTER_KEY_GEN = 880L;
    private const long CKM_SSL3_MASTER_KEY_DERIVE = 0x371L;
    private const long CKM_SSL3_KEY_AND_MAC_DERIVE = 0x372L;
    private const long CKM_SSL3_MD5_MAC = 0x380L;
    private const long CKM_SSL3_SHA1_MAC = 0x381L;
    private const long CKM_MD5_KEY_DERIVATION = 0x390L;
    private const long CKM_MD2_KEY_DERIVATION = 0x391L;
    private const long CKM_SHA1_KEY_DERIVATION = 0x392L;
    private const long CKM_PBE_MD2_DES_CBC = 0x3a0L;
    private const long CKM_PBE_MD5_DES_CBC = 0x3a1L;
    private const long CKM_PBE_MD5_CAST_CBC = 0x3a2L;
    private const long CKM_PBE_MD5_CAST3_CBC = 0x3a3L;
    private const long CKM_PBE_MD5_CAST5_CBC = 0x3a4L;
    private const long CKM_PBE_MD5_CAST128_CBC = 0x3a4L;
    private const long CKM_PBE_SHA1_CAST5_CBC = 0x3a5L;
    private const long CKM_PBE_SHA1_CAST128_CBC = 0x3a5L;
    private const long CKM_PBE_SHA1_RC4_128 = 0x3a6L;
    private const long CKM_PBE_SHA1_RC4_40 = 0x3a7L;
    private const long CKM_PBE_SHA1_DES3_EDE_CBC = 0x3a8L;
    private const long CKM_PBE_SHA1_DES2_EDE_CBC = 0x3a9L;
    private const long CKM_PBE_SHA1_RC2_128_CBC = 0x3aaL;
    private const long CKM_PBE_SHA1_RC2_40_CBC = 0x3abL;
    private const long CKM_PKCS5_PBKD2 = 0x3b0L;
    private const long CKM_PBA_SHA1_WITH_SHA1_HMAC = 0x3c0L;
    private const long CKM_KEY_WRAP_LYNKS = 0x400L;
    private const long CKM_KEY_WRAP_SET_OAEP = 0x401L;
    private const long CKM_SKIPJACK_KEY_GEN = 0x1000L;
    private const long CKM_SKIPJACK_ECB64 = 0x1001L;
    private const long CKM_SKIPJACK_CBC64 = 0x1002L;
    private const long CKM_SKIPJACK_OFB64 = 0x1003L;
    private const long CKM_SKIPJACK_CFB64 = 0x1004L;
    private const long CKM_SKIPJACK_CFB32 = 0x1005L;
    private const long CKM_SKIPJACK_CFB16 = 0x1006L;
    private const long CKM_SKIPJACK_CFB8 = 0x1007L;
    private const long CKM_SKIPJACK_WRAP = 0x1008L;
    private const long CKM_SKIPJACK_PRIVATE_WRAP = 0x1009L;
    private const long CKM_SKIPJACK_RELAYX = 0x100aL;
    private const long CKM_KEA_KEY_PAIR_GEN = 0x1010L;
    private const long CKM_KEA_KEY_DERIVE = 0x1011L;
    private const long CKM_FORTEZZA_TIMESTAMP = 0x1020L;
    private const long CKM_BATON_KEY_GEN = 0x1030L;
    private const long CKM_BATON_ECB128 = 0x1031L;
    private const long CKM_BATON_ECB96 = 0x1032L;
    private const long CKM_BATON_CBC128 = 0x1033L;
    private const long CKM_BATON_COUNTER = 0x1034L;
    private const long CKM_BATON_SHUFFLE = 0x1035L;
    private const long CKM_BATON_WRAP = 0x1036L;
    private const long CKM_ECDSA_KEY_PAIR_GEN = 0x1040L;
    private const long CKM_ECDSA = 0x1041L;
    private const long CKM_ECDSA_SHA1 = 0x1042L;
    private const long CKM_JUNIPER_KEY_GEN = 0x1060L;
    private const long CKM_JUNIPER_ECB128 = 0x1061L;
    private const long CKM_JUNIPER_CBC128 = 0x1062L;
    private const long CKM_JUNIPER_COUNTER = 0x1063L;
    private const long CKM_JUNIPER_SHUFFLE = 0x1064L;
    private const long CKM_JUNIPER_WRAP = 0x1065L;
    private const long CKM_FASTHASH = 0x1070L;
    private const long CKM_AES_KEY_GEN = 0x1080L;
    private const long CKM_AES_ECB = 0x1081L;
    private const long CKM_AES_CBC = 0x1082L;
    private const long CKM_AES_MAC = 0x1083L;
    private const long CKM_AES_MAC_GENERAL = 0x1084L;
    private const long CKM_AES_CBC_PAD = 0x1085L;
    private const long CKM_DSA_PARAMETER_GEN = 0x2000L;
    private const long CKM_DH_PKCS_PARAMETER_GEN = 0x2001L;
    private const long CKM_X9_42_DH_PARAMETER_GEN = 0x2002L;
    private const long CKM_VENDOR_DEFINED = 0x80000000L;
    /// <summary>
    /// Mechanism capability flags from mechanism information. CKF_ENCRYPT (0x100) shares its bit
    /// with the token flag CKF_PROTECTED_AUTHENTICATION_PATH, so read these bits only from
    /// mechanism information.
    /// </summary>
    private const long CKF_HW = 1L;
    private const long CKF_ENCRYPT = 0x100L;
    private const long CKF_DECRYPT = 0x200L;
    private const long CKF_DIGEST = 0x400L;
    private const long CKF_SIGN = 0x800L;
    private const long CKF_SIGN_RECOVER = 0x1000L;
    private const long CKF_VERIFY = 0x2000L;
    private const long CKF_VERIFY_RECOVER = 0x4000L;
    private const long CKF_GENERATE = 0x8000L;
    private const long CKF_GENERATE_KEY_PAIR = 0x10000L;
    private const long CKF_WRAP = 0x20000L;
    private const long CKF_UNWRAP = 0x40000L;
    private const long CKF_DERIVE = 0x80000L;
    private const long CKF_EXTENSION = 0x80000000L;
    /// <summary>
    /// Return codes (CK_RV) of library calls. RetError has its own case for each constant in this
    /// block, from CKR_OK through CKR_VENDOR_DEFINED.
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
    private const long CKR_ATTRIBUTE_READ_ONLY = 0x10L;
    private const long CKR_ATTRIBUTE_SENSITIVE = 0x11L;
    private const long CKR_ATTRIBUTE_TYPE_INVALID = 0x12L;
    private const long CKR_ATTRIBUTE_VALUE_INVALID = 0x13L;
    private const long CKR_DATA_INVALID = 0x20L;
    private const long CKR_DATA_LEN_RANGE = 0x21L;
    private const long CKR_DEVICE_ERROR = 0x30L;
    private const long CKR_DEVICE_MEMORY = 0x31L;
    private const long CKR_DEVICE_REMOVED = 50L;
    private const long CKR_ENCRYPTED_DATA_INVALID = 0x40L;
    private const long CKR_ENCRYPTED_DATA_LEN_RANGE = 0x41L;
    private const long CKR_FUNCTION_CANCELED = 80L;
    private const long CKR_FUNCTION_NOT_PARALLEL = 0x51L;
    private const long CKR_FUNCTION_NOT_SUPPORTED = 0x54L;
    private const long CKR_KEY_HANDLE_INVALID = 0x60L;
    private const long CKR_KEY_SIZE_RANGE = 0x62L;
    private const long CKR_KEY_TYPE_INCONSISTENT = 0x63L;
    private const long CKR_KEY_NOT_NEEDED = 100L;
    private const long CKR_KEY_CHANGED = 0x65L;
    private const long CKR_KEY_NEEDED = 0x66L;
    private const long CKR_KEY_INDIGESTIBLE = 0x67L;
    private const long CKR_KEY_FUNCTION_NOT_PERMITTED = 0x68L;
    private const long CKR_KEY_NOT_WRAPPABLE = 0x69L;
    private const long CKR_KEY_UNEXTRACTABLE = 0x6aL;
    private const long CKR_MECHANISM_INVALID = 0x70L;
    private const long CKR_MECHANISM_PARAM_INVALID = 0x71L;
    private const long CKR_OBJECT_HANDLE_INVALID = 130L;
    private const long CKR_OPERATION_ACTIVE = 0x90L;
    private const long CKR_OPERATION_NOT_INITIALIZED = 0x91L;
    private const long CKR_PIN_INCORRECT = 160L;
    private const long CKR_PIN_INVALID = 0xa1L;
    private const long CKR_PIN_LEN_RANGE = 162L;
    private const long CKR_PIN_EXPIRED = 0xa3L;
    private const long CKR_PIN_LOCKED = 0xa4L;
    private const long CKR_SESSION_CLOSED = 0xb0L;
    private const long CKR_SESSION_COUNT = 0xb1L;
    private const long CKR_SESSION_HANDLE_INVALID = 0xb3L;
    private const long CKR_SESSION_PARALLEL_NOT_SUPPORTED = 180L;
    private const long CKR_SESSION_READ_ONLY = 0xb5L;
    private const long CKR_SESSION_EXISTS = 0xb6L;
    private const long CKR_SESSION_READ_ONLY_EXISTS = 0xb7L;
    private const long CKR_SESSION_READ_WRITE_SO_EXISTS = 0xb8L;
    private const long CKR_SIGNATURE_INVALID = 0xc0L;
    private const long CKR_SIGNATURE_LEN_RANGE = 0xc1L;
    private const long CKR_TEMPLATE_INCOMPLETE = 0xd0L;
    private const long CKR_TEMPLATE_INCONSISTENT = 0xd1L;
    private const long CKR_TOKEN_NOT_PRESENT = 0xe0L;
    private const long CKR_TOKEN_NOT_RECOGNIZED = 0xe1L;
    private const long CKR_TOKEN_WRITE_PROTECTED = 0xe2L;
    private const long CKR_UNWRAPPING_KEY_HANDLE_INVALID = 240L;
    private const long CKR_UNWRAPPING_KEY_SIZE_RANGE = 0xf1L;
    private const long CKR_UNWRAPPING_KEY_TYPE_INCONSISTENT = 0xf2L;
    private const long CKR_USER_ALREADY_LOGGED_IN = 0x100L;
    private const long CKR_USER_NOT_LOGGED_IN = 0x101L;
    private const long CKR_USER_PIN_NOT_INITIALIZED = 0x102L;
    private const long CKR_USER_TYPE_INVALID = 0x103L;
    private const long CKR_USER_ANOTHER_ALREADY_LOGGED_IN = 0x104L;
    private const long CKR_USER_TOO_MANY_TYPES = 0x105L;
    private const long CKR_WRAPPED_KEY_INVALID = 0x110L;
    private const long CKR_WRAPPED_KEY_LEN_RANGE = 0x112L;
    private const long CKR_WRAPPING_KEY_HANDLE_INVALID = 0x113L;
    private const long CKR_WRAPPING_KEY_SIZE_RANGE = 0x114L;
    private const long CKR_WRAPPING_KEY_TYPE_INCONSISTENT = 0x115L;
    private const long CKR_RANDOM_SEED_NOT_SUPPORTED = 0x120L;
    private const long CKR_RANDOM_NO_RNG = 0x121L;
    private const long CKR_BUFFER_TOO_SMALL = 0x150L;
    private const long CKR_SAVED_STATE_INVALID = 0x160L;
    private const long CKR_INFORMATION_SENSITIVE = 0x170L;
    private const long CKR_STATE_UNSAVEABLE = 0x180L;
    private const long CKR_CRYPTOKI_NOT_INITIALIZED = 400L;
    private const long CKR_CRYPTOKI_ALREADY_INITIALIZED = 0x191L;
    private const long CKR_MUTEX_BAD = 0x1a0L;
    private const long CKR_MUTEX_NOT_LOCKED = 417L;
    private const long CKR_VENDOR_DEFINED = 0x80000000L;
    /// <summary>
    /// The remaining constants are initialization flags, the don't-block flag for slot event waits,
    /// and parameter codes for OAEP and PBKDF2. CKZ_DATA_SPECIFIED and CKZ_SALT_SPECIFIED both
    /// equal 1 because they belong to different parameter structures.
    /// </summary>
    private const long CKF_LIBRARY_CANT_CREATE_OS_THREADS = 1L;
    private const long CKF_OS_LOCKING_OK = 2L;
    private const long CKF_DONT_BLOCK = 1L;
    private const long CKG_MGF1_SHA1 = 1L;
    private const long CKZ_DATA_SPECIFIED = 1L;
    private const long CKP_PKCS5_PBKD2_HMAC_SHA1 = 1L;
    private const long CKZ_SALT_SPECIFIED = 1L;
    /// <summary>
    /// Session handle closed by Logout. GetAllReader opens only temporary sessions and does not
    /// store them here.
    /// </summary>
    public uint m_hSession;
    /// <summary>
    /// Trimmed slot descriptions, one per listed slot in m_slotList order. Each GetAllReader call
    /// rebuilds it; it is null before the first call.
    /// </summary>
    public List<string> m_AllReader = null;
    /// <summary>
    /// An index into m_slotList, not a slot ID. Logout reads m_slotList at this position to find
    /// the slot whose sessions it closes.
    /// </summary>
    public int m_currentSlotID;
    private Process pProcess = new Process();
    public PKCS11Lib_v3.CK_TOKEN_INFO TokenInfo;

    /// <summary>
    /// Return code of the latest library call stored by this instance. RetError's parameter of the
    /// same name hides it inside that method.
    /// </summary>
    private long rv;
    /// <summary>
    /// Module handle from LoadLibrary, held as an int; zero means the load failed.
    /// </summary>
    private int PKCSLibMod;
    /// <summary>
    /// Slot IDs written by the second C_GetSlotList call in GetAllReader. It stays null until a
    /// call finds at least one slot; a later call that finds none leaves the earlier array in
    /// place.
    /// </summary>
    public int[] m_slotList = null;

    public IntPtr hProv;
    public IntPtr hHash;
    public IntPtr hKey;


    /// <summary>
    /// LoadLibrary takes an ANSI file name and returns the module handle, or 0 on failure.
    /// GetAllReader tests for 0 before calling into the library.
    /// </summary>
    [DllImport("kernel32.dll")]
    private static extern int LoadLibrary([MarshalAs(UnmanagedType.LPStr)] string lpLibFileName);

    /// <summary>
    /// Looks up an exported function by ANSI name in a module loaded by LoadLibrary, taking the
    /// handle in the same int form.
    /// </summary>
    [DllImport("kernel32.dll")]
    private static extern IntPtr GetProcAddress(int hModule, [MarshalAs(UnmanagedType.LPStr)] string lpProcName);

    [DllImport("kernel32.dll")]
    private static extern bool FreeLibrary(int hModule);

    /// <summary>
    /// Both ZeroMemory overloads bind to RtlZeroMemory, which fills size bytes at dest with zeros.
    /// They differ only in whether size is passed as a 32-bit uint or a pointer-sized IntPtr.
    /// </summary>
    [DllImport("kernel32.dll", EntryPoint = "RtlZeroMemory", SetLastError = true)]
    static extern void ZeroMemory
    (
      IntPtr dest,
      uint size
    );

    [DllImport("kernel32.dll", EntryPoint = "RtlZeroMemory", SetLastError = true)]
    static extern void ZeroMemory
    (
      IntPtr dest,
      IntPtr size
    );


    [DllImport("User32.dll")]
    public static extern bool SystemParametersInfo(int Action, int Param, IntPtr lpParam, int WinIni);

    /// <summary>
    /// Lists every slot, including readers with no token, and returns the serial numbers of the
    /// tokens it could read. As side effects, m_AllReader gets one description per slot and
    /// m_slotList the slot IDs. The returned list can therefore be shorter than m_AllReader, and
    /// its indexes need not match. A failed load, a zero slot count, a failed listing or an
    /// exception inside the try block returns the serials collected so far, which may be an empty
    /// list.
    /// </summary>
    public List<string> GetAllReader()
    {
      // slotBuffer is a one-element scratch target for the counting call. pulCount is in/out: it
      // holds the buffer capacity on entry and the slot count on return.
      uint slotBuffer = 0;
      uint pulCount = 0;
      uint slotIndex;

      // Replaced on every call, so descriptions from an earlier enumeration never mix with this
      // one. ReaderArray is the result and holds serial numbers.
      m_AllReader = new List<string>();
      List<string> ReaderArray = new List<string>();

      // If the library file cannot be loaded, the method returns an empty list before calling any
      // Cryptoki function.
      if ((PKCSLibMod = LoadLibrary(PKCS11Lib_v3.pkcs11lib)) == 0)
        return ReaderArray;

      //Get slot count
      rv = PKCS11Lib_v3.C_Initialize(IntPtr.Zero);
      // tokenPresent is FALSE, so empty readers are counted too. With pulCount at 0, the library
      // reports the number of slots in pulCount. Neither this call's code nor the C_Initialize
      // result above is checked; only a zero count stops the method.
      rv = PKCS11Lib_v3.C_GetSlotList(FALSE, ref slotBuffer, ref pulCount);
      if (pulCount == 0)
        return ReaderArray;

      try
      {
        //Get slot list
        m_slotList = new int[pulCount];
        // The array is pinned so the garbage collector cannot move it while native code writes
        // slot IDs through the raw pointer. The pin is released right after the call; pulCount now
        // gives the array length as the capacity.
        GCHandle hSlotList = GCHandle.Alloc(m_slotList, GCHandleType.Pinned);
        IntPtr pSlotList = hSlotList.AddrOfPinnedObject();
        rv = PKCS11Lib_v3.C_GetSlotList(FALSE, pSlotList, ref pulCount);
        hSlotList.Free();

        // Only this second listing's code is checked. On failure the method returns the
        // still-empty ReaderArray, but m_slotList already holds the new array.
        if (rv != CKR_OK)
          return ReaderArray;

        // One fixed-size unmanaged buffer is reused for every slot's information. Each query
        // overwrites it before its contents are copied into a managed CK_SLOT_INFO, and it is
        // freed after the loop.
        IntPtr pSlotInfo = Marshal.AllocHGlobal(640);

        //Get slot information
        PKCS11Lib_v3.CK_SLOT_INFO slotInfo;
        // Runs over the count from the second listing, so m_AllReader gains one entry per slot
        // whether or not a token is found there.
        for (slotIndex = 0; slotIndex < pulCount; slotIndex++)
        {
          rv = PKCS11Lib_v3.C_GetSlotInfo((uint)m_slotList[slotIndex], pSlotInfo);
          slotInfo = (PKCS11Lib_v3.CK_SLOT_INFO)Marshal.PtrToStructure(pSlotInfo, typeof(PKCS11Lib_v3.CK_SLOT_INFO));
          string slotDescription = slotInfo.slotDescription;
          // PKCS#11 pads fixed-length text fields with spaces, so only the trailing padding is
          // removed here.
          m_AllReader.Add(slotDescription.TrimEnd());

          // Open session
          uint hSessionTemp = 0;
          // The flags evaluate to 4 | 2 = 6, a serial read/write session. Only success of the open
          // is used: token information below is queried by slot ID, not through the session
          // handle.
          rv = PKCS11Lib_v3.C_OpenSession((uint)m_slotList[slotIndex], (uint)(CKF_SERIAL_SESSION | CKF_RW_SESSION), IntPtr.Zero, IntPtr.Zero, out hSessionTemp);
          if (rv == CKR_OK)
          {
            //Get token information
            IntPtr pTokenInfo = Marshal.AllocHGlobal(640);

            // A separate unmanaged buffer is allocated for each token and freed on both paths
            // below.
            rv = PKCS11Lib_v3.C_GetTokenInfo((uint)m_slotList[slotIndex], pTokenInfo);
            // On failure the slot is skipped: the temporary session and any others on the slot are
            // closed and the buffer is freed. continue then bypasses the closing calls at the end
            // of the loop body, so they do not run twice.
            if (rv != CKR_OK)
            {
              PKCS11Lib_v3.C_CloseSession(hSessionTemp);
              PKCS11Lib_v3.C_CloseAllSessions((uint)m_slotList[slotIndex]);
              Marshal.FreeHGlobal(pTokenInfo);
              continue;
            }

            // The structure is copied into managed memory before the buffer is freed, so tokenInfo
            // stays valid afterwards.
            PKCS11Lib_v3.CK_TOKEN_INFO tokenInfo = (PKCS11Lib_v3.CK_TOKEN_INFO)Marshal.PtrToStructure(pTokenInfo, typeof(PKCS11Lib_v3.CK_TOKEN_INFO));
            Marshal.FreeHGlobal(pTokenInfo);

            //Get Token Serial Number
            ReaderArray.Add(tokenInfo.serialNumber.Trim());
          }

          // Runs whether or not the session opened. When it did not, hSessionTemp is still 0,
          // which is CK_INVALID_HANDLE. Closing all sessions on the slot also ends any other
          // sessions this application holds on that slot.
          PKCS11Lib_v3.C_CloseSession(hSessionTemp);
          PKCS11Lib_v3.C_CloseAllSessions((uint)m_slotList[slotIndex]);
        }

        // Freed only when the loop runs to the end.
        Marshal.FreeHGlobal(pSlotInfo);

        if (rv != CKR_OK)
          return ReaderArray;
      }
      catch (OutOfMemoryException)
      {
        // Each handler returns the serials gathered before the exception, so callers cannot tell a
        // failed enumeration from a short one.
        return ReaderArray;
      }
      catch (InvalidOperationException)
      {
        return ReaderArray;
      }
      catch (Exception)
      {
        return ReaderArray;
      }

      return ReaderArray;
    }

    /// <summary>
    /// Close the current session and all sessions of the current slot
    /// </summary>
    /// <returns></returns>
    public bool Logout()
    {
      //Logout
      PKCS11Lib_v3.C_CloseSession(m_hSession);
      // m_currentSlotID is an index into m_slotList, so GetAllReader must have filled the array
      // and the index must lie within it, or this line throws. The result of C_CloseSession above
      // is discarded; only this call decides the return value.
      rv = PKCS11Lib_v3.C_CloseAllSessions((uint)m_slotList[m_currentSlotID]);

      if (rv != CKR_OK)
        return FALSE;

      return TRUE;
    }

    /// <summary>
    /// Maps a CK_RV code to its constant name as text; for example, RetError(160) returns
    /// "CKR_PIN_INCORRECT". Only exact matches count, so a vendor code such as 0x80000001 falls
    /// through to the default text. The parameter hides the rv field, so the code must be passed in
    /// explicitly.
    /// </summary>
    public string RetError(long rv)
    {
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

        // Any value without a case, including vendor codes above 0x80000000, returns this fixed
        // text and the numeric code is lost.
        default:
          return "UNKNOW_ERROR";
      }
    }

    /// <summary>
    /// ByteArrayCompare 
    /// </summary>
    private static bool ByteArrayCompare(byte[] a1, byte[] a2)
    {
      // Different lengths decide at once. Equal lengths, including two empty arrays, go on to the
      // byte loop, which returns at the first mismatch. A null argument throws.
      if (a1.Length != a2.Length)
        return false;

      for (var i = 0; i < a1.Length; i++)
        if (a1[i] != a2[i])
          return false;

      return true;
    }

    /// <summary>
    /// Reads the whole file in one call; a missing file throws from the FileStream constructor. The
    /// length from FileInfo is cast to int, so it must fit in an int, and ReadBytes returns fewer
    /// bytes if the stream ends first. The explicit Close runs before the using statement disposes
    /// the same stream at return.
    /// </summary>
    private byte[] ReadByteArrayFromFile(string filename)
    {
      using FileStream sourceFile = new FileStream(filename, FileMode.Open, FileAccess.Read);
      BinaryReader sourceReader = new BinaryReader(sourceFile);
      long fileLength = (new FileInfo(filename)).Length;
      byte[] returnVal = sourceReader.ReadBytes((int)fileLength);
      sourceFile.Close();
      return returnVal;
    } /* ReadByteArrayFromFile() */

    /// <summary>
    /// Parses two hex digits into each output byte, in either letter case; for example, "0AFF"
    /// gives {0x0A, 0xFF}. An empty string gives an empty array. With an odd length, the last
    /// Substring(i, 2) runs past the end and throws ArgumentOutOfRangeException, and a pair that is
    /// not hex throws FormatException from Convert.ToByte.
    /// </summary>
    public byte[] HexStringToByteArray(string Hex)
    {
      int NumberChars = Hex.Length;
      byte[] bytes = new byte[NumberChars / 2];
      for (int i = 0; i < NumberChars; i += 2)
        bytes[i / 2] = Convert.ToByte(Hex.Substring(i, 2), 16);
      return bytes;
    }
  } /* class FeitianLibV3 */
} /* namespace FensaTec */
