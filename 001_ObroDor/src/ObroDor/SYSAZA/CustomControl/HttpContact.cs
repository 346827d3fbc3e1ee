/*
 * Wraps HttpWebRequest for blocking and callback-style GET and POST calls that return the response
 * body as text. One instance carries one request at a time: Request, result and TempCallBack are
 * shared fields that each call overwrites. The async paths chain BeginGetRequestStream and
 * BeginGetResponse into callbacks, each stage guarded by a one-shot thread-pool wait that aborts
 * the request on timeout. The outcome reaches the caller through InvokeCallBack as a
 * StatusEventArgs. HTTPS addresses also change the process-wide ServicePointManager certificate
 * callback and protocol setting.
 */
using System;
using System.Net;
using System.Text;
using System.IO;
using System.Net.Security;
using System.Security.Cryptography.X509Certificates;
using System.Threading;
using System.Security.Cryptography;

namespace ObroDor.SYSAZA.CustomControl
{
    public class HttpContact
    {
        /// <summary>
        /// Milliseconds, so 180000 is three minutes; used for the thread-pool timeout waits and for
        /// HttpPost's Request.Timeout.
        /// </summary>
        private static int timeout = 180000;
        /// <summary>
        /// Milliseconds, applied as the read or write timeout on the request and response streams.
        /// </summary>
        private static int streamtimeout = 180000;
        private RegisteredWaitHandle ghandle = null;

        public NetworkCredential UserCredentials = null;
        /// <summary>
        /// Body of the last response read by any method; synchronous callers read it after a true
        /// return, and the async success path passes it on as Tag.
        /// </summary>
        public string result = "";


        public delegate void CallBack(object sender, StatusEventArgs arg);
        /// <summary>
        /// Set by the async methods and read by InvokeCallBack, which does nothing while it is
        /// null.
        /// </summary>
        CallBack TempCallBack;
        HttpWebRequest Request=null;
        /// <summary>
        /// Body of the pending async POST, kept here because PostStreamCallback writes it only once
        /// the request stream is available.
        /// </summary>
        string AsyncHttpPostParaString;

        public HttpContact()
        { }

        /// <summary>
        /// Accepts a server certificate only when SslPolicyErrors is None, so any name mismatch or
        /// chain error rejects the connection.
        /// </summary>
        public bool CheckValidationResult(object sender, X509Certificate certificate, X509Chain chain, SslPolicyErrors errors)
        {
            return errors == SslPolicyErrors.None;
        }

        private void debugException(Exception e)
        {
        }

        public bool HttpGet(string httpAddress, CookieContainer cookies)
        {
            bool status = false;
            // Created before the try, so a malformed or null address throws out of HttpGet instead
            // of returning false.
            this.Request = (HttpWebRequest)WebRequest.CreateDefault(new Uri(httpAddress));
            try
            {
                if (httpAddress.ToUpper().Contains("HTTPS://"))
                {
                    // ServicePointManager settings are static, so they apply to every later
                    // request in the process, not only this one.
                    ServicePointManager.ServerCertificateValidationCallback = new RemoteCertificateValidationCallback(CheckValidationResult);
                    ServicePointManager.SecurityProtocol = SecurityProtocolType.SystemDefault;
                }

                httpAddress = httpAddress.Replace(" ", "%20");
                if (this.UserCredentials != null)
                {
                    this.Request.Credentials = this.UserCredentials;
                }
                if (cookies != null)
                {
                    this.Request.CookieContainer = cookies;
                }
                this.Request.ProtocolVersion = HttpVersion.Version11;
                this.Request.ContentType = "text/xml";
                // GetResponse throws a WebException on connection failures and on non-success
                // status codes, which ends in the catch and a false return.
                using (HttpWebResponse response = (HttpWebResponse)this.Request.GetResponse())
                {
                    Stream responseStream = response.GetResponseStream();
                    Encoding encoding = Encoding.GetEncoding("utf-8");
                    using (StreamReader reader = new StreamReader(responseStream, encoding))
                    {
                        reader.BaseStream.ReadTimeout = HttpContact.streamtimeout;
                        this.result = reader.ReadToEnd();
                    }
                }

                status = true;
            }
            catch (Exception exp)
            {
                debugException(exp);
                status = false;
            }
            ///////////////////////////////////////////////////////////
            //
            // CUSTOM: CLOSE CONNECTION
            //
            //////////////////////////////////////////////////////////
            this.Request.Abort();
            ////////////////////////////////////////////////////
            //
            // END
            //
            ////////////////////////////////////////////////////
            return status;

        }

        /// <summary>
        /// Returns true once the request has started; the body or the failure arrives later through
        /// the callback on a thread-pool thread.
        /// </summary>
        public bool HttpGetAsync(string httpAddress, CookieContainer cookies, CallBack callback)
        {

            bool status = false;
            try
            {
                this.Request = (HttpWebRequest)WebRequest.CreateDefault(new Uri(httpAddress));
                if (httpAddress.ToUpper().Contains("HTTPS://"))
                {
                    ServicePointManager.ServerCertificateValidationCallback = new RemoteCertificateValidationCallback(CheckValidationResult);
                    ServicePointManager.SecurityProtocol = SecurityProtocolType.SystemDefault;
                }

                httpAddress = httpAddress.Replace(" ", "%20");
                if (this.UserCredentials != null)
                {
                    this.Request.Credentials = this.UserCredentials;
                }
                if (cookies != null)
                {
                    this.Request.CookieContainer = cookies;
                }
                this.Request.ProtocolVersion = HttpVersion.Version11;
                this.Request.ContentType = "text/xml";
                // Stored before BeginGetResponse because the completion callback can run on
                // another thread before this method returns.
                this.TempCallBack = callback;
                // The callback also travels as the async state, but GetResponseCallback reaches it
                // through TempCallBack.
                IAsyncResult asyncResult = this.Request.BeginGetResponse(new AsyncCallback(GetResponseCallback), callback);

                // this line implements the timeout, if there is a timeout, the callback fires and the request becomes aborted
                RegisteredWaitHandle[] handle = new RegisteredWaitHandle[1];
                // The one-element array is the wait's own state: the handle is written into it
                // after registration so TimeoutCallback can unregister itself, and executeOnlyOnce
                // makes the wait fire once, on completion or on timeout.
                ghandle = handle[0] = ThreadPool.RegisterWaitForSingleObject(asyncResult.AsyncWaitHandle, new WaitOrTimerCallback(TimeoutCallback), handle, timeout, true);

                status = true;
            }
            catch (Exception e)
            {
                debugException(e);
                InvokeCallBack(new StatusEventArgs(StatusEventArgs.FailType.CanNotConnectToServer));
            }
            return status;
        }

        /// <summary>
        /// Runs when the response completes or after TimeoutCallback aborts the request; after an
        /// abort, EndGetResponse throws and the caller receives CanNotConnectToServer rather than
        /// TimeOut.
        /// </summary>
        void GetResponseCallback(IAsyncResult asynchronousResult)
        {
            HttpWebResponse response = null;
            Stream responseStream = null;
            StreamReader reader = null;
            bool received = false;
            try
            {
                response = (HttpWebResponse)Request.EndGetResponse(asynchronousResult);
                responseStream = response.GetResponseStream();
                // With no explicit encoding, StreamReader honours a byte-order mark and otherwise
                // decodes UTF-8, the same as the synchronous methods.
                reader = new StreamReader(responseStream);
                reader.BaseStream.ReadTimeout = streamtimeout;
                result = reader.ReadToEnd();
                responseStream.Close();
                reader.Close();
                response.Close();
                received = true;
                InvokeCallBack(null);
            }
            catch (Exception exp)
            {
                debugException(exp);
                if (reader != null)
                {
                    reader.Close();
                }
                if (responseStream != null)
                {
                    responseStream.Close();
                }
                if (response != null)
                {
                    response.Close();
                }
                // A throw from the caller's own callback is not a failed request.
                if (!received)
                {
                    InvokeCallBack(new StatusEventArgs(StatusEventArgs.FailType.CanNotConnectToServer));
                }
            }

        }


        /// <summary>
        /// The Uri and the UTF-8 bytes are built outside the try, so a malformed address or a null
        /// body throws instead of returning false.
        /// </summary>
        public bool HttpPost(string httpAddress, string inputPara, CookieContainer cookies)
        {
            bool status = false;

            Request = (HttpWebRequest)WebRequest.CreateDefault(new Uri(httpAddress));

            if (httpAddress.ToUpper().Contains("HTTPS://"))
            {
                ServicePointManager.ServerCertificateValidationCallback = new RemoteCertificateValidationCallback(CheckValidationResult);
                ServicePointManager.SecurityProtocol = SecurityProtocolType.SystemDefault;
            }

            if (cookies != null)
            {
                Request.CookieContainer = cookies;
            }

            byte[] bytes = System.Text.Encoding.UTF8.GetBytes(inputPara);

            Request.ProtocolVersion = HttpVersion.Version11;
            Request.ContentType = "text/xml";
            Request.Method = "POST";
            // Bounds GetRequestStream and GetResponse; the stream timeouts below bound the actual
            // write and read.
            Request.Timeout = timeout;
            Stream outStream = null;

            try
            {
                outStream = Request.GetRequestStream();
                outStream.WriteTimeout = streamtimeout;
                outStream.Write(bytes, 0, bytes.Length);
                // The body must be written and the stream closed before GetResponse sends the
                // request; nulling the reference keeps the catch from closing it a second time.
                outStream.Close();
                outStream = null;
                using (HttpWebResponse response = (HttpWebResponse)Request.GetResponse())
                {
                    Stream responseStream = response.GetResponseStream();
                    Encoding encoding = Encoding.GetEncoding("utf-8");
                    using (StreamReader reader = new StreamReader(responseStream, encoding))
                    {
                        reader.BaseStream.ReadTimeout = streamtimeout;
                        result = reader.ReadToEnd();
                    }
                }

                status = true;
            }
            catch (Exception exp)
            {
                debugException(exp);
                if (outStream != null)
                {
                    outStream.Close();
                }
                status = false;
            }
            ///////////////////////////////////////////////////////////
            //
            // CUSTOM: CLOSE CONNECTION
            //
            //////////////////////////////////////////////////////////
            this.Request.Abort();
            ////////////////////////////////////////////////////
            //
            // END
            //
            ////////////////////////////////////////////////////
            return status;

        }

        /// <summary>
        /// Starts a three-stage chain: obtain the request stream here, write the body in
        /// PostStreamCallback, then read the reply in PostResponseCallback, each stage under its
        /// own timeout wait.
        /// </summary>
        public bool HttpPostAsync(string httpAddress, string inputPara, CookieContainer cookies, CallBack callback)
        {

            bool status = false;
            try
            {
                this.Request = (HttpWebRequest)WebRequest.CreateDefault(new Uri(httpAddress));
                if (httpAddress.ToUpper().Contains("HTTPS://"))
                {
                    ServicePointManager.ServerCertificateValidationCallback = new RemoteCertificateValidationCallback(CheckValidationResult);
                    ServicePointManager.SecurityProtocol = SecurityProtocolType.SystemDefault;
                }

                httpAddress = httpAddress.Replace(" ", "%20");

                if (this.UserCredentials != null)
                {
                    this.Request.Credentials = this.UserCredentials;
                }
                if (cookies != null)
                {
                    this.Request.CookieContainer = cookies;
                }
                this.Request.ProtocolVersion = HttpVersion.Version11;
                this.Request.ContentType = "text/xml";

                this.Request.Method = "POST";
                AsyncHttpPostParaString = inputPara;
                TempCallBack = callback;
                IAsyncResult asyncResult = this.Request.BeginGetRequestStream(new AsyncCallback(PostStreamCallback), callback);

                // this line implements the timeout, if there is a timeout, the callback fires and the request becomes aborted
                RegisteredWaitHandle[] handle = new RegisteredWaitHandle[1];
                ghandle = handle[0] = ThreadPool.RegisterWaitForSingleObject(asyncResult.AsyncWaitHandle, new WaitOrTimerCallback(TimeoutCallback), handle, timeout, true);

                status = true;
            }
            catch (Exception exp)
            {
                debugException(exp);
                InvokeCallBack(new StatusEventArgs(StatusEventArgs.FailType.CanNotConnectToServer));
            }
            return status;
        }

        /// <summary>
        /// Second stage: it writes the stored body, then starts the response with a new timeout
        /// wait, because the first wait ended as soon as the request stream became available.
        /// </summary>
        void PostStreamCallback(IAsyncResult asynchronousResult)
        {
            Stream outStream = null;
            try
            {
                outStream = this.Request.EndGetRequestStream(asynchronousResult);

                byte[] bytes = System.Text.Encoding.UTF8.GetBytes(AsyncHttpPostParaString);
                outStream.WriteTimeout = streamtimeout;
                outStream.Write(bytes, 0, bytes.Length);
                outStream.Close();
                outStream = null;

                // AsyncState is the caller's callback passed on unchanged; delivery still goes
                // through TempCallBack.
                IAsyncResult asyncResult = Request.BeginGetResponse(new AsyncCallback(PostResponseCallback), asynchronousResult.AsyncState);
                RegisteredWaitHandle[] handle = new RegisteredWaitHandle[1];
                ghandle = handle[0] = ThreadPool.RegisterWaitForSingleObject(asyncResult.AsyncWaitHandle, new WaitOrTimerCallback(TimeoutCallback), handle, timeout, true);
            }
            catch (Exception exp)
            {
                debugException(exp);
                if (outStream != null)
                {
                    outStream.Close();
                }
                InvokeCallBack(new StatusEventArgs(StatusEventArgs.FailType.CanNotConnectToServer));
            }
        }

        /// <summary>
        /// Final stage of the POST chain; it closes reader, stream and response before reporting,
        /// as GetResponseCallback does for GET.
        /// </summary>
        void PostResponseCallback(IAsyncResult asynchronousResult)
        {

            HttpWebResponse response = null;
            Stream responseStream = null;
            StreamReader reader = null;
            bool received = false;

            try
            {
                response = (HttpWebResponse)Request.EndGetResponse(asynchronousResult);
                responseStream = response.GetResponseStream();

                reader = new StreamReader(responseStream);
                reader.BaseStream.ReadTimeout = streamtimeout;
                result = reader.ReadToEnd();
                reader.Close();
                responseStream.Close();
                response.Close();

                received = true;
                InvokeCallBack(null);
            }
            catch (Exception exp)
            {
                debugException(exp);
                if (reader != null)
                {
                    reader.Close();
                }
                if (responseStream != null)
                {
                    responseStream.Close();
                }
                if (response != null)
                {
                    response.Close();
                }
                // A throw from the caller's own callback is not a failed request.
                if (!received)
                {
                    InvokeCallBack(new StatusEventArgs(StatusEventArgs.FailType.CanNotConnectToServer));
                }
            }
        }


        /// <summary>
        /// A null argument means success: the callback gets status true with the response text as
        /// Tag, so a body of "&lt;ok/&gt;" arrives as arg.Tag. Any other argument is passed through
        /// unchanged as the failure.
        /// </summary>
        void InvokeCallBack(StatusEventArgs arg)
        {
            if (TempCallBack!=null)
            {
                if (arg == null)
                {
                    TempCallBack(this, new StatusEventArgs(true, this.result ));
                }
                else
                {
                    TempCallBack(this, arg);
                }
            }
            
        }

        /// <summary>
        /// Fires once per registration: timedOut is false when the awaited operation finished
        /// first, and only a real timeout aborts the request, but both cases unregister.
        /// </summary>
        private void TimeoutCallback(object state, bool timedOut)
        {
            if (timedOut)
            {
                HttpWebRequest request = Request;
                if (request != null)
                {
                    request.Abort();
                }
            }
            // The state holds this registration's own handle, set once RegisterWaitForSingleObject
            // has returned.
            RegisteredWaitHandle handle = (state as RegisteredWaitHandle[])[0];
            // If the wait fires before RegisterWaitForSingleObject has returned, the slot is still
            // null and the registration stays in place.
            if (handle != null)
            {
                handle.Unregister(null);
            }
        }
    }

    /// <summary>
    /// Carries a callback result: status marks success, Tag holds the payload (the response body on
    /// success), and failtype names the reason for a failure, defaulting to None.
    /// </summary>
    public class StatusEventArgs : EventArgs
    {
        public bool status = false;
        public object Tag = null;

        /// <summary>
        /// HomePage builds resource keys from these member names, so renaming a member changes
        /// which message key it looks up.
        /// </summary>
        public enum FailType
        {
            None = 0,
            CanNotConnectToServer,
            ErrorPassWord,
            TimeOut,
            ErrorServiceid
        }

        public FailType failtype = FailType.None;

        public StatusEventArgs(bool istatus)
        {
            status = istatus;
        }


        public StatusEventArgs(bool istatus, object itag)
        {
            Tag = itag;
            status = istatus;

        }

        public StatusEventArgs(bool istatus, object itag, FailType ifailtype)
        {
            Tag = itag;
            status = istatus;

            failtype = ifailtype;
        }

        /// <summary>
        /// Failure-only constructor: status is false and Tag stays null.
        /// </summary>
        public StatusEventArgs(FailType ifailtype)
        {
            status = false;
            failtype = ifailtype;
        }

    }

}
