/*
 * Sends one HTTP request at a time and reports the outcome through events. DoHttpWebRequest builds
 * the request from the instance settings. A POST then goes through RequestSendCallback to write
 * the body before ResponseCallback, while any other method goes straight to ResponseCallback. A
 * DispatcherTimer started with each request aborts it and raises OnConnectionTimeout if no
 * response callback has begun yet. The flags _stopTimer and tickstop are shared by the timer,
 * StopConnection and the callbacks, so a deliberate abort is not also reported as an error, and
 * the static Cookie carries the last Set-Cookie value into later requests of every instance.
 */
using System;
using System.Linq;
using System.Net;
using System.IO;
using System.Windows.Threading;
using System.Text;

namespace RALTAVIO.Controller
{
    public class WebHttp
    {
        public WebHttp() { }
        /// <summary>
        /// Field initializers run before this body, so _Url replaces the default address already
        /// stored in mUrl.
        /// </summary>
        public WebHttp(string _Url) { mUrl = _Url; }
        private HttpWebRequest request = null;
        /// <summary>
        /// Set once a response callback has started or sending the body has failed; while it is
        /// false, the timer tick and StopConnection may still abort the request.
        /// </summary>
        private bool _stopTimer;
        /// <summary>
        /// When true, ResponseCallback hands the open response stream to OnReceiveStream; otherwise
        /// it reads the whole body as UTF-8 text for OnReceive.
        /// </summary>
        public bool type;
        public bool Type { get { return type; } set { type = value; } }
        public string Url { get { return mUrl; } set { mUrl = value; } }
        public void SetPostMethod() { strMethod = "POST"; }
        public void SetGetMethod() { strMethod = "GET"; }
        public void SetUserAgent(string str) { this.strUserAgent = str; }
        public delegate void FireError(Exception ex);
        public event FireError OnError;
        public delegate void FireReceive(string str);
        public event FireReceive OnReceive;
        public delegate void FireReceiveStream(Stream stream);
        public event FireReceiveStream OnReceiveStream;
        public delegate void ConnectionTimeout();
        public event ConnectionTimeout OnConnectionTimeout;
        private DispatcherTimer tmr;
        public string mUrl = GetAppadress.str + "LoginWP7.do";
        private string strMethod = "POST";
        private string strUserAgent = "";
        private string strSendData = "";
        /// <summary>
        /// Timeout in seconds for the next request only: DoHttpWebRequest reads it for the timer
        /// and then resets it to 300. Example: set to 60, one request times out after 60 seconds
        /// and the following one after 300.
        /// </summary>
        public double time = 300;
        /// <summary>
        /// Used only to encode the request body; the response text is always decoded as UTF-8.
        /// </summary>
        public System.Text.Encoding encode = System.Text.Encoding.UTF8;
        /// <summary>
        /// Static, so one value is shared by all instances: the last cookie from a Set-Cookie
        /// header received by any of them is sent with every later request.
        /// </summary>
        public static string Cookie = null;
        public string SendData
        {
            get { return this.strSendData; }
            set { strSendData = value; }
        }
        /// <summary>
        /// The response events are raised from the request's asynchronous callbacks, which may run
        /// off the UI thread, so handlers that touch the UI have to marshal to the dispatcher.
        /// </summary>
        public void DoHttpWebRequest(string strData)
        {
            strSendData = strData;
            request = (HttpWebRequest)HttpWebRequest.Create(mUrl);
            request.Method = strMethod;
            request.ContentType = "text/plain";
            request.Headers["bfw-ctrl"] = "json";
            request.Headers["Accept-Language"] = "zh-cn";
            if (Cookie != null)
            {
                request.Headers["Cookie"] = Cookie;
            }
            if (strUserAgent != "")
            {
                request.UserAgent = strUserAgent;
            }
            // The timer is created on the calling thread. DispatcherTimer ticks on that thread's
            // dispatcher, so this should be called from the UI thread. The previous request's
            // timer is stopped, so it cannot time out this one.
            if (tmr != null) { tmr.Stop(); }
            tmr = new DispatcherTimer();
            tmr.Interval = TimeSpan.FromSeconds(time);
            tmr.Tick += new EventHandler(tmr_Tick);
            _stopTimer = false;
            time = 300;
            // Only the exact string "POST" sends a body; any other method waits for the response
            // directly and ignores strSendData.
            if (strMethod == "POST")
            {
                request.BeginGetRequestStream(new AsyncCallback(RequestSendCallback), request);
            }
            else
            {
                request.BeginGetResponse(new AsyncCallback(ResponseCallback), request);
            }
            tmr.Start();
        }
        private void RequestSendCallback(IAsyncResult result)
        {
            try
            {
                HttpWebRequest request = (HttpWebRequest)result.AsyncState;
                byte[] postdata = encode.GetBytes(strSendData);
                Stream stream = request.EndGetRequestStream(result);
                stream.Write(postdata, 0, postdata.Length);
                stream.Close();
                request.BeginGetResponse(new AsyncCallback(ResponseCallback), request);
            }
            catch (Exception ex)
            {
                // No response follows, so no timeout either; the failure is reported unless the
                // request was aborted on purpose.
                _stopTimer = true;
                if (tickstop == false && OnError != null) OnError(ex);
                tickstop = false;
            }
      }
      /// <summary>
      /// Throws NullReferenceException if DoHttpWebRequest has never run, because tmr is still
      /// null. Only a request still waiting for its response is aborted; the tickstop flag makes
      /// the abort's exception stay silent.
      /// </summary>
      public void StopConnection()
        {
            if (tmr.IsEnabled && _stopTimer == false)
            {
                tickstop = true;
                tmr.Stop();
                request.Abort();
            }
        }
       bool tickstop = false;
      /// <summary>
      /// The timer ticks once and stops. The timeout fires only if no response has arrived yet.
      /// The abort then makes ResponseCallback fail, and tickstop keeps that failure from being
      /// reported again.
      /// </summary>
      private void tmr_Tick(object sender, EventArgs e)
      {
          tmr.Stop();
          if (_stopTimer==false)
          {
              tickstop = true;
              _stopTimer = true;
              request.Abort();
              if (OnConnectionTimeout != null) { OnConnectionTimeout(); }

          }
      }

        private void ResponseCallback(IAsyncResult result)
        {
            // Marks the response as arrived before anything can fail, so a later timer tick does
            // nothing even if this callback goes on to report an error.
            _stopTimer = true;
            HttpWebRequest request = (HttpWebRequest)result.AsyncState;
            try
            {
                HttpWebResponse response = (HttpWebResponse)request.EndGetResponse(result);
                // A status other than OK is reported as an error and the body is not read.
                if (response.StatusCode != HttpStatusCode.OK) 
                {
                    if (OnError != null)
                        OnError(new Exception("unexpected status code " + response.StatusCode));
                    response.Close();
                    return;
                }
                WebHeaderCollection whc = response.Headers;
                if (whc["Set-Cookie"] != null)
                {
                    // Several cookies are folded into one comma-joined header; only the last one is
                    // kept. A comma splits only where a new name=value follows, so the comma inside
                    // an Expires date stays.
                    string[] cookie = System.Text.RegularExpressions.Regex.Split(whc["Set-Cookie"], ",(?=[^;,]*=)");
                    // Regex.Split returns at least one element. Example: "a=1; Path=/, b=2" is
                    // split before " b=2", and Cookie becomes " b=2", leading space included.
                    if (cookie.Length >= 1)
                    {
                        Cookie = cookie[cookie.Length - 1];
                    }
                }
                Stream backstream = response.GetResponseStream();
                if (Type == true)
                {
                    if (OnReceiveStream != null)
                        OnReceiveStream(backstream);
                }
                else
                {
                    // Reads in 1024-byte chunks until Read returns 0; an empty body raises no
                    // event at all.
                    int count;
                    byte[] bytes = new byte[1024];
                    MemoryStream ms = new MemoryStream();
                    while ((count = backstream.Read(bytes, 0, bytes.Length)) > 0)
                    {
                        ms.Write(bytes,0,count);
                    }
                    byte[] bts = ms.ToArray();
                    if (bts.Length > 0)
                    {
                        string str_read = Encoding.UTF8.GetString(bts, 0, bts.Length);
                        if (OnReceive != null)
                            OnReceive(str_read);
                    }
                    response.Close();
                }
            }
            catch (Exception ex)
            {
                // An exception that follows a deliberate abort is swallowed here, and tickstop is
                // cleared again for the next request.
                if (tickstop == false)
                {
                    // Only an exception whose Message is exactly "WebException" leads to a resend:
                    // the request is rebuilt with the same headers and cookie and goes through
                    // RequestSendCallback again, which writes strSendData once more. No new timer
                    // is started for it.
                    if (ex.Message == "WebException")
                    {
                        request = (HttpWebRequest)HttpWebRequest.Create(mUrl);
                        request.Method = strMethod;
                        request.ContentType = "text/plain";
                        request.Headers["bfw-ctrl"] = "json";
                        request.Headers["Accept-Language"] = "zh-cn";
                        if (Cookie != null)
                        {
                            request.Headers["Cookie"] = Cookie;
                        }
                        if (strUserAgent != "")
                        {
                            request.UserAgent = strUserAgent;
                        }
                        request.BeginGetRequestStream(new AsyncCallback(RequestSendCallback), request);
                    }
                    else
                    {
                        if (OnError != null) OnError(ex);
                    }
                }
                tickstop = false;
            }
        }
    }
}
