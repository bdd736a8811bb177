/*
 * Declares P/Invoke bindings for the PKCS#11 (Cryptoki) functions exported by the native library
 * in pkcs11lib, plus managed copies of the standard's structures and a few of its constants. Each
 * binding hands back the CK_RV result as a uint, to compare against CKR_OK. A caller initializes
 * the library, enumerates slots, reads slot and token details into unmanaged buffers, opens and
 * closes sessions, and finalizes last. Buffers passed as IntPtr are allocated by the caller and
 * converted back to the matching struct with Marshal.PtrToStructure.
 */
using System;
using System.Runtime.InteropServices;

namespace FensaTec
{
    public class PKCS11Lib_v4
    {
        /// <summary>
        /// Resolved on the first call through any binding, not when the class loads. A missing
        /// library fails that call with DllNotFoundException.
        /// </summary>
        public const string pkcs11lib = "Garrotia-CAv4.dll";
        /// <summary>
        /// Success code. Any other value is a PKCS#11 error, and the out or buffer parameters of
        /// that call should not be read.
        /// </summary>
        public const uint CKR_OK = 0;
        /// <summary>
        /// ORed with CKF_SERIAL_SESSION for a read-write session: 2 | 4 = 6. Passing 4 alone opens
        /// a read-only session.
        /// </summary>
        public const uint CKF_RW_SESSION = 2;
        /// <summary>
        /// PKCS#11 requires this bit in every C_OpenSession call; without it, the library returns
        /// CKR_SESSION_PARALLEL_NOT_SUPPORTED.
        /// </summary>
        public const uint CKF_SERIAL_SESSION = 4;

        /// <summary>
        /// The overloads differ only in the type used for pointer parameters, and all reach the
        /// same export. Cdecl follows the C convention. A null pInitArgs supplies no initialization
        /// arguments, and C_Initialize must succeed before any other call here.
        /// </summary>
        [DllImport(pkcs11lib, SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
        public static extern uint C_Initialize(IntPtr pInitArgs);
        [DllImport(pkcs11lib, SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
        public unsafe static extern uint C_Initialize(void* pInitArgs);
        /// <summary>
        /// pReserved must be null. After success, the library is uninitialized and earlier session
        /// handles are invalid until C_Initialize runs again.
        /// </summary>
        [DllImport(pkcs11lib, SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
        public static extern uint C_Finalize(IntPtr pReserved);
        [DllImport(pkcs11lib, SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
        public static extern uint C_Finalize(uint pReserved);
        [DllImport(pkcs11lib, SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
        public unsafe static extern uint C_Finalize(void* pReserved);
        /// <summary>
        /// The caller allocates Marshal.SizeOf of CK_INFO bytes, which is 72 because that struct is
        /// packed to 1, and reads the result with Marshal.PtrToStructure.
        /// </summary>
        [DllImport(pkcs11lib, SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
        public static extern uint C_GetInfo(IntPtr pInfo);
        /// <summary>
        /// Slot enumeration takes two calls. The first passes a null list, for example IntPtr.Zero,
        /// and receives the count in pulCount. The second passes a uint buffer of that size, for
        /// example ref to element zero of an array. A count that has grown since the first call
        /// yields CKR_BUFFER_TOO_SMALL with pulCount updated, so repeat the second call. A true
        /// tokenPresent skips empty slots.
        /// </summary>
        [DllImport(pkcs11lib, SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
        public static extern uint C_GetSlotList(bool tokenPresent, ref uint pSlotList, ref uint pulCount);
        [DllImport(pkcs11lib, SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
        public unsafe static extern uint C_GetSlotList(bool tokenPresent, uint* pSlotList, ref uint pulCount);
        [DllImport(pkcs11lib, SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
        public unsafe static extern uint C_GetSlotList(bool tokenPresent, uint* pSlotList, uint* pulCount);
        [DllImport(pkcs11lib, SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
        public unsafe static extern uint C_GetSlotList(bool tokenPresent, ref uint pSlotList, uint* pulCount);
        [DllImport(pkcs11lib, SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
        public static extern uint C_GetSlotList(bool tokenPresent, IntPtr pSlotList, ref uint pulCount);
        /// <summary>
        /// slotID must come from C_GetSlotList, and pInfo must hold at least 104 bytes for
        /// CK_SLOT_INFO.
        /// </summary>
        [DllImport(pkcs11lib, SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
        public static extern uint C_GetSlotInfo(uint slotID, IntPtr pInfo);
        /// <summary>
        /// pInfo must hold 160 bytes for CK_TOKEN_INFO. If the slot is empty, the call returns
        /// CKR_TOKEN_NOT_PRESENT.
        /// </summary>
        [DllImport(pkcs11lib, SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
        public static extern uint C_GetTokenInfo(uint slotID, IntPtr pInfo);
        /// <summary>
        /// Pass CKF_SERIAL_SESSION, optionally ORed with CKF_RW_SESSION, in flags. Notify may be
        /// IntPtr.Zero when no callback is wanted. phSession is valid only when the result equals
        /// CKR_OK.
        /// </summary>
        [DllImport(pkcs11lib, SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
        public static extern uint C_OpenSession(uint slotID, uint flags, IntPtr pApplication, IntPtr Notify, out uint phSession);
        [DllImport(pkcs11lib, SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
        public unsafe static extern uint C_OpenSession(uint slotID, uint flags, void* pApplication, IntPtr Notify, out uint phSession);
        [DllImport(pkcs11lib, SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
        public static extern uint C_CloseSession(uint hSession);
        /// <summary>
        /// Ends all of this application's sessions on the slot at once, invalidating every handle
        /// opened there.
        /// </summary>
        [DllImport(pkcs11lib, SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
        public static extern uint C_CloseAllSessions(uint slotID);

        /// <summary>
        /// Holds a type code, a value pointer and a byte length. A null pValue asks the library to
        /// report the required length in ulValueLen.
        /// </summary>
        public struct CK_ATTRIBUTE
        {
            private uint type;
            private unsafe void* pValue;
            private uint ulValueLen;
        }

        /// <summary>
        /// Eight ASCII digits, YYYYMMDD, stored inline as 4, 2 and 2 byte arrays by ByValArray.
        /// </summary>
        public struct CK_DATE
        {
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 4)]
            private byte[] year;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 2)]
            private byte[] month;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 2)]
            private byte[] day;
        }

        /// <summary>
        /// Packed to 1, so there are no gaps: manufacturerID at offset 2, flags at 34,
        /// libraryDescription at 38, libraryVersion at 70, for 72 bytes.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 1)]
        public struct CK_INFO
        {
            private CK_VERSION cryptokiVersion;
            /// <summary>
            /// Text is blank-padded in PKCS#11, not terminated, so trailing spaces remain after
            /// marshaling and must be trimmed before comparing.
            /// </summary>
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 32)]
            public string manufacturerID;
            public uint flags;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 32)]
            public string libraryDescription;
            public CK_VERSION libraryVersion;
        }

        public struct CK_KEA_DERIVE_PARAMS
        {
            private bool isSender;
            private uint ulRandomLen;
            private byte[] pRandomA;
            private byte[] pRandomB;
            private uint ulPublicDataLen;
            private byte[] pPublicData;
        }

        public struct CK_KEY_DERIVATION_STRING_DATA
        {
            private unsafe byte* pData;
            private uint ulLen;
        }

        public struct CK_KEY_WRAP_SET_OAEP_PARAMS
        {
            private byte bBC;
            private byte[] pX;
            private uint ulXLen;
        }

        /// <summary>
        /// Pairs an algorithm code with a pointer to its parameter struct and that struct's size in
        /// bytes.
        /// </summary>
        public struct CK_MECHANISM
        {
            private uint mechanism;
            private unsafe void* pParameter;
            private uint ulParameterLen;
        }

        public struct CK_MECHANISM_INFO
        {
            private uint ulMinKeySize;
            private uint ulMaxKeySize;
            private uint flags;
        }

        public struct CK_PBE_PARAMS
        {
            private unsafe byte* pInitVector;
            private byte[] pPassword;
            private uint ulPasswordLen;
            private byte[] pSalt;
            private uint ulSaltLen;
            private uint ulIteration;
        }

        /// <summary>
        /// IntPtr pointer fields let this struct be filled without an unsafe context.
        /// </summary>
        public struct CK_PKCS5_PBKD2_PARAMS
        {
            private uint saltSource;
            private IntPtr pSaltSourceData;
            private uint ulSaltSourceDataLen;
            private uint iterations;
            private uint prf;
            private IntPtr pPrfData;
            private uint ulPrfDataLen;
        }

        public struct CK_RC2_CBC_PARAMS
        {
            private uint ulEffectiveBits;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 8)]
            private byte iv;
        }

        public struct CK_RC2_MAC_GENERAL_PARAMS
        {
            private uint ulEffectiveBits;
            private uint ulMacLength;
        }

        public struct CK_RC5_CBC_PARAMS
        {
            private uint ulWordsize;
            private uint ulRounds;
            private byte[] pIv;
            private uint ulIvLen;
        }

        public struct CK_RC5_MAC_GENERAL_PARAMS
        {
            private uint ulWordsize;
            private uint ulRounds;
            private uint ulMacLength;
        }

        public struct CK_RC5_PARAMS
        {
            private uint ulWordsize;
            private uint ulRounds;
        }

        public struct CK_RSA_PKCS_OAEP_PARAMS
        {
            private uint hashAlg;
            private uint mgf;
            private uint source;
            private unsafe void* pSourceData;
            private uint ulSourceDataLen;
        }

        public struct CK_SESSION_INFO
        {
            private uint slotID;
            private uint state;
            private uint flags;
            private uint ulDeviceError;
        }

        public struct CK_SKIPJACK_PRIVATE_WRAP_PARAMS
        {
            private uint ulPasswordLen;
            private byte[] pPassword;
            private uint ulPublicDataLen;
            private byte[] pPublicData;
            private uint ulPAndGLen;
            private uint ulQLen;
            private uint ulRandomLen;
            private byte[] pRandomA;
            private unsafe byte* pPrimeP;
            private unsafe byte* pBaseG;
            private unsafe byte* pSubprimeQ;
        }

        public struct CK_SKIPJACK_RELAYX_PARAMS
        {
            private uint ulOldWrappedXLen;
            private byte[] pOldWrappedX;
            private uint ulOldPasswordLen;
            private byte[] pOldPassword;
            private uint ulOldPublicDataLen;
            private byte[] pOldPublicData;
            private uint ulOldRandomLen;
            private byte[] pOldRandomA;
            private uint ulNewPasswordLen;
            private byte[] pNewPassword;
            private uint ulNewPublicDataLen;
            private byte[] pNewPublicData;
            private uint ulNewRandomLen;
            private byte[] pNewRandomA;
        }

        /// <summary>
        /// Default sequential layout: description 0-63, manufacturer 64-95, flags at 96, versions
        /// at 100 and 102, 104 bytes in all.
        /// </summary>
        public struct CK_SLOT_INFO
        {
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 64)]
            public string slotDescription;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 32)]
            public string manufacturerID;
            public uint flags;
            public CK_VERSION hardwareVersion;
            public CK_VERSION firmwareVersion;
        }

        public struct CK_SSL3_KEY_MAT_OUT
        {
            private uint hClientMacSecret;
            private uint hServerMacSecret;
            private uint hClientKey;
            private uint hServerKey;
            private unsafe byte* pIVClient;
            private unsafe byte* pIVServer;
        }

        public struct CK_SSL3_KEY_MAT_PARAMS
        {
            private uint ulMacSizeInBits;
            private uint ulKeySizeInBits;
            private uint ulIVSizeInBits;
            private bool bIsExport;
            private CK_SSL3_RANDOM_DATA RandomInfo;
            private unsafe CK_SSL3_KEY_MAT_OUT* pReturnedKeyMaterial;
        }

        public struct CK_SSL3_MASTER_KEY_DERIVE_PARAMS
        {
            private CK_SSL3_RANDOM_DATA RandomInfo;
            private unsafe CK_VERSION* pVersion;
        }

        public struct CK_SSL3_RANDOM_DATA
        {
            private byte[] pClientRandom;
            private uint ulClientRandomLen;
            private byte[] pServerRandom;
            private uint ulServerRandomLen;
        }

        /// <summary>
        /// Text fields occupy 96 bytes. Eleven uint fields follow up to offset 140, then the two
        /// versions, then utcTime from 144 to 160.
        /// </summary>
        public struct CK_TOKEN_INFO
        {
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 32)]
            public string label;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 32)]
            public string manufacturerID;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 16)]
            public string model;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 16)]
            public string serialNumber;
            public uint flags;
            /// <summary>
            /// All bits set, uint.MaxValue here, means PKCS#11 could not supply the value.
            /// </summary>
            public uint ulMaxSessionCount;
            public uint ulSessionCount;
            public uint ulMaxRwSessionCount;
            public uint ulRwSessionCount;
            public uint ulMaxPinLen;
            public uint ulMinPinLen;
            public uint ulTotalPublicMemory;
            public uint ulFreePublicMemory;
            public uint ulTotalPrivateMemory;
            public uint ulFreePrivateMemory;
            public CK_VERSION hardwareVersion;
            public CK_VERSION firmwareVersion;
            /// <summary>
            /// Holds YYYYMMDDhhmmss plus two reserved characters. It is meaningful only when flags
            /// show the token has a clock.
            /// </summary>
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 16)]
            public string utcTime;
        }

        /// <summary>
        /// major 3 and minor 0 read as version 3.0.
        /// </summary>
        public struct CK_VERSION
        {
            public byte major;
            public byte minor;
        }
    }
}
