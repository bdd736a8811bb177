using System.Collections.Generic;
using System.IO;
using System.Reflection;

namespace SolraVia
{
    /// <summary>
    /// Nạp thư viện được nhúng trong chương trình và trả lại khi AssemblyResolve cần đến
    /// </summary>
    public class EmbeddedAssembly
    {
        /// <summary>
        /// Keys are assembly full names, which is the form AssemblyResolve passes in args.Name.
        /// </summary>
        static Dictionary<string, Assembly> dic = new Dictionary<string, Assembly>();

        /// <param name="embeddedResource">Tên tài nguyên nhúng, vd: SolraVia.Fleck2.dll</param>
        /// <param name="fileName">Tên tập tin thư viện chứa trong tài nguyên, vd: Fleck2.dll</param>
        public static void Load(string embeddedResource, string fileName)
        {
            using (Stream stm = Assembly.GetExecutingAssembly().GetManifestResourceStream(embeddedResource))
            {
                if (stm == null)
                {
                    throw new FileNotFoundException(embeddedResource + " không có trong tài nguyên nhúng", fileName);
                }
                // The whole resource is buffered, so Assembly.Load gets a byte image and no file
                // on disk is involved.
                byte[] ba = new byte[stm.Length];
                stm.Read(ba, 0, ba.Length);
                Assembly asm = Assembly.Load(ba);
                // Loading the same assembly again replaces the entry instead of throwing.
                dic[asm.FullName] = asm;
            }
        }

        public static Assembly Get(string assemblyFullName)
        {
            Assembly asm;
            // Returning null for an unknown name lets the runtime fall back to its normal
            // resolution failure.
            return dic.TryGetValue(assemblyFullName, out asm) ? asm : null;
        }
    }
}
