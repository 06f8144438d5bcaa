// Stand-in for the game's server (not the server): a small HTTP server on 127.0.0.1 that answers the
// data call (HelloUser.php: whether to block this player, from its own settings) and the email call
// (GetEmail.php: accepted when an email is given). The start and the tests point
// AppConfigurationScript.SERVICE_DATA_URL and SERVICE_EMAIL_URL at it.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Security;
using System.Threading;

public sealed class GameServerStandIn : IDisposable
{
    public bool BlockUser { get; set; }
    public string BlockMessage { get; set; } = string.Empty;
    public List<string> ReceivedEmails { get; } = new List<string>();
    public string BaseUrl { get; }

    readonly HttpListener mListener = new HttpListener();

    public GameServerStandIn()
    {
        var probe = new TcpListener(IPAddress.Loopback, 0);
        probe.Start();
        int port = ((IPEndPoint)probe.LocalEndpoint).Port;
        probe.Stop();
        BaseUrl = "http://127.0.0.1:" + port + "/";
        mListener.Prefixes.Add(BaseUrl);
        mListener.Start();
        new Thread(Serve) { IsBackground = true }.Start();
    }

    /// <summary>Points the game's two service settings at this server.</summary>
    public void PointGameAtMe()
    {
        AppConfigurationScript.SERVICE_DATA_URL = BaseUrl + "HelloUser.php";
        AppConfigurationScript.SERVICE_EMAIL_URL = BaseUrl + "GetEmail.php";
    }

    void Serve()
    {
        while (mListener.IsListening)
        {
            HttpListenerContext context;
            try { context = mListener.GetContext(); }
            catch (Exception) { return; }
            var form = new Dictionary<string, string>();
            using (var reader = new StreamReader(context.Request.InputStream))
                foreach (string pair in reader.ReadToEnd().Split('&'))
                {
                    string[] kv = pair.Split('=');
                    if (kv.Length == 2) form[WebUtility.UrlDecode(kv[0])] = WebUtility.UrlDecode(kv[1]);
                }
            string answer;
            if (context.Request.Url.AbsolutePath.EndsWith("/HelloUser.php"))
            {
                answer = "<response><blockUser>" + BlockUser + "</blockUser><blockMessage>" + SecurityElement.Escape(BlockMessage) + "</blockMessage></response>";
            }
            else if (context.Request.Url.AbsolutePath.EndsWith("/GetEmail.php"))
            {
                bool accepted = form.TryGetValue("email", out string email) && email.Length > 0;
                if (accepted) lock (ReceivedEmails) ReceivedEmails.Add(email);
                answer = "<response><success>" + accepted + "</success></response>";
            }
            else
            {
                context.Response.StatusCode = 404;
                answer = string.Empty;
            }
            byte[] body = System.Text.Encoding.UTF8.GetBytes(answer);
            context.Response.OutputStream.Write(body, 0, body.Length);
            context.Response.Close();
        }
    }

    public void Dispose()
    {
        mListener.Stop();
        mListener.Close();
    }
}
