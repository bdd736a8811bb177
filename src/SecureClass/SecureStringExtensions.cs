using System;
using System.Runtime.InteropServices;
using System.Security;

namespace SecureClass
{
    public static class SecureStringExtensions
    {
        /// <summary>
        /// So sánh nội dung hai SecureString, xóa bản sao không quản lý sau khi so sánh
        /// </summary>
        public static bool IsEqualTo(this SecureString ss1, SecureString ss2)
        {
            // Checking the lengths first guarantees the loop never reads past the shorter
            // unmanaged copy.
            if (ss1.Length != ss2.Length)
            {
                return false;
            }
            IntPtr bstr1 = IntPtr.Zero;
            IntPtr bstr2 = IntPtr.Zero;
            try
            {
                bstr1 = Marshal.SecureStringToGlobalAllocUnicode(ss1);
                bstr2 = Marshal.SecureStringToGlobalAllocUnicode(ss2);
                // i is a byte offset over UTF-16 units. For Length 5 it visits offsets 0, 2, 4, 6
                // and 8.
                for (int i = 0; i < ss1.Length * 2; i += 2)
                {
                    if (Marshal.ReadInt16(bstr1, i) != Marshal.ReadInt16(bstr2, i))
                    {
                        return false;
                    }
                }
                return true;
            }
            finally
            {
                // The finally block zeroes and frees both copies on every exit path, including the
                // early false return.
                if (bstr1 != IntPtr.Zero) Marshal.ZeroFreeGlobalAllocUnicode(bstr1);
                if (bstr2 != IntPtr.Zero) Marshal.ZeroFreeGlobalAllocUnicode(bstr2);
            }
        }
    }
}
