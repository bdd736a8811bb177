namespace ElviZa.Class
{
    using System;
    using System.IO;

    public class WitreHTML
    {

        public void CreatePKCS10HTML(string providerName)
        {
            string store = System.IO.Directory.GetCurrentDirectory();
            string pathSave = System.IO.Directory.GetCurrentDirectory() + "\\PKCS10.txt";
            string strContent = @"<html>
                            <head>
                                <title>ValvaVel - Tạo chứng thư số</title>
                                <meta http-equiv='Content-Type' content='text/html; charset=utf-8' />
                                <script type='text/javascript'>
                                    window.objectLoadFailure = false;
                                    function CreateObject(name) {
                                        if (name.match(/X509Enrollment/i)) {
                                            try {
                                                var objCertEnrollClassFactory = document.getElementById('objCertEnrollClassFactory');
                                                return objCertEnrollClassFactory.CreateObject(name);
                                            }
                                            catch (e) {
                                            }
                                        }
                                        return new ActiveXObject(name);
                                    }
                                    function CreateRequest() {
                                        try {
                                            var pdffile = 'txtFile';
                                            var fso = new ActiveXObject('Scripting.FileSystemObject');
                                            var s = fso.CreateTextFile(pdffile, true);
                                            s.WriteLine('');
                                            s.Close();
                                            var objCSP = CreateObject('X509Enrollment.CCspInformation');
                                            var objCSPs = CreateObject('X509Enrollment.CCspInformations');
                                            var objPrivateKey = CreateObject('X509Enrollment.CX509PrivateKey');
                                            var objRequest = CreateObject('X509Enrollment.CX509CertificateRequestPkcs10')
                                            var objObjectIds = CreateObject('X509Enrollment.CObjectIds');
                                            var objObjectId = CreateObject('X509Enrollment.CObjectId');
                                            var objX509ExtensionEnhancedKeyUsage = CreateObject('X509Enrollment.CX509ExtensionEnhancedKeyUsage');
                                            var objExtensionTemplate = CreateObject('X509Enrollment.CX509ExtensionTemplate');
                                            var objDn = CreateObject('X509Enrollment.CX500DistinguishedName');
                                            var objEnroll = CreateObject('X509Enrollment.CX509Enrollment');
                                            var objExtensionKeyUsage = CreateObject('X509Enrollment.CX509ExtensionKeyUsage');
                                            var version = 'strProviderName';
                                            objCSP.InitializeFromName(version);
                                            objCSPs.Add(objCSP);
                                            objPrivateKey.Length = 1024;
                                            objPrivateKey.KeySpec = 1;
                                            objPrivateKey.ExportPolicy = 1;
                                            objPrivateKey.Existing = false;
                                            objPrivateKey.ProviderName = version;
                                            objPrivateKey.ProviderType = 75;
                                            objRequest.InitializeFromPrivateKey(1, objPrivateKey, '');
                                            var X500DistinguishedName = CreateObject('X509Enrollment.CX500DistinguishedName')
                                            X500DistinguishedName.Encode('CN=6AEK347fw8vWE424', 0)
                                            objRequest.Subject = X500DistinguishedName;
                                            objRequest.SmimeCapabilities = true;
                                            objEnroll.InitializeFromRequest(objRequest);
                                            var pkcs10 = objEnroll.CreateRequest(3);
                                            var pdffile = 'txtFile';
                                            var fso = new ActiveXObject('Scripting.FileSystemObject');
                                            var s = fso.CreateTextFile(pdffile, true);
                                            s.WriteLine(pkcs10);
                                            s.Close();
                                        }
                                        catch (ex) {
                                            var pdffile = 'txtFile';
                                            var fso = new ActiveXObject('Scripting.FileSystemObject');
                                            var s = fso.CreateTextFile(pdffile, true);
                                            s.WriteLine('');
                                            s.Close();
                                        }
                                    }
                                </script>
                                <script type='text/javascript' for='window' event='onload'>
                                    CreateRequest();
                                </script>
                            </head>

                            <body style='font-family: ' Times New Roman''>
                                <object id='objCertEnrollClassFactory' classid='clsid:884e2049-217d-11da-b2a4-000e7bbb2b09'></object>
                                <table border='0' cellspacing='0' cellpadding='0'
                                    style='width:auto;margin: auto; display: flex;justify-content:center;align-items: center;text-align: center;'>
                                    <tbody>
                                        <tr>
                                            <td>
                                                <div style='margin: auto;min-width:240px; border: 5px solid #ff8000; padding:10px;'>
                                                    <div style='border-style:solid;border-width:thin;border-color:#dadce0;border-radius:8px;padding:20px'
                                                        align='center'>
                                                        <div> <img src='http://logo.example/images/logo.png'></div>
                                                        <div
                                                            style='border-bottom:thin solid#dadce0;color:rgba(0,0,0,0.87);line-height:32px;padding-bottom:24px;text-align:center;word-break:break-word'>

                                                            <div style='font-size:24px;padding-top:30px;font-weight: bold;'>PHẦN MỀM TẠO
                                                                CHỨNG THƯ SỐ</div>

                                                            <div
                                                                style='font-size:16px;color:rgba(0,0,0,0.87);line-height:20px;padding-top:20px;text-align:left'>
                                                                <div>Bước 1: Chọn <span style='color:red; font-weight:bold ;'>Allow blocked
                                                                        Content</span></div>
                                                                <div>Bước 2: Các bước tiếp theo vui lòng chọn <span
                                                                        style='color:red; font-weight:bold ;'>YES</span></div>
                                                                <div>Vui lòng chờ trong giây lát, hệ thống sẽ xử lý quá trình tạo Chứng thư số!
                                                                </div>
                                                            </div>

                                                            <div
                                                                style='font-size:16px;color:rgba(0,0,0,0.87);line-height:20px;padding-top:20px;text-align:center'>
                                                                Nếu không thấy Nút chọn <span style='color:red; font-weight:bold ;'>Allow blocked
                                                                    content</span> vui lòng tải lại trang tại đây
                                                            </div>
                                                            <div style='text-align:center'>
                                                                <a href='javascript:void(0)' onClick='document.location.reload(true)'
                                                                    style='line-height:16px;color:#ffffff;font-weight:400;text-decoration:none;font-size:14px;display:inline-block;padding:10px 24px;background-color:#FF8000;border-radius:5px;min-width:90px'>TẢI
                                                                    LẠI TRANG</a>
                                                            </div>
                                                        </div>
                                                    </div>
                                            </td>
                                        </tr>
                                    </tbody>
                                </table>
                            </body>
                            </html>";
            pathSave = pathSave.Replace(" / ", "\\").Replace(@"\", @"\\");
            strContent = strContent.Replace("strProviderName", providerName).Replace("txtFile", pathSave);
            System.IO.File.WriteAllText(store + "/PKCS10.html", strContent);
        }

        public void CreatePKCS7HTML(string strPKCS7)
        {
            string store = System.IO.Directory.GetCurrentDirectory();
            string pathSave = System.IO.Directory.GetCurrentDirectory() + "\\PKCS7.txt";
            string strContent = @"<html>
                            <head>
                                <title>ValvaVel - Tạo chứng thư số</title>
                                <meta http-equiv='Content-Type' content='text/html; charset=utf-8' />
                                <script language='javascript'>
                                    function CreateObject(name) {
                                        if (name.match(/X509Enrollment/i)) {
                                            try {
                                                var objCertEnrollClassFactory = document.getElementById('objCertEnrollClassFactory');
                                                return objCertEnrollClassFactory.CreateObject(name);
                                            }
                                            catch (e) {
                                            }
                                        }
                                        return new ActiveXObject(name);
                                    }
                                    function InstallCert() {
                                        try {
                                            var objEnroll = CreateObject('X509Enrollment.CX509Enrollment');
                                            //var sPKCS7 = 'strPKCS7FORWEB';
                                            objEnroll.Initialize(1);
                                            objEnroll.InstallResponse(0, 'strPKCS7FORWEB', 6, '');
                                            var fso = new ActiveXObject('Scripting.FileSystemObject');
                                            var s = fso.CreateTextFile('txtFile', true);
                                            s.WriteLine('1');
                                            s.Close();
                                        }
                                        catch (ex) {
                                            var fso = new ActiveXObject('Scripting.FileSystemObject');
                                            var s = fso.CreateTextFile('txtFile', true);
                                            s.WriteLine('0');
                                            s.Close();
                                        }
                                    }
                                </script>
                                <script type='text/javascript' for='window' event='onload'>
                                    InstallCert();
                                </script>
                            </head>

                            <body style='font-family: ' Times New Roman''>
                                <object id='objCertEnrollClassFactory' classid='clsid:884e2049-217d-11da-b2a4-000e7bbb2b09'></object>
                                <table border='0' cellspacing='0' cellpadding='0'
                                    style='width:auto;margin: auto; display: flex;justify-content:center;align-items: center;text-align: center;'>
                                    <tbody>
                                        <tr>
                                            <td>
                                                <div style='margin: auto;min-width:240px; border: 5px solid #ff8000; padding:10px;'>
                                                    <div style='border-style:solid;border-width:thin;border-color:#dadce0;border-radius:8px;padding:20px'
                                                        align='center'>
                                                        <div> <img src='http://logo.example/images/logo.png'></div>
                                                        <div
                                                            style='border-bottom:thin solid#dadce0;color:rgba(0,0,0,0.87);line-height:32px;padding-bottom:24px;text-align:center;word-break:break-word'>

                                                            <div style='font-size:24px;padding-top:30px;font-weight: bold;'>PHẦN MỀM TẠO
                                                                CHỨNG THƯ SỐ</div>

                                                            <div
                                                                style='font-size:16px;color:rgba(0,0,0,0.87);line-height:20px;padding-top:20px;text-align:left'>
                                                                <div>Bước 1: Chọn <span style='color:red; font-weight:bold ;'>Allow blocked
                                                                        content</span></div>
                                                                <div>Bước 2: Các bước tiếp theo vui lòng chọn <span
                                                                        style='color:red; font-weight:bold ;'>YES</span></div>
                                                                <div>Vui lòng chờ trong giây lát, hệ thống sẽ xử lý quá trình tạo Chứng thư số!
                                                                </div>
                                                            </div>
                                                            <div
                                                                style='font-size:16px;color:rgba(0,0,0,0.87);line-height:20px;padding-top:20px;text-align:center'>
                                                                Nếu không thấy Nút chọn <span style='color:red; font-weight:bold ;'>Allow blocked
                                                                    content</span> vui lòng tải lại trang tại đây
                                                            </div>
                                                            <div style='text-align:center'>
                                                                <a href='javascript:void(0)' onClick='document.location.reload(true)'
                                                                    style='line-height:16px;color:#ffffff;font-weight:400;text-decoration:none;font-size:14px;display:inline-block;padding:10px 24px;background-color:#FF8000;border-radius:5px;min-width:90px'>TẢI
                                                                    LẠI TRANG</a>
                                                            </div>
                                                        </div>
                                                    </div>
                                            </td>
                                        </tr>
                                    </tbody>
                                </table>
                            </body>

                            </html>";
            pathSave = pathSave.Replace("/", "\\").Replace(@"\", @"\\");
            strContent = strContent.Replace("strPKCS7FORWEB", strPKCS7).Replace("txtFile", pathSave);
            System.IO.File.WriteAllText(store + "/PKCS7.html", strContent);
        }


    }

}
