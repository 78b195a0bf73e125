/*
 * Opens links and sends blocking and asynchronous HTTP requests through the WebRequest API.
 * BrowseLink, which OpenUrlInBrowser calls, tries a JavaScript Eval found by reflection and
 * otherwise hands the URL to the operating system shell. The request helpers share one timeout.
 * The POST helpers encode the body as UTF-8 and write it first. Each request then reads the
 * response through a StreamReader, which is either passed to the caller's handler or read into a
 * string. GetWebExceptionDescription turns a WebException status into readable text using the
 * table in GetWebExceptionStatusDesc.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Text;
using System.Text.Json;
using System.Threading.Tasks;
using Avalonia.Input.Platform;

namespace GalveNo.Helpers;

public static class WebHelper
{
    // Time out should be 10 seconds
    private const int TIME_OUT_MILLISECONDS = 10000;

   
    /// <summary>
    /// Opens the specified URL in a new browser window through JavaScript interop.
    /// This method is AOT‑friendly and avoids using P/Invoke.
    /// </summary>
    /// <param name="url">The URL to open.</param>
    public static void BrowseLink(string url)
    {
        // Null or empty URLs return without logging anything.
        if (string.IsNullOrEmpty(url))
            return;

        // Any exception from the reflection lookups or from opening the window is written to the
        // console instead of reaching the caller.
        try
        {
            // We need to use reflection to avoid direct JavaScript interop dependencies
            Type.GetType("System.Runtime.InteropServices.JavaScript.JSObject")?.GetMethod("Window")?.Invoke(null, null);
            OpenBrowserWindowViaEval(url);
        }
        catch (Exception ex)
        {
            // Left for debug purposes
            Console.WriteLine("Failed to open URL: " + ex.Message);
        }
    }
    
    /// <summary>
    /// Delegates to BrowseLink after the same empty-URL guard, so it behaves exactly like
    /// BrowseLink.
    /// </summary>
    public static void OpenUrlInBrowser(string url)
    {
        if (string.IsNullOrEmpty(url))
            return;

        // BrowseLink handles JavaScript interop
        BrowseLink(url);
    }
    
    /// <summary>
    /// UseShellExecute makes Process.Start treat FileName as a document or URL and open it with the
    /// registered default handler instead of running it as an executable.
    /// </summary>
    private static void SetProcessStartInfo(ProcessStartInfo psi, string url)
    {
        Debug.Assert(psi != null);
        psi.WindowStyle = ProcessWindowStyle.Normal;
        psi.UseShellExecute = true;
        psi.CreateNoWindow = true;
        psi.FileName = url;
    }

    private static void OpenBrowserWindowViaEval(string url)
    {
        // Encode the URL as a JavaScript string literal to prevent malformed or injected script
        try
        {
            // The type is resolved by name at run time; when the JavaScript interop assembly is
            // absent it is null, and the URL is opened by the operating system instead.
            var jsHostType = Type.GetType("System.Runtime.InteropServices.JavaScript.JSHost, System.Runtime.InteropServices.JavaScript");
            // Looks up an Eval overload taking one string; it is invoked with a null target, so
            // only a static method works here.
            var evalMethod = jsHostType?.GetMethod("Eval", new[] { typeof(string) });
            if (evalMethod != null)
            {
                var jsCode = $"globalThis.open({JsonSerializer.Serialize(url)}, '_blank');";
                evalMethod.Invoke(null, new object[] { jsCode });
            }
            else
            {
                // When no single-string Eval method is found, the URL is opened with the
                // operating system's default handler.
                var psi = new ProcessStartInfo();
                SetProcessStartInfo(psi, url);
                // A failure to start the handler is caught and logged by the catch below like the
                // interop path.
                Process.Start(psi);
            }
        }
        catch (Exception ex)
        {
            Console.WriteLine("JS Runtime Eval Navigation Exception: " + ex.Message);
        }
    } 

    /// <summary>
    /// Blocking POST of a form-encoded body. It returns true only after responseHandler has read
    /// the response, and the handler runs before the response is closed, so it must read everything
    /// it needs inside the call. Only WebException is caught, so errors from the handler, or from
    /// an invalid URL rejected by WebRequest.Create, propagate to the caller.
    /// </summary>
    public static bool TryDoPostWebRequest(string url,
        string dataToPostString,
        Action<StreamReader> responseHandler,
        out Exception? exceptionThrown)
    {
        Debug.Assert(responseHandler != null);

        try
        {
            WebRequest webRequest = WebRequest.Create(url);
            webRequest.Timeout = TIME_OUT_MILLISECONDS;
            webRequest.Method = "POST";
            byte[] dataToPost = Encoding.UTF8.GetBytes(dataToPostString);
            webRequest.ContentType = "application/x-www-form-urlencoded";
            // ContentLength must be the UTF-8 byte count, not the string length: "é" is one
            // character but two bytes.
            webRequest.ContentLength = dataToPost.Length;

            // Write string that has to be posted
            using (Stream webRequestStream = webRequest.GetRequestStream())
            {
                webRequestStream.Write(dataToPost, 0, dataToPost.Length);
            }

            // Get the response and process it
            WebResponse webResponse = webRequest.GetResponse();
            try
            {
                using (StreamReader sr = new StreamReader(webResponse.GetResponseStream()!))
                {
                    responseHandler(sr);
                }
            }
            finally
            {
                // Closing in finally releases the connection even when the handler throws.
                webResponse.Close();
            }

            exceptionThrown = null;
            return true;
        }
        catch (WebException e)
        {
            exceptionThrown = e;
            // For HTTP error statuses the server's error body is printed to the console; for
            // failures such as NameResolutionFailure there is no response, and nothing is printed.
            using (var httpWebResponse = e.Response as HttpWebResponse)
            {
                if (httpWebResponse != null)
                {
                    using (var streamReader = new StreamReader(httpWebResponse.GetResponseStream()))
                    {
                        var error = streamReader.ReadToEnd();
                        Console.WriteLine("Error Response: " + error);
                    }
                }
            }
            return false;
        }
    }
    
    /// <summary>
    /// Nothing is caught here, so URL, network and HTTP errors reach the awaiting caller. Only the
    /// wait for the response is asynchronous; opening the request stream and writing the body block
    /// the calling thread.
    /// </summary>
    public static async Task<string> TryDoPostWebRequestAsync(string url, string dataToPostString)
    {
        var result = "";
        WebRequest webRequest = WebRequest.Create(url);
        webRequest.Timeout = TIME_OUT_MILLISECONDS;
        webRequest.Method = "POST";
        byte[] dataToPost = Encoding.UTF8.GetBytes(dataToPostString);
        webRequest.ContentType = "application/x-www-form-urlencoded";
        webRequest.ContentLength = dataToPost.Length;

        // Write string that has to be posted
        using (Stream webRequestStream = webRequest.GetRequestStream())
        {
            webRequestStream.Write(dataToPost, 0, dataToPost.Length);
        }

        // Get the response and process it
        WebResponse webResponse = await webRequest.GetResponseAsync();
        try
        {
            using (StreamReader sr = new StreamReader(webResponse.GetResponseStream()!))
            {
                result = sr.ReadToEnd();
            }
        }
        finally
        {
            webResponse.Close();
        }
        return result;
    }
    
    /// <summary>
    /// Same flow as TryDoPostWebRequestAsync but with a JSON content type. A WebException while
    /// awaiting the response, including an HTTP error status, yields an empty string; failures
    /// while creating the request or writing the body still propagate.
    /// </summary>
    public static async Task<string> TryDoPostJsonRequestAsync(string url, string dataToPostString)
    {
        var result = "";
        WebRequest webRequest = WebRequest.Create(url);
        webRequest.Timeout = TIME_OUT_MILLISECONDS;
        webRequest.Method = "POST";
        byte[] dataToPost = Encoding.UTF8.GetBytes(dataToPostString);
        webRequest.ContentType = "application/json";
        webRequest.ContentLength = dataToPost.Length;

        // Write string that has to be posted
        using (Stream webRequestStream = webRequest.GetRequestStream())
        {
            webRequestStream.Write(dataToPost, 0, dataToPost.Length);
        }

        // Get the response and process it
        try
        {
            WebResponse webResponse = await webRequest.GetResponseAsync();
            try
            {
                using (StreamReader sr = new StreamReader(webResponse.GetResponseStream()!))
                {
                    result = sr.ReadToEnd();
                }
            }
            finally
            {
                webResponse.Close();
            }
        }
        catch (WebException ex)
        {
            if (ex.Response != null)
            {
                var message = new StreamReader(ex.Response.GetResponseStream()!).ReadToEnd();
            }
        }
       

        return result;
    }

    /// <summary>
    /// Request without a body; Method is not set, so the scheme's default is used. Unlike the POST
    /// variant, every exception type, including ones thrown by responseHandler, is caught and
    /// returned through exceptionThrown with a false result.
    /// </summary>
    internal static bool TryDoWebRequest(string url,
        Action<StreamReader> responseHandler,
        out Exception? exceptionThrown)
    {
        try
        {
            WebRequest req = WebRequest.Create(url);
            req.Timeout = TIME_OUT_MILLISECONDS;
            WebResponse webResponse = req.GetResponse();
            try
            {
                using (StreamReader sr = new StreamReader(webResponse.GetResponseStream()!))
                {
                    responseHandler(sr);
                }
            }
            finally
            {
                webResponse.Close();
            }

            exceptionThrown = null;
            return true;
        }
        catch (Exception e)
        {
            exceptionThrown = e;
            return false;
        }
    }

    /// <summary>
    /// Example: a timeout gives "Network Access Problem: WebExceptionStatus.Timeout (No response
    /// was received during the time-out period for a request.)". Enum.GetName returns null for a
    /// value outside the enum, and then only the prefix appears before the parentheses.
    /// </summary>
    private static string GetWebExceptionDescription(WebException ex)
    {
        Debug.Assert(ex != null);

        WebExceptionStatus status = ex.Status;
        string desc = "Network Access Problem: WebExceptionStatus." + Enum.GetName(typeof(WebExceptionStatus), status);
        return desc + " (" + GetWebExceptionStatusDesc(ex.Status) + ")";
    }

    private static string GetWebExceptionStatusDesc(WebExceptionStatus status)
    {
        switch (status)
        {
            // The default branch covers any status not listed below and reports its number, e.g.
            // an undefined value 99 gives "Unknown WebExceptionStatus Value: 99".
            default: return "Unknown WebExceptionStatus Value: " + ((int)status);
            case WebExceptionStatus.UnknownError: return "An exception of unknown type has occurred.";
            case WebExceptionStatus.Success: return "No error was encountered.";
            case WebExceptionStatus.NameResolutionFailure:
                return "The name resolver service could not resolve the host name.";
            case WebExceptionStatus.ConnectFailure:
                return
                    "The remote service point could not be contacted at the transport level.";
            case WebExceptionStatus.ReceiveFailure:
                return "A complete response was not received from the remote server.";
            case WebExceptionStatus.SendFailure:
                return "A complete request could not be sent to the remote server.";
            case WebExceptionStatus.PipelineFailure:
                return
                    "The request was a piplined request and the connection was closed before the response was received.";
            case WebExceptionStatus.RequestCanceled:
                return
                    "The request was canceled, the WebRequest.Abort method was called, or an unclassifiable error occurred. " +
                    "This is the default value for Status.";
            case WebExceptionStatus.ProtocolError:
                return "The response received from the server was complete but indicated a protocol-level error. " +
                       "For example, an HTTP protocol error such as 401 Access Denied would use this status.";
            case WebExceptionStatus.ConnectionClosed:
                return "The connection was prematurely closed.";
            case WebExceptionStatus.TrustFailure: return "A server certificate could not be validated.";
            case WebExceptionStatus.SecureChannelFailure:
                return "An error occurred while establishing a connection using SSL.";
            case WebExceptionStatus.ServerProtocolViolation:
                return "The server response was not a valid HTTP response.";
            case WebExceptionStatus.KeepAliveFailure:
                return
                    "The connection for a request that specifies the Keep-alive header was closed unexpectedly.";
            case WebExceptionStatus.Pending: return "An internal asynchronous request is pending.";
            case WebExceptionStatus.Timeout: return "No response was received during the time-out period for a request.";
            case WebExceptionStatus.ProxyNameResolutionFailure:
                return "The name resolver service could not resolve the proxy host name.";
            case WebExceptionStatus.MessageLengthLimitExceeded:
                return "A message was received that exceeded the specified limit when sending a request " +
                       "or receiving a response from the server.";
            case WebExceptionStatus.CacheEntryNotFound:
                return "The specified cache entry was not found.";
            case WebExceptionStatus.RequestProhibitedByCachePolicy:
                return
                    "The request was not permitted by the cache policy. In general, this occurs when a request is not cacheable and " +
                    "the effective policy prohibits sending the request to the server. You might receive this status if a request method " +
                    "implies the presence of a request body, a request method requires direct interaction with the server, " +
                    "or a request contains a conditional header.";
            case WebExceptionStatus.RequestProhibitedByProxy:
                return "This request was not permitted by the proxy.";
        }
    }
}
