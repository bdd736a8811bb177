using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using FensaTec;
using Xunit;

namespace SolraVia.Tests
{
    // Runs on the token middleware stand-in (stubs/token): its readers come from
    // $TOKEN_READERS_DIR/<DLL name>.txt, which these tests write.
    [Collection("token readers")]
    public class TokenTests : IDisposable
    {
        /// <summary>
        /// TOKEN_READERS_DIR is process-wide, so each test instance points it at its own folder.
        /// </summary>
        readonly string dir = Path.Combine(Path.GetTempPath(), "readers-" + Guid.NewGuid().ToString("N"));

        public TokenTests()
        {
            Directory.CreateDirectory(dir);
            Environment.SetEnvironmentVariable("TOKEN_READERS_DIR", dir);
        }

        public void Dispose()
        {
            Directory.Delete(dir, true);
        }

        void Readers(string dll, params string[] serials)
        {
            // One line per reader. An empty line is a reader with no token in it.
            File.WriteAllLines(Path.Combine(dir, dll + ".txt"), serials);
        }

        public static IEnumerable<object[]> Versions()
        {
            yield return new object[] { PKCS11Lib_v2.pkcs11lib, (Func<object>)(() => new FeitianLibV2()) };
            yield return new object[] { PKCS11Lib_v3.pkcs11lib, (Func<object>)(() => new FeitianLibV3()) };
            yield return new object[] { PKCS11Lib_v4.pkcs11lib, (Func<object>)(() => new FeitianLibV4()) };
            yield return new object[] { PKCS11Lib_v5.pkcs11lib, (Func<object>)(() => new FeitianLibV5()) };
            yield return new object[] { PKCS11Lib_v6.pkcs11lib, (Func<object>)(() => new FeitianLibV6()) };
        }

        [Theory, MemberData(nameof(Versions))]
        public void GetAllReader_ListsTheSerialsOfTheReadersWithATokenThenLogsOut(string dll, Func<object> create)
        {
            // dynamic because the five library classes share no type the tests can use.
            dynamic lib = create();
            Readers(dll, "SN0001", "", "SN0002");

            List<string> serials = lib.GetAllReader();

            // The empty reader is left out of the serials but still counted among the three
            // readers.
            Assert.Equal(new[] { "SN0001", "SN0002" }, serials);
            Assert.Equal(3, ((List<string>)lib.m_AllReader).Count);
            Assert.True(lib.Logout());

            // more than five readers, a token whose info can't be read, and an empty reader last
            Readers(dll, "SN0001", "!SN0002", "SN0003", "SN0004", "SN0005", "SN0006", "");
            // "!SN0002" is left out too, while all seven readers are counted.
            Assert.Equal(new[] { "SN0001", "SN0003", "SN0004", "SN0005", "SN0006" }, lib.GetAllReader());
            Assert.Equal(7, ((List<string>)lib.m_AllReader).Count);
            Assert.True(lib.Logout());

            Readers(dll);
            Assert.Empty(lib.GetAllReader());
            // With no readers at all, there is no session to log out of.
            Assert.False(lib.Logout());
        }

        public static IEnumerable<object[]> Libraries() => Versions().Select(v => new[] { v[1] });

        [Theory, MemberData(nameof(Libraries))]
        public void RetErrorAndHexStringToByteArray(Func<object> create)
        {
            dynamic lib = create();
            // PKCS#11 code 0xE0 is CKR_TOKEN_NOT_PRESENT. An unknown code gives "UNKNOW_ERROR",
            // spelled that way.
            Assert.Equal("CKR_TOKEN_NOT_PRESENT", lib.RetError(0xE0L));
            Assert.Equal("UNKNOW_ERROR", lib.RetError(0x7777L));
            // Two hex digits make one byte.
            Assert.Equal(new byte[] { 0x0A, 0xFF, 0x10 }, lib.HexStringToByteArray("0AFF10"));
        }

        [Fact]
        public void FrmBegin_ListsTheTokensOfEveryVersion()
        {
            // V3 and V4 get no reader file and must add no rows.
            Readers(PKCS11Lib_v2.pkcs11lib, "V2TOKEN1", "", "V2TOKEN2");
            Readers(PKCS11Lib_v5.pkcs11lib, "V5TOKEN1");
            Readers(PKCS11Lib_v6.pkcs11lib, "V6TOKEN1");
            var shown = new List<string>();
            var form = new frmBegin();
            form.Shown += (s, e) =>
            {
                var grid = (DataGridView)form.Controls["dgvToken"];
                shown.AddRange(grid.Rows.Cast<DataGridViewRow>().Select(r => (string)r.Cells[0].Value));
                // BeginInvoke lets the Shown handlers finish before Close ends Application.Run.
                form.BeginInvoke(new Action(form.Close));
            };

            Application.Run(form);

            Assert.Equal(new[] { "V2TOKEN1", "V2TOKEN2", "V5TOKEN1", "V6TOKEN1" }, shown);
        }

        [Fact]
        public void WaitFormFunc_ClosesAWaitFormThatIsStillOpening()
        {
            var parent = new Form();
            var waitForm = new WaitFormFunc();

            waitForm.Show(parent);
            waitForm.Close(parent);
            // The pause gives a wait form that was still opening time to appear before the check.
            Thread.Sleep(1000);

            List<WaitForm> open = Application.OpenForms.OfType<WaitForm>().ToList();
            // Stray wait forms are closed on their own thread before the assert, so a failure
            // leaves none open.
            open.ForEach(form => form.BeginInvoke(new Action(form.Close)));
            Assert.Empty(open);
            Assert.True(parent.Enabled);
        }
    }
}
