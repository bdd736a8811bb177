/*
 * Sends requests to named endpoints of a remote web API. Each body is built as JSON, usually with
 * JavaScriptSerializer, and passed to GetFromAPI.GetDataFromApiWeb, or to GetDataFromApiSign in
 * one method. The constructor stores a caller-supplied object, and most methods compare it via
 * IsEqualTo with a SecureString made by makeSecureString. When that check fails they return "",
 * "-1" or false without a request. Replies are plain strings: "-2" always maps to
 * SecurityException, while "0" and "" are handled per method. Other replies are returned raw,
 * reduced to a bool, or parsed as UserInfo for its token.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Security;
using System.Web.Script.Serialization;
using SecureClass;


namespace ElviZa
{
    public class SubConnect
    {
        string guideId = "GUIDE_ID_PLACEHOLDER";
        /// <summary>
        /// Object given to the constructor. Each guarded method casts it to SecureString, so any
        /// other type makes that cast throw InvalidCastException; null passes the cast and reaches
        /// IsEqualTo.
        /// </summary>
        object compareGuideID = "";
        /// <summary>
        /// Only the constructor assigns this, to an empty string and only when the check passes;
        /// CreateClientGenData reads it back as UserInfo JSON.
        /// </summary>
        private string tokenLogin { get; set; }
                /// <summary>
                /// This initializer's instance is replaced by makeSecureString in the constructor.
                /// </summary>
                SecureString sec_pass = new SecureString();
        /// <summary>
        /// Copies the characters of a local guideId string one by one into a new SecureString, then
        /// makes it read-only so it cannot be appended to later.
        /// </summary>
        private SecureString makeSecureString()
        {
            string guideId = "GUIDE_ID_PLACEHOLDER";
            var pass = new SecureString();
            Array.ForEach(guideId.ToArray<char>(), pass.AppendChar);
            pass.MakeReadOnly();
            return pass;
        }
        /// <summary>
        /// A failed check does not throw: the object is still built, tokenLogin stays null, and
        /// each guarded method repeats the same comparison on every call.
        /// </summary>
        public SubConnect(object pGuideID)
        {
            sec_pass = makeSecureString();
            compareGuideID = pGuideID;
            // compareGuideID is stored before this check, so later calls compare the same object
            // whatever the result here.
            if (!sec_pass.IsEqualTo((SecureString)compareGuideID))
            {
                return;
            }
            tokenLogin = "";
        }
        /// <summary>
        /// Sends serial number, request id and OTP to revokecertclient and returns nothing. A
        /// failed guard returns silently; "-2" and "0" throw; any other reply is ignored.
        /// </summary>
        public void UpdateCertStatusClient(string serialNumber, string pRequestId, string pOTP)
        {
            if (!sec_pass.IsEqualTo((SecureString)compareGuideID))
            {
                return;
            }
            var apiWeb = "revokecertclient";
            JavaScriptSerializer oSerializer = new JavaScriptSerializer();
            string sRequestJSON = oSerializer.Serialize(new
            {
                serialnumber = serialNumber,
                request_id = pRequestId,
                otp = pOTP,

            });
            string strResult = GetFromAPI.GetDataFromApiWeb(apiWeb, sRequestJSON);
            if (strResult == "-2")
            {
                // The message says the caller has no permission to use the application; every "-2"
                // reply in this class throws this same text.
                throw new SecurityException("Bạn không có quyền truy cập ứng dụng");
            }
            if (strResult == "0")
            {
                // The message says the OTP has been changed. Here "0" is reported as an OTP change
                // rather than as an expired session.
                throw new TimeoutException("OTP đã bị thay đổi!");
            }
        }
        /// <summary>
        /// Posts the PKCS#10 text with request id, OTP and token id to createcertclient. Unless the
        /// reply is "-2" or "0", it must be JSON for UserInfo, and only that object's token member
        /// is returned.
        /// </summary>
        public string RequestCertClient(string pPkcs10, string pRequestId, string pTokenId, string pOTP)
        {
            if (!sec_pass.IsEqualTo((SecureString)compareGuideID))
            {
                return "";
            }
            string apiWeb = "createcertclient";
            JavaScriptSerializer oSerializer = new JavaScriptSerializer();
            // Anonymous-type member names become JSON keys, so this body has the literal key
            // pTokenId.
            string sRequestJSON = oSerializer.Serialize(new
            {
                pkcs10 = pPkcs10,
                request_id = pRequestId,
                otp = pOTP,
                pTokenId = pTokenId,

            });
            string strResult = GetFromAPI.GetDataFromApiWeb(apiWeb, sRequestJSON);
            if (strResult == "-2")
            {
                throw new SecurityException("Bạn không có quyền truy cập ứng dụng");
            }
            if (strResult == "0")
            {
                // The message says the session has expired; this is the wording most methods here
                // use for "0".
                throw new TimeoutException("Phiên làm việc đã hết hạn");
            }
            var javaScriptSerializer = new JavaScriptSerializer();

            // Reply text that is not valid JSON makes Deserialize throw, and the exception reaches
            // the caller.
            UserInfo token = javaScriptSerializer.Deserialize<UserInfo>(strResult);

            return token.token;
        }
        /// <summary>
        /// Returns the raw gettokenversion reply after the "-2" and "0" checks; the JSON key keeps
        /// the spelling tokenSerrial.
        /// </summary>
        public string GetTokenVersion(string tokenSerrial)
        {
            if (!sec_pass.IsEqualTo((SecureString)compareGuideID))
            {
                return "";
            }
            string apiWeb = "gettokenversion";
            JavaScriptSerializer oSerializer = new JavaScriptSerializer();
            string sRequestJSON = oSerializer.Serialize(new
            {
                tokenSerrial = tokenSerrial,

            });
            string strResult = GetFromAPI.GetDataFromApiWeb(apiWeb, sRequestJSON);
            if (strResult == "-2")
            {
                throw new SecurityException("Bạn không có quyền truy cập ứng dụng");
            }
            if (strResult == "0")
            {
                throw new TimeoutException("Phiên làm việc đã hết hạn");
            }

            return strResult;
        }
        /// <summary>
        /// Returns true only for the exact reply "1"; "-2" and "0" throw, and any other reply, ""
        /// included, gives false. A failed guard also returns false, which looks the same as a
        /// negative answer.
        /// </summary>
        public bool isExistTokenForExtendClient(string pTokenSerial, string pSerialNumber, string pRequestId, string pTaxCode, string pOTP)
        {
            if (!sec_pass.IsEqualTo((SecureString)compareGuideID))
            {
                return false;
            }
            bool result = false;
            var apiWeb = "chechexiststokenclient";
            JavaScriptSerializer oSerializer = new JavaScriptSerializer();
            string sRequestJSON = oSerializer.Serialize(new
            {
                tokenSerial = pTokenSerial,
                request_id = pRequestId,
                otp = pOTP,
                taxcode = pTaxCode,
                serialnumber = pSerialNumber
            });
            string strResult = GetFromAPI.GetDataFromApiWeb(apiWeb, sRequestJSON);
            if (strResult == "-2")
            {
                throw new SecurityException("Bạn không có quyền truy cập ứng dụng");
            }
            if (strResult == "0")
            {
                throw new TimeoutException("Phiên làm việc đã hết hạn");
            }
            if (strResult == "1")
            {
                result = true;
            }
            else
            {
                result = false;
            }
            return result;
        }

        /// <summary>
        /// Works like RequestCertClient against getcertenrollmentclient, with cancel fixed at 0 and
        /// the old certificate text sent as certOld; it returns the token member of the UserInfo
        /// reply.
        /// </summary>
        public string GetCertEnrollmentClient(string pMessageId, string pRequetId, string pTokenId, string pCertOld, string pOTP)
        {
            if (!sec_pass.IsEqualTo((SecureString)compareGuideID))
            {
                return "";
            }
            var apiWeb = "getcertenrollmentclient";
            JavaScriptSerializer oSerializer = new JavaScriptSerializer();
            string sRequestJSON = oSerializer.Serialize(new
            {
                messageId = pMessageId,
                request_id = pRequetId,
                tokenId = pTokenId,
                cancel = 0,
                otp = pOTP,
                certOld = pCertOld

            });
            string strResult = GetFromAPI.GetDataFromApiWeb(apiWeb, sRequestJSON);
            if (strResult == "-2")
            {
                throw new SecurityException("Bạn không có quyền truy cập ứng dụng");
            }
            if (strResult == "0")
            {
                throw new TimeoutException("Phiên làm việc đã hết hạn");
            }
            var javaScriptSerializer = new JavaScriptSerializer();

            UserInfo token = javaScriptSerializer.Deserialize<UserInfo>(strResult);

            return token.token;
        }
        /// <summary>
        /// Unlike most calls here, "0" does not throw: it gives false, while "" or any other text
        /// except "-2" gives true.
        /// </summary>
        public bool CheckExistOTP(string pStrOTP)
        {
            if (!sec_pass.IsEqualTo((SecureString)compareGuideID))
            {
                return false;
            }
            bool result = false;
            var apiWeb = "CheckOTP";
            JavaScriptSerializer oSerializer = new JavaScriptSerializer();
            string sRequestJSON = oSerializer.Serialize(new
            {
                strOTP = pStrOTP
            });
            string strResult = GetFromAPI.GetDataFromApiWeb(apiWeb, sRequestJSON);
            if (strResult == "-2")
            {
                throw new SecurityException("Bạn không có quyền truy cập ứng dụng");
            }
            if (strResult == "0")
            {
                result = false;
            }
            else
            {
                result = true;
            }
            return result;
        }
        /// <summary>
        /// Copies the token from tokenLogin into the caller's CLIENT_GEN object, which it modifies,
        /// then serializes the whole object as the body. The reply is returned after the "-2" and
        /// "0" checks.
        /// </summary>
        public string CreateClientGenData(SolraVia.Model.CLIENT_GEN cg)
        {
            if (!sec_pass.IsEqualTo((SecureString)compareGuideID))
            {
                return "";
            }
            var javaScriptSerializer = new JavaScriptSerializer();
            UserInfo token = javaScriptSerializer.Deserialize<UserInfo>(this.tokenLogin);
            // The null-conditional leaves cg.token null when parsing tokenLogin yields no object.
            cg.token = token?.token;
            var apiWeb = "CreateClientGenData";
            string sRequestJSON = new JavaScriptSerializer().Serialize(cg);
            string strResult = GetFromAPI.GetDataFromApiWeb(apiWeb, sRequestJSON);
            if (strResult == "-2")
            {
                throw new SecurityException("Bạn không có quyền truy cập ứng dụng");
            }
            if (strResult == "0")
            {
                throw new TimeoutException("Phiên làm việc đã hết hạn");
            }
            return strResult;
        }
        /// <summary>
        /// Sends uniqueid, request id and OTP to enrollerrorcertclient and returns the raw reply
        /// after the "-2" and "0" checks.
        /// </summary>
        public string GetErrorCertEnrollmentClient(string pUniqueid, string pRequetId, string pOTP)
        {
            if (!sec_pass.IsEqualTo((SecureString)compareGuideID))
            {
                return "";
            }
            var apiWeb = "enrollerrorcertclient";
            JavaScriptSerializer oSerializer = new JavaScriptSerializer();
            string sRequestJSON = oSerializer.Serialize(new
            {
                uniqueid = pUniqueid,
                request_id = pRequetId,
                otp = pOTP,

            });
            string strResult = GetFromAPI.GetDataFromApiWeb(apiWeb, sRequestJSON);
            if (strResult == "-2")
            {
                throw new SecurityException("Bạn không có quyền truy cập ứng dụng");
            }
            if (strResult == "0")
            {
                throw new TimeoutException("Phiên làm việc đã hết hạn");
            }
            return strResult;
        }
        /// <summary>
        /// A failed guard returns "-1" here rather than "". The reply is passed through with no
        /// status checks, so "-2" or "0" reaches the caller as ordinary text.
        /// </summary>
        public string GetInfomationRequestBySerialNumberSHA256(string tokenId, string serialNumber)
        {
            if (!sec_pass.IsEqualTo((SecureString)compareGuideID))
            {
                return "-1";
            }
            var apiWeb = "GetInfomationRequestBySerialNumberSHA256";
            JavaScriptSerializer oSerializer = new JavaScriptSerializer();
            string sRequestJSON = oSerializer.Serialize(new
            {
                serialnumber = serialNumber,
                tokenid = tokenId
            });
            return GetFromAPI.GetDataFromApiWeb(apiWeb, sRequestJSON);
        }
        /// <summary>
        /// Same guard and pass-through as the SHA256 variant, but the only key sent is customerId.
        /// </summary>
        public string GetInfomationRequestBySerialNumberSHA1(string customerId)
        {
            if (!sec_pass.IsEqualTo((SecureString)compareGuideID))
            {
                return "-1";
            }
            var apiWeb = "GetInfomationRequestBySerialNumberSHA1";
            JavaScriptSerializer oSerializer = new JavaScriptSerializer();
            string sRequestJSON = oSerializer.Serialize(new
            {
                customerId = customerId
                
            });
            return GetFromAPI.GetDataFromApiWeb(apiWeb, sRequestJSON);
        }
        /// <summary>
        /// Returns the raw reply without status checks; a failed guard gives "".
        /// </summary>
        public string GetRequestByOldSerialNumber(string serialNumber)
        {
            if (!sec_pass.IsEqualTo((SecureString)compareGuideID))
            {
                return "";
            }
            var apiWeb = "GetRequestByOldSerialNumber";
            JavaScriptSerializer oSerializer = new JavaScriptSerializer();
            string sRequestJSON = oSerializer.Serialize(new
            {
                serialnumber = serialNumber,
            });
            return GetFromAPI.GetDataFromApiWeb(apiWeb, sRequestJSON);
        }
        /// <summary>
        /// Sends serial number and token id and returns the raw reply without status checks.
        /// </summary>
        public string CheckCertCompensation(string tokenId, string serialNumber)
        {
            if (!sec_pass.IsEqualTo((SecureString)compareGuideID))
            {
                return "";
            }
            var apiWeb = "CheckCertCompensation";
            JavaScriptSerializer oSerializer = new JavaScriptSerializer();
            string sRequestJSON = oSerializer.Serialize(new
            {
                serialnumber = serialNumber,
                tokenid = tokenId
            });
            return GetFromAPI.GetDataFromApiWeb(apiWeb, sRequestJSON);
        }
        /// <summary>
        /// Here an empty reply, not "0", raises the expired-session TimeoutException, and "0" is
        /// returned as an ordinary result.
        /// </summary>
        public string GetOTPByRequestID(string requestId)
        {
            if (!sec_pass.IsEqualTo((SecureString)compareGuideID))
            {
                return "";
            }
            var apiWeb = "GetOTPByRequestID";
            JavaScriptSerializer oSerializer = new JavaScriptSerializer();
            string sRequestJSON = oSerializer.Serialize(new
            {
                requestid = requestId
            });
            string strResult = GetFromAPI.GetDataFromApiWeb(apiWeb, sRequestJSON);
            if (strResult == "-2")
            {
                throw new SecurityException("Bạn không có quyền truy cập ứng dụng");
            }
            if (strResult == "")
            {
                throw new TimeoutException("Phiên làm việc đã hết hạn");
            }
            return strResult;
        }
        /// <summary>
        /// Serializing an anonymous type with no members sends "{}". The reply is returned as text,
        /// so parsing it as a time is left to the caller; "" throws as in GetOTPByRequestID.
        /// </summary>
        public string GetTimeNow()
        {
            if (!sec_pass.IsEqualTo((SecureString)compareGuideID))
            {
                return "";
            }
            var apiWeb = "GetTimeNow";
            JavaScriptSerializer oSerializer = new JavaScriptSerializer();
            string sRequestJSON = oSerializer.Serialize(new
            {

            });
            string strResult = GetFromAPI.GetDataFromApiWeb(apiWeb, sRequestJSON);
            if (strResult == "-2")
            {
                throw new SecurityException("Bạn không có quyền truy cập ứng dụng");
            }
            if (strResult == "")
            {
                throw new TimeoutException("Phiên làm việc đã hết hạn");
            }
            return strResult;
        }
        /// <summary>
        /// Sends token id, request id and OTP, with the key spelled OTP in capitals. "0" throws the
        /// OTP-changed TimeoutException; any other reply except "-2" is returned.
        /// </summary>
        public string CheckTokenInputByRequestID(string tokenId, string requestId, string OTP)
        {
            if (!sec_pass.IsEqualTo((SecureString)compareGuideID))
            {
                return "";
            }
            var apiWeb = "CheckTokenInputByRequestID";
            JavaScriptSerializer oSerializer = new JavaScriptSerializer();
            string sRequestJSON = oSerializer.Serialize(new
            {
                tokenId = tokenId,
                requestId = requestId,
                OTP = OTP
            });
            string strResult = GetFromAPI.GetDataFromApiWeb(apiWeb, sRequestJSON);
            if (strResult == "-2")
            {
                throw new SecurityException("Bạn không có quyền truy cập ứng dụng");
            }
            if (strResult == "0")
            {
                throw new TimeoutException("OTP đã bị thay đổi!");
            }
            return strResult;
        }
        public string InsertAttachDocument(Class.AttachDocument att)
        {
            if (!sec_pass.IsEqualTo((SecureString)compareGuideID))
            {
                return "";
            }
            var apiWeb = "InsertAttachDocument";
            JavaScriptSerializer oSerializer = new JavaScriptSerializer();
            // Every public property of AttachDocument is serialized, so the keys are its
            // upper-case names, and the reply is returned with no status checks.
            string sRequestJSON = oSerializer.Serialize(att);
            return GetFromAPI.GetDataFromApiWeb(apiWeb, sRequestJSON);
        }
        /// <summary>
        /// Sends only requestid and returns the raw reply without status checks.
        /// </summary>
        public string CheckAttachDocument(string requestId)
        {
            if (!sec_pass.IsEqualTo((SecureString)compareGuideID))
            {
                return "";
            }
            var apiWeb = "CheckAttachDocument";
            JavaScriptSerializer oSerializer = new JavaScriptSerializer();
            string sRequestJSON = oSerializer.Serialize(new
            {
                requestid= requestId
            });
            return GetFromAPI.GetDataFromApiWeb(apiWeb, sRequestJSON);
        }
        /// <summary>
        /// Sends tokenId to GetCertError and returns the raw reply without status checks.
        /// </summary>
        public string GetCertError(string tokenId)
        {
            if (!sec_pass.IsEqualTo((SecureString)compareGuideID))
            {
                return "";
            }
            var apiWeb = "GetCertError";
            JavaScriptSerializer oSerializer = new JavaScriptSerializer();
            string sRequestJSON = oSerializer.Serialize(new
            {
               tokenId = tokenId
            });
            return GetFromAPI.GetDataFromApiWeb(apiWeb, sRequestJSON);
        }
        public string GetErrorCertEnrollment(string tokenId)
        {
            if (!sec_pass.IsEqualTo((SecureString)compareGuideID))
            {
                return "";
            }
            // The endpoint name differs from the method name; the raw reply is returned without
            // status checks.
            var apiWeb = "GetErrorCertEnrollmentByAppExtend";
            JavaScriptSerializer oSerializer = new JavaScriptSerializer();
            string sRequestJSON = oSerializer.Serialize(new
            {
                tokenId = tokenId
            });
            return GetFromAPI.GetDataFromApiWeb(apiWeb, sRequestJSON);
        }
        /// <summary>
        /// Runs without the IsEqualTo guard, sends request id and uniqueid to deleteerror, and
        /// discards the reply, so its outcome is not visible to callers.
        /// </summary>
        public void DeleteError(string pRequetId, string pUniqueid)
        {
            var apiWeb = "deleteerror";
            JavaScriptSerializer oSerializer = new JavaScriptSerializer();
            string sRequestJSON = oSerializer.Serialize(new
            {
                request_id = pRequetId,
                uniqueid = pUniqueid
            });
            GetFromAPI.GetDataFromApiWeb(apiWeb, sRequestJSON);
        }
        /// <summary>
        /// No IsEqualTo guard here, and this is the only call that uses GetDataFromApiSign. ToUpper
        /// runs on the serial number first, so a null serialNumber throws NullReferenceException
        /// before any request is made.
        /// </summary>
        public string RenderCertification(string serialNumber, string taxCode_IdNum, string eMail)
        {
            var apiWeb = "RenderCertification";
            JavaScriptSerializer oSerializer = new JavaScriptSerializer();
            string sRequestJSON = oSerializer.Serialize(new
            {
                serialnumber = serialNumber.ToUpper(),
                taxcode_idnum = taxCode_IdNum,
                email = eMail
            });
            string strResult = GetFromAPI.GetDataFromApiSign(apiWeb, sRequestJSON);
            if (strResult == "-2")
            {
                throw new SecurityException("Bạn không có quyền truy cập ứng dụng");
            }
            // The message says the request was not found. Here "0" is not special and is returned
            // like any other reply.
            if (strResult == "")
            {
                throw new KeyNotFoundException("Không tìm thấy yêu cầu!");
            }
            return strResult;
        }
        /// <summary>
        /// No IsEqualTo guard. "-2", "0" and "" are checked in that order, each mapped to a
        /// different exception, and any other reply is returned.
        /// </summary>
        public string CheckCertRevokerAppClient(string serialNumber)
        {
            var apiWeb = "CheckCertRevokerAppClient";
            JavaScriptSerializer oSerializer = new JavaScriptSerializer();
            string sRequestJSON = oSerializer.Serialize(new
            {
                serialnumber = serialNumber
            });
            string strResult = GetFromAPI.GetDataFromApiWeb(apiWeb, sRequestJSON);
            if (strResult == "-2")
            {
                throw new SecurityException("Bạn không có quyền truy cập ứng dụng");
            }
            if (strResult == "0")
            {
                throw new TimeoutException("Phiên làm việc đã hết hạn");
            }
            if (strResult == "")
            {
                throw new KeyNotFoundException("Không tìm thấy yêu cầu!");
            }
            return strResult;
        }
        public void AddLogGenCertError(string content, string taxCode, string tokenID, string typeError, string onApp, string requestid, string otp, string action)
        {
            var apiWeb = "AddLogGenCertError";
            JavaScriptSerializer oSerializer = new JavaScriptSerializer();
            // issign is the char '0', which the serializer writes as a one-character string; the
            // call has no guard, and replies other than "-2" and "0" are discarded.
            string sRequestJSON = oSerializer.Serialize(new
            {
                issign = '0',
                tokenid = tokenID,
                taxcode = taxCode,
                typeerror = typeError,
                onapp = onApp,
                fulldata = content,
                request_id = requestid,
                otp = otp,
                action = action
            });
            string strResult = GetFromAPI.GetDataFromApiWeb(apiWeb, sRequestJSON);
            if (strResult == "-2")
            {
                throw new SecurityException("Bạn không có quyền truy cập ứng dụng");
            }
            if (strResult == "0")
            {
                throw new TimeoutException("Phiên làm việc đã hết hạn");
            }
        }
        public string GetInfomationCertByOTP(string idNumber, string otp)
        {
            var apiWeb = "GetInfomationCertByOTP";
            // The two-key body is built by hand rather than with JavaScriptSerializer: idNumber
            // 123 and otp 456 give {"idNumber":"123","otp":"456"}. No IsEqualTo guard runs before
            // the request.
            string sRequestJSON = "{\"idNumber\":\"" + idNumber + "\",\"otp\":\"" + otp + "\"}";
            string strResult = GetFromAPI.GetDataFromApiWeb(apiWeb, sRequestJSON);
            if (strResult == "-2")
            {
                throw new SecurityException("Bạn không có quyền truy cập ứng dụng");
            }
            if (strResult == "0")
            {
                throw new TimeoutException("Phiên làm việc đã hết hạn");
            }
            if (strResult == "")
            {
                throw new KeyNotFoundException("Không tìm thấy yêu cầu!");
            }
            return strResult;
        }
    }
}
