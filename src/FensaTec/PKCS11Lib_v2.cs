/*
 * Binds the PKCS#11 (Cryptoki) functions of a native token library through P/Invoke and declares
 * managed copies of its C structures. Every method returns a CK_RV code, 0 being CKR_OK, and
 * callers check it themselves. The standard's order applies: C_Initialize, then C_GetSlotList,
 * C_GetSlotInfo and C_GetTokenInfo, then C_OpenSession paired with C_CloseSession or
 * C_CloseAllSessions, and finally C_Finalize. The info methods write into caller-allocated
 * unmanaged buffers, and the caller converts each one with Marshal.PtrToStructure into CK_INFO,
 * CK_SLOT_INFO or CK_TOKEN_INFO.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Runtime.InteropServices;
using System.Security;
using System.Security.Cryptography;

namespace FensaTec
{
    public class PKCS11Lib_v2
    {
        /// <summary>
        /// The file name is looked up on the first call into any import below, so a missing library
        /// fails with DllNotFoundException there.
        /// </summary>
        public const string pkcs11lib = "Garrotia-CAv2.dll";

        #region functions C
        /// <summary>
        /// IntPtr.Zero requests default initialization; otherwise the pointer must reference a
        /// native CK_C_INITIALIZE_ARGS. Calling again before C_Finalize yields
        /// CKR_CRYPTOKI_ALREADY_INITIALIZED. SetLastError here only preserves the OS error for
        /// Marshal.GetLastWin32Error.
        /// </summary>
        [DllImport(pkcs11lib, CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Ansi, 
            EntryPoint = "C_Initialize", SetLastError = true)]
        public static extern uint C_Initialize(IntPtr pInitArgs);
        /// <summary>
        /// Binds the same function, taking a pointer that is already fixed or on the stack.
        /// </summary>
        [DllImport(pkcs11lib, CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Ansi,
            EntryPoint = "C_Initialize", SetLastError = true)]
        public static unsafe extern uint C_Initialize(void* pInitArgs);

        /// <summary>
        /// Releases the library and ends its sessions. pReserved must be null under the standard.
        /// </summary>
        [DllImport(pkcs11lib, CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Ansi,
            EntryPoint = "C_Finalize", SetLastError = true)]
        public static extern uint C_Finalize(IntPtr pReserved);
        /// <summary>
        /// Binds the same native C_Finalize with the reserved value typed as an integer, which
        /// should be zero.
        /// </summary>
        [DllImport(pkcs11lib, CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Ansi,
            EntryPoint = "C_Finalize", SetLastError = true)]
        public static extern uint C_Finalize(uint pReserved);
        [DllImport(pkcs11lib, CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Ansi,
            EntryPoint = "C_Finalize", SetLastError = true)]
        public static unsafe extern uint C_Finalize(void* pReserved);

        /// <summary>
        /// The caller allocates Marshal.SizeOf of CK_INFO, 72 bytes with the packed layout, passes
        /// it here and reads it back only after a 0 result.
        /// </summary>
        [DllImport(pkcs11lib, CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Ansi,
            EntryPoint = "C_GetInfo", SetLastError = true)]
        public static extern uint C_GetInfo(IntPtr pInfo);

        /// <summary>
        /// pulCount is capacity on entry and slot count on return. Because pSlotList here is one
        /// uint, pulCount should start at 1. If more slots exist, the standard answers
        /// CKR_BUFFER_TOO_SMALL and puts the needed count in pulCount. tokenPresent true skips
        /// empty slots.
        /// </summary>
        [DllImport(pkcs11lib, CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Ansi,
            EntryPoint = "C_GetSlotList", SetLastError = true)]
        public static extern uint C_GetSlotList(bool tokenPresent, ref uint pSlotList , ref uint pulCount);
        /// <summary>
        /// Takes a pinned or stackalloc uint array. For example, capacity 8 with three slots
        /// returns pulCount 3 and fills the first three entries.
        /// </summary>
        [DllImport(pkcs11lib, CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Ansi,
            EntryPoint = "C_GetSlotList", SetLastError = true)]
        public static unsafe extern uint C_GetSlotList(bool tokenPresent, uint* pSlotList, ref uint pulCount);
        [DllImport(pkcs11lib, CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Ansi,
            EntryPoint = "C_GetSlotList", SetLastError = true)]
        public static unsafe extern uint C_GetSlotList(bool tokenPresent, uint* pSlotList, uint* pulCount);
        [DllImport(pkcs11lib, CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Ansi,
            EntryPoint = "C_GetSlotList", SetLastError = true)]
        public static unsafe extern uint C_GetSlotList(bool tokenPresent, ref uint pSlotList, uint* pulCount);
        /// <summary>
        /// IntPtr.Zero here returns only the count. The usual sequence is to call once for the
        /// count, allocate count * 4 bytes, then call again with that buffer.
        /// </summary>
        [DllImport(pkcs11lib, CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Ansi,
            EntryPoint = "C_GetSlotList", SetLastError = true)]
        public static extern uint C_GetSlotList(bool tokenPresent, IntPtr pSlotList, ref uint pulCount);

        /// <summary>
        /// Fills 104 bytes as CK_SLOT_INFO for a slot ID obtained from C_GetSlotList.
        /// </summary>
        [DllImport(pkcs11lib, CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Ansi,
            EntryPoint = "C_GetSlotInfo", SetLastError = true)]
        public static extern uint C_GetSlotInfo(uint slotID, IntPtr pInfo);

        /// <summary>
        /// Fills 160 bytes as CK_TOKEN_INFO. An empty slot gives CKR_TOKEN_NOT_PRESENT under the
        /// standard.
        /// </summary>
        [DllImport(pkcs11lib, CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Ansi,
            EntryPoint = "C_GetTokenInfo", SetLastError = true)]
        public static extern uint C_GetTokenInfo(uint slotID, IntPtr pInfo);

        /// <summary>
        /// The standard requires CKF_SERIAL_SESSION in flags, and CKF_RW_SESSION makes the session
        /// read-write. pApplication is passed back to Notify, and IntPtr.Zero for both disables
        /// callbacks. Use phSession only after a 0 result.
        /// </summary>
        [DllImport(pkcs11lib, CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Ansi,
            EntryPoint = "C_OpenSession", SetLastError = true)]
        public static extern uint C_OpenSession(uint slotID, uint flags, IntPtr pApplication, IntPtr Notify, out uint phSession);
        [DllImport(pkcs11lib, CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Ansi,
            EntryPoint = "C_OpenSession", SetLastError = true)]
        public static unsafe extern uint C_OpenSession(uint slotID, uint flags, void* pApplication, IntPtr Notify, out uint phSession);

        /// <summary>
        /// The handle is dead afterwards, and reusing it gives CKR_SESSION_HANDLE_INVALID.
        /// </summary>
        [DllImport(pkcs11lib, CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Ansi,
            EntryPoint = "C_CloseSession", SetLastError = true)]
        public static extern uint C_CloseSession(uint hSession);

        /// <summary>
        /// Closes all of this application's sessions on one slot in a single call.
        /// </summary>
        [DllImport(pkcs11lib, CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Ansi,
            EntryPoint = "C_CloseAllSessions", SetLastError = true)]
        public static extern uint C_CloseAllSessions(uint slotID);
        #endregion

        #region structures
        /// <summary>
        /// One attribute in a template: its type, a pointer to its value and the length of that
        /// value in bytes.
        /// </summary>
        public struct CK_ATTRIBUTE
        {
            uint type;
            unsafe void* pValue;
            uint ulValueLen;
        }

        /// <summary>
        /// Stores ASCII digits inline, with year, month and day taking 4, 2 and 2 bytes, 8 bytes
        /// total.
        /// </summary>
        public struct CK_DATE
        {
            [MarshalAs(UnmanagedType.ByValArray,SizeConst = 4)]
            byte[] year;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 2)]
            byte[] month;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 2)]
            byte[] day;
        }

        /// <summary>
        /// Pack = 1 follows the byte packing of the PKCS#11 Windows headers. The fields sit at 0–1,
        /// 2–33, 34–37, 38–69 and 70–71, 72 bytes in all. Without it, flags would shift from 34 to
        /// 36.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 1)]
        public struct CK_INFO
        {
            CK_VERSION cryptokiVersion;
            /// <summary>
            /// Padded with blanks to 32 characters natively, so trim the string before comparing
            /// it.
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
            bool isSender;
            uint ulRandomLen;
            byte[] pRandomA;
            byte[] pRandomB;
            uint ulPublicDataLen;
            byte[] pPublicData;
        }

        public struct CK_KEY_DERIVATION_STRING_DATA
        {
            unsafe byte* pData;
            uint ulLen;
        }

        public struct CK_KEY_WRAP_SET_OAEP_PARAMS
        {
            byte bBC;
            byte[] pX;
            uint ulXLen;
        }

        /// <summary>
        /// Pairs a mechanism type with a pointer to its parameter block and that block's byte
        /// length. The block must stay allocated and unmoved until the call returns.
        /// </summary>
        public struct CK_MECHANISM
        {
            uint mechanism;
            unsafe void* pParameter;
            uint ulParameterLen;
        }

        public struct CK_MECHANISM_INFO
        {
            uint ulMinKeySize;
            uint ulMaxKeySize;
            uint flags;
        }

        public struct CK_PBE_PARAMS
        {
            unsafe byte* pInitVector;
            byte[] pPassword;
            uint ulPasswordLen;
            byte[] pSalt;
            uint ulSaltLen;
            uint ulIteration;
        }

        public struct CK_PKCS5_PBKD2_PARAMS
        {
            uint saltSource;
            IntPtr pSaltSourceData;
            uint ulSaltSourceDataLen;
            uint iterations;
            uint prf;
            IntPtr pPrfData;
            uint ulPrfDataLen;
        }

        public struct CK_RC2_CBC_PARAMS
        {
            uint ulEffectiveBits;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 8)]
            byte iv;
        }

        public struct CK_RC2_MAC_GENERAL_PARAMS
        {
            uint ulEffectiveBits;
            uint ulMacLength;
        }

        public struct CK_RC5_CBC_PARAMS
        {
            uint ulWordsize;
            uint ulRounds;
            byte[] pIv;
            uint ulIvLen;
        }

        public struct CK_RC5_MAC_GENERAL_PARAMS
        {
            uint ulWordsize;
            uint ulRounds;
            uint ulMacLength;
        }

        public struct CK_RC5_PARAMS
        {
            uint ulWordsize;
            uint ulRounds;
        }

        public struct CK_RSA_PKCS_OAEP_PARAMS
        {
            uint hashAlg;
            uint mgf;
            uint source;
            unsafe void* pSourceData;
            uint ulSourceDataLen;
        }

        public struct CK_SESSION_INFO
        {
            uint slotID;
            uint state;
            uint flags;
            uint ulDeviceError;
        }

        public struct CK_SKIPJACK_PRIVATE_WRAP_PARAMS
        {
            uint ulPasswordLen;
            byte[] pPassword;
            uint ulPublicDataLen;
            byte[] pPublicData;
            uint ulPAndGLen;
            uint ulQLen;
            uint ulRandomLen;
            byte[] pRandomA;
            unsafe byte* pPrimeP;
            unsafe byte* pBaseG;
            unsafe byte* pSubprimeQ;
        }

        public struct CK_SKIPJACK_RELAYX_PARAMS
        {
            uint ulOldWrappedXLen;
            byte[] pOldWrappedX;
            uint ulOldPasswordLen;
            byte[] pOldPassword;
            uint ulOldPublicDataLen;
            byte[] pOldPublicData;
            uint ulOldRandomLen;
            byte[] pOldRandomA;
            uint ulNewPasswordLen;
            byte[] pNewPassword;
            uint ulNewPublicDataLen;
            byte[] pNewPublicData;
            uint ulNewRandomLen;
            byte[] pNewRandomA;
        }

        /// <summary>
        /// Sits at offsets 0–63, 64–95, 96–99, 100–101 and 102–103, 104 bytes. Natural alignment
        /// already holds, so no Pack setting is needed to match.
        /// </summary>
        public struct CK_SLOT_INFO
        {
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 64)]
            public string slotDescription;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 32)]
            public string manufacturerID;
            /// <summary>
            /// Check CKF_TOKEN_PRESENT here before asking C_GetTokenInfo about the slot.
            /// </summary>
            public uint flags;
            public CK_VERSION hardwareVersion;
            public CK_VERSION firmwareVersion;
        }

        public struct CK_SSL3_KEY_MAT_OUT
        {
            uint hClientMacSecret;
            uint hServerMacSecret;
            uint hClientKey;
            uint hServerKey;
            unsafe byte* pIVClient;
            unsafe byte* pIVServer;
        }

        public struct CK_SSL3_KEY_MAT_PARAMS
        {
            uint ulMacSizeInBits;
            uint ulKeySizeInBits;
            uint ulIVSizeInBits;
            bool bIsExport;
            CK_SSL3_RANDOM_DATA RandomInfo;
            unsafe CK_SSL3_KEY_MAT_OUT* pReturnedKeyMaterial;
        }

        public struct CK_SSL3_MASTER_KEY_DERIVE_PARAMS
        {
            CK_SSL3_RANDOM_DATA RandomInfo;
            unsafe CK_VERSION* pVersion;
        }

        public struct CK_SSL3_RANDOM_DATA
        {
            byte[] pClientRandom;
            uint ulClientRandomLen;
            byte[] pServerRandom;
            uint ulServerRandomLen;
        }

        /// <summary>
        /// The strings take 0–95, the eleven uints from flags through ulFreePrivateMemory take
        /// 96–139, the versions 140–143 and utcTime 144–159. That gives 160 bytes without padding.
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
            /// The standard uses all ones in these fields for CK_UNAVAILABLE_INFORMATION, and 0 in
            /// the maximums for CK_EFFECTIVELY_INFINITE. Handle both before computing with them.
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
            /// Holds 16 characters of date-time digits, valid only when flags has
            /// CKF_CLOCK_ON_TOKEN.
            /// </summary>
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 16)]
            public string utcTime;
        }

        /// <summary>
        /// Under the standard, minor is in hundredths, so minor 1 reads as .01.
        /// </summary>
        public struct CK_VERSION
        {
            public byte major;
            public byte minor;
        }
        #endregion
    }
}
