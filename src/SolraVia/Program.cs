using System;
using System.Reflection;
using System.Security.Principal;
using System.Threading;
using System.Windows.Forms;

namespace SolraVia
{
    static class Program
    {
        /// <summary>
        ///  The main entry point for the application.
        /// </summary>
        [STAThread]
        static void Main()
        {
            try
            {
                bool createdNew = true;
                // The mutex name is machine-wide, so a second instance finds it already owned and
                // exits silently.
                Mutex mutex = new Mutex(true, "E8D8B92B-0BED-4D76-8095-ABF96EFB56AB", out createdNew);
                if (!createdNew)
                {
                    //Nếu tạo lỗi thì thoát ứng dụng
                    return;
                }

                //Load module Fleck dùng để chạy tính năng realtime trên máy khách
                EmbeddedAssembly.Load("SolraVia.Fleck2.dll", "Fleck2.dll");
                AppDomain.CurrentDomain.AssemblyResolve += CurrentDomain_AssemblyResolve;

                Application.EnableVisualStyles();
                Application.SetCompatibleTextRenderingDefault(false);
                Application.Run(new frmBegin());
                // Keeping the mutex reachable until Run returns stops it from being collected and
                // released while the app is still open.
                GC.KeepAlive(mutex);
            }
            catch (Exception)
            {
                // Any startup or unhandled UI exception ends with this generic message.
                MessageBox.Show("Xảy ra lỗi, vui lòng thử lại sau", "Thông báo", MessageBoxButtons.OK, MessageBoxIcon.Hand);
            }
        }
        static System.Reflection.Assembly CurrentDomain_AssemblyResolve(object sender, ResolveEventArgs args)
        {
            return EmbeddedAssembly.Get(args.Name);
        }
    }

}
