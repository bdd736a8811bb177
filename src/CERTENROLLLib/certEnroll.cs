namespace CERTENROLLLib {
    using System.Runtime.InteropServices;

    /// <summary>
    /// Interface for encoding an X.500 distinguished name string. It is dual, so early-bound calls
    /// use vtable slots in declaration order and late-bound calls use DispId. Members must not be
    /// reordered, and each DispId must stay as declared.
    /// </summary>
    [ComImport, ComConversionLoss, Guid("728AB303-217D-11DA-B2A4-000E7BBB2B09"), InterfaceType(ComInterfaceType.InterfaceIsDual)]
    public interface IX500DistinguishedName {
        [DispId(0x60020001)]
        void Encode([MarshalAs(UnmanagedType.BStr), In] string strName, [In] X500NameFlags NameFlags = X500NameFlags.XCN_CERT_NAME_STR_NONE);
    }

    /// <summary>
    /// PKCS#10 request. Subject is typed as CX500DistinguishedName, which has the same GUID as
    /// IX500DistinguishedName.
    /// </summary>
    [ComImport, InterfaceType(ComInterfaceType.InterfaceIsDual), ComConversionLoss, Guid("728AB342-217D-11DA-B2A4-000E7BBB2B09")]
    public interface IX509CertificateRequestPkcs10 : IX509CertificateRequest {
        [DispId(0x60030001)]
        void InitializeFromPrivateKey([In] X509CertificateEnrollmentContext Context, [In, MarshalAs(UnmanagedType.Interface)] IX509PrivateKey pPrivateKey, [MarshalAs(UnmanagedType.BStr), In] string strTemplateName);
        [DispId(0x6003000d)]
        CX500DistinguishedName Subject { [DispId(0x6003000d)] [return: MarshalAs(UnmanagedType.Interface)] get; [param: MarshalAs(UnmanagedType.Interface), In] [DispId(0x6003000d)] set; }
        [DispId(0x60030010)]
        bool SmimeCapabilities { [DispId(0x60030010)] get; [param: In] [DispId(0x60030010)] set; }
    }

    /// <summary>
    /// COM interop does not put base-interface members into a derived interface's vtable. For that
    /// reason the IX509Enrollment members are redeclared here with new, in the same order and with
    /// the same DispIds as the base.
    /// </summary>
    [ComConversionLoss, ComImport, Guid("728AB350-217D-11DA-B2A4-000E7BBB2B09"), InterfaceType(ComInterfaceType.InterfaceIsDual)]
    public interface IX509Enrollment2 : IX509Enrollment {
        #region IX509Enrollment Members

        [DispId(0x60020000)]
        new void Initialize([In] X509CertificateEnrollmentContext Context);
        [DispId(0x60020002)]
        new void InitializeFromRequest([In, MarshalAs(UnmanagedType.Interface)] IX509CertificateRequest pRequest);
        /// <summary>
        /// Defaults to XCN_CRYPT_STRING_BASE64 (1). The returned BSTR holds the request in the
        /// chosen encoding.
        /// </summary>
        [return: MarshalAs(UnmanagedType.BStr)]
        [DispId(0x60020003)]
        new string CreateRequest([In] EncodingType Encoding = EncodingType.XCN_CRYPT_STRING_BASE64);
        /// <summary>
        /// Restrictions is a bit mask of InstallResponseRestrictionFlags. strResponse must be in
        /// the given Encoding.
        /// </summary>
        [DispId(0x60020005)]
        new void InstallResponse([In] InstallResponseRestrictionFlags Restrictions, [MarshalAs(UnmanagedType.BStr), In] string strResponse, [In] EncodingType Encoding, [MarshalAs(UnmanagedType.BStr), In] string strPassword);

        #endregion
    }

    [ComImport, InterfaceType(ComInterfaceType.InterfaceIsDual), ComConversionLoss, Guid("728AB30C-217D-11DA-B2A4-000E7BBB2B09")]
    public interface IX509PrivateKey {
        [DispId(0x60020012)]
        string ProviderName { [DispId(0x60020012)] [return: MarshalAs(UnmanagedType.BStr)] get; [param: MarshalAs(UnmanagedType.BStr), In] [DispId(0x60020012)] set; }
        [DispId(0x6002001a)]
        X509KeySpec KeySpec { [DispId(0x6002001a)] get; [param: In] [DispId(0x6002001a)] set; }
        [DispId(0x6002001c)]
        int Length { [DispId(0x6002001c)] get; [param: In] [DispId(0x6002001c)] set; }
        [DispId(0x6002001e)]
        X509PrivateKeyExportFlags ExportPolicy { [DispId(0x6002001e)] get; [param: In] [DispId(0x6002001e)] set; }
        [DispId(0x6002002d)]
        bool Existing { [DispId(0x6002002d)] get; [param: In] [DispId(0x6002002d)] set; }
    }

    /// <summary>
    /// Has the same GUID as IX500DistinguishedName and no members of its own, so it is that
    /// interface under the name the Subject property uses.
    /// </summary>
    [ComImport, Guid("728AB303-217D-11DA-B2A4-000E7BBB2B09")]
    public interface CX500DistinguishedName : IX500DistinguishedName {
    }

    [ComImport, InterfaceType(ComInterfaceType.InterfaceIsDual), Guid("728AB341-217D-11DA-B2A4-000E7BBB2B09")]
    public interface IX509CertificateRequest {
    }

    [ComImport, InterfaceType(ComInterfaceType.InterfaceIsDual), Guid("728AB346-217D-11DA-B2A4-000E7BBB2B09")]
    public interface IX509Enrollment {
        [DispId(0x60020000)]
        void Initialize([In] X509CertificateEnrollmentContext Context);
        [DispId(0x60020002)]
        void InitializeFromRequest([In, MarshalAs(UnmanagedType.Interface)] IX509CertificateRequest pRequest);
        [return: MarshalAs(UnmanagedType.BStr)]
        [DispId(0x60020003)]
        string CreateRequest([In] EncodingType Encoding = EncodingType.XCN_CRYPT_STRING_BASE64);
        [DispId(0x60020005)]
        void InstallResponse([In] InstallResponseRestrictionFlags Restrictions, [MarshalAs(UnmanagedType.BStr), In] string strResponse, [In] EncodingType Encoding, [MarshalAs(UnmanagedType.BStr), In] string strPassword);
    }

    /// <summary>
    /// Has the same GUID as IX509Enrollment2 and exposes the enrollment calls through it.
    /// </summary>
    [ComImport, Guid("728AB350-217D-11DA-B2A4-000E7BBB2B09")]
    public interface CX509Enrollment : IX509Enrollment2 {
    }

    [ComImport, InterfaceType(ComInterfaceType.InterfaceIsDual), Guid("728AB307-217D-11DA-B2A4-000E7BBB2B09")]
    public interface ICspInformation {
        [DispId(0x60020000)]
        void InitializeFromName([MarshalAs(UnmanagedType.BStr), In] string strName);
    }

    [ComImport, Guid("728AB307-217D-11DA-B2A4-000E7BBB2B09")]
    public interface CCspInformation : ICspInformation {
    }

    [ComImport, InterfaceType(ComInterfaceType.InterfaceIsDual), Guid("728AB308-217D-11DA-B2A4-000E7BBB2B09")]
    public interface ICspInformations {
        [DispId(2)]
        void Add([In, MarshalAs(UnmanagedType.Interface)] CCspInformation pVal);
    }

    [ComImport, Guid("728AB308-217D-11DA-B2A4-000E7BBB2B09")]
    public interface CCspInformations : ICspInformations {
    }

    [ComImport, InterfaceType(ComInterfaceType.InterfaceIsDual), Guid("728AB300-217D-11DA-B2A4-000E7BBB2B09")]
    public interface CObjectId {
    }

    [ComImport, InterfaceType(ComInterfaceType.InterfaceIsDual), Guid("728AB301-217D-11DA-B2A4-000E7BBB2B09")]
    public interface CObjectIds {
    }

    [ComImport, InterfaceType(ComInterfaceType.InterfaceIsDual), Guid("728AB30F-217D-11DA-B2A4-000E7BBB2B09")]
    public interface CX509ExtensionKeyUsage {
    }

    [ComImport, InterfaceType(ComInterfaceType.InterfaceIsDual), Guid("728AB310-217D-11DA-B2A4-000E7BBB2B09")]
    public interface CX509ExtensionEnhancedKeyUsage {
    }

    /// <summary>
    /// Values follow the CryptoAPI CRYPT_STRING_* constants. The low byte selects the encoding
    /// (XCN_CRYPT_STRING_ENCODEMASK is 255). Values from 256 upward are flag bits that are OR-ed
    /// onto it.
    /// </summary>
    public enum EncodingType
    {
        XCN_CRYPT_STRING_BASE64HEADER = 0,
        XCN_CRYPT_STRING_BASE64 = 1,
        XCN_CRYPT_STRING_BINARY = 2,
        XCN_CRYPT_STRING_BASE64REQUESTHEADER = 3,
        XCN_CRYPT_STRING_HEX = 4,
        XCN_CRYPT_STRING_HEXASCII = 5,
        XCN_CRYPT_STRING_BASE64_ANY = 6,
        XCN_CRYPT_STRING_ANY = 7,
        XCN_CRYPT_STRING_HEX_ANY = 8,
        XCN_CRYPT_STRING_BASE64X509CRLHEADER = 9,
        XCN_CRYPT_STRING_HEXADDR = 10,
        XCN_CRYPT_STRING_HEXASCIIADDR = 11,
        XCN_CRYPT_STRING_HEXRAW = 12,
        XCN_CRYPT_STRING_BASE64URI = 13,
        XCN_CRYPT_STRING_ENCODEMASK = 255,
        XCN_CRYPT_STRING_CHAIN = 256,
        XCN_CRYPT_STRING_TEXT = 512,
        XCN_CRYPT_STRING_PERCENTESCAPE = 0x8000000,
        XCN_CRYPT_STRING_HASHDATA = 0x10000000,
        XCN_CRYPT_STRING_STRICT = 0x20000000,
        XCN_CRYPT_STRING_NOCRLF = 0x40000000,
        /// <summary>
        /// 0x80000000 does not fit a positive int, so the top bit is written as int.MinValue,
        /// -2147483648.
        /// </summary>
        XCN_CRYPT_STRING_NOCR = -2147483648
    }


    /// <summary>
    /// Bit flags that can be combined, e.g. AllowUntrustedCertificate | AllowUntrustedRoot is 6.
    /// The enum has no [Flags], so ToString on a combination prints the number.
    /// </summary>
    public enum InstallResponseRestrictionFlags
    {
        AllowNone = 0,
        AllowNoOutstandingRequest = 1,
        AllowUntrustedCertificate = 2,
        AllowUntrustedRoot = 4
    }

    /// <summary>
    /// Values 1 to 4 choose the name string format. Values from 0x10000 upward are modifier bits
    /// OR-ed onto it.
    /// </summary>
    public enum X500NameFlags
    {
        XCN_CERT_NAME_STR_NONE = 0,
        XCN_CERT_SIMPLE_NAME_STR = 1,
        XCN_CERT_OID_NAME_STR = 2,
        XCN_CERT_X500_NAME_STR = 3,
        XCN_CERT_XML_NAME_STR = 4,
        XCN_CERT_NAME_STR_SEMICOLON_FLAG = 0x40000000,
        XCN_CERT_NAME_STR_NO_PLUS_FLAG = 0x20000000,
        XCN_CERT_NAME_STR_NO_QUOTING_FLAG = 0x10000000,
        XCN_CERT_NAME_STR_CRLF_FLAG = 0x8000000,
        XCN_CERT_NAME_STR_COMMA_FLAG = 0x4000000,
        XCN_CERT_NAME_STR_REVERSE_FLAG = 0x2000000,
        XCN_CERT_NAME_STR_FORWARD_FLAG = 0x1000000,
        /// <summary>
        /// 0x40000000 | 0x4000000 | 0x8000000 = 0x4C000000.
        /// </summary>
        XCN_CERT_NAME_STR_AMBIGUOUS_SEPARATOR_FLAGS = XCN_CERT_NAME_STR_SEMICOLON_FLAG | XCN_CERT_NAME_STR_COMMA_FLAG | XCN_CERT_NAME_STR_CRLF_FLAG,
        XCN_CERT_NAME_STR_DISABLE_IE4_UTF8_FLAG = 0x10000,
        XCN_CERT_NAME_STR_ENABLE_T61_UNICODE_FLAG = 0x20000,
        XCN_CERT_NAME_STR_ENABLE_UTF8_UNICODE_FLAG = 0x40000,
        XCN_CERT_NAME_STR_FORCE_UTF8_DIR_STR_FLAG = 0x80000,
        XCN_CERT_NAME_STR_DISABLE_UTF8_DIR_STR_FLAG = 0x100000,
        XCN_CERT_NAME_STR_ENABLE_PUNYCODE_FLAG = 0x200000,
        XCN_CERT_NAME_STR_DS_ESCAPED = 0x800000
    }

    /// <summary>
    /// These have no explicit values, so they are 0 to 3 in declaration order. Inserting or
    /// reordering members changes what the COM side receives.
    /// </summary>
    public enum X509CertificateEnrollmentContext
    {
        ContextNone,
        ContextUser,
        ContextMachine,
        ContextAdministratorForceMachine
    }

    /// <summary>
    /// Implicit values 0, 1, 2, so the order must be kept.
    /// </summary>
    public enum X509KeySpec
    {
        XCN_AT_NONE,
        XCN_AT_KEYEXCHANGE,
        XCN_AT_SIGNATURE
    }

    /// <summary>
    /// Bit flags, e.g. allowing export and archiving is 1 | 4 = 5.
    /// </summary>
    public enum X509PrivateKeyExportFlags
    {
        XCN_NCRYPT_ALLOW_EXPORT_NONE = 0,
        XCN_NCRYPT_ALLOW_EXPORT_FLAG = 1,
        XCN_NCRYPT_ALLOW_PLAINTEXT_EXPORT_FLAG = 2,
        XCN_NCRYPT_ALLOW_ARCHIVING_FLAG = 4,
        XCN_NCRYPT_ALLOW_PLAINTEXT_ARCHIVING_FLAG = 8
    }
}
