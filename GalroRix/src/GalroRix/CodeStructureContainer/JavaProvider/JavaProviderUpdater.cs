/*
 * Locates the Java provider jar on the web and on disk. GetAvailableJarInfo requests a fixed jar
 * address and reads its size and Last-Modified date from the response headers.
 * GetLastUpdateLocation downloads a repository listing page and passes its HTML to
 * ParseUpdateHmltToFindLastUpdate, which picks the last link ending in the jar-with-dependencies
 * suffix. Network errors come back as null. The two WebClient callbacks write shared static fields
 * that record download progress and completion.
 */
using System;
using System.Net;
using System.IO;
using System.Globalization;
using System.ComponentModel;
using System.Reflection;

namespace GalroRix.CodeStructureContainer.JavaProvider
{
   public class JavaProviderUpdater
   {
      static readonly string UPDATE_PAGE_LOCATION = "http://forge.example/archiva/repository/forge-snapshots/com/example/xdepend/xdepend-java-xmlinterop/1.0-Alpha-SNAPSHOT/";
      static readonly string JAR_LOCATION = "http://downloads.provider.example/java_provider/alpha/xdepend-java-xmlinterop-1.0-Alpha.jar";
      /// <summary>
      /// Links on the listing page are read as an anchor with a relative href, and the text between
      /// these two markers is taken as the file name.
      /// </summary>
      static readonly string START_MARKER = "<a href=\"./";
      static readonly string END_MARKER = "\">";
      static readonly string MATCHING_JAR_END = "-jar-with-dependencies.jar";
      static readonly string LOCAL_JAR = "xdepend-java-xmlinterop.jar";

      /// <summary>
      /// GetAvailableJarInfo fills this: size comes from Content-Length and date from
      /// Last-Modified.
      /// </summary>
      class JarInfo
      {
         public string url;
         public int size;
         public DateTime date;
      }
      static int p_currentProgressPercentage = 0;
      static int p_lastDisplayedPercentage = 0;
      static bool p_fileDownloaded;
      static DateTime p_lastDisplayedPercentageTime;

      public static void CheckAndUpdate()
      {
      }

      static void DownloadProgressCallback(object sender, DownloadProgressChangedEventArgs e)
      {
         // Only the latest reported percentage is kept; each event overwrites the one before.
         p_currentProgressPercentage = e.ProgressPercentage;
      }

      static void DownloadCompletedCallback(object sender, AsyncCompletedEventArgs e)
      {
         p_fileDownloaded = true;
      }

      public static string LocalJavaProviderJar
      {
         get
         {
            string currentDir = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);
            // Goes one directory above the assembly's folder, so an assembly in App\bin gives
            // App\xdepend-java-xmlinterop.jar.
            return Path.Combine(Path.GetDirectoryName(currentDir), LOCAL_JAR);
         }
      }
      
      static JarInfo GetAvailableJarInfo()
      {
         string laJarLocation = JAR_LOCATION;
         if (laJarLocation != null)
         {

            JarInfo laJarInfo = new JarInfo();
            laJarInfo.url = laJarLocation;

            WebClient client = new WebClient();
            try
            {
               // The stream is opened only so that ResponseHeaders gets filled; an unreachable
               // host or an HTTP error status raises WebException and yields null.
               client.OpenRead(laJarLocation);
            }
            catch (WebException)
            {
               return null;
            }
            // A missing Content-Length header converts null to 0.
            laJarInfo.size = Convert.ToInt32(client.ResponseHeaders["Content-Length"]);
            string format = "ddd, dd MMM yyyy HH':'mm':'ss 'GMT'";
            string currentDate = DateTime.Now.ToString(format);

            CultureInfo culture = new CultureInfo("en-US");
            // The pattern fits the HTTP date layout, with English day and month names and a
            // literal GMT suffix, hence the en-US culture; a header in any other layout makes
            // ParseExact throw.
            laJarInfo.date = DateTime.ParseExact(client.ResponseHeaders["Last-Modified"],
                                                 format, culture.DateTimeFormat);
            client.Dispose();
            return laJarInfo;
         }
         return null;
      }

      static string GetLastUpdateLocation()
      {
         WebClient wc = new WebClient();
         string html;
         try
         {
            html = wc.DownloadString(UPDATE_PAGE_LOCATION);
         }
         catch (WebException)
         {
            return null;
         }
         string lastUpdateString = ParseUpdateHmltToFindLastUpdate(html);
         if (lastUpdateString != null)
            return UPDATE_PAGE_LOCATION + lastUpdateString;
         else
            return null;
      }

      public static string ParseUpdateHmltToFindLastUpdate(string pHtml)
      {
         string lastUpdateMatchingJar = null;
         string[] splitted = pHtml.Split(new string[] { START_MARKER }, StringSplitOptions.None);
         foreach (string piece in splitted)
         {
            int endMark = piece.IndexOf(END_MARKER);
            // Requiring endMark above 0 skips pieces with no closing marker and pieces whose href
            // is empty.
            if (endMark > 0)
            {
               string hope = piece.Substring(0, endMark);
               // Later matches overwrite earlier ones, so the last matching link in page order
               // wins: links to a-jar-with-dependencies.jar and then b-jar-with-dependencies.jar
               // return the b name, and a page with no match returns null.
               if (hope.EndsWith(MATCHING_JAR_END))
                  lastUpdateMatchingJar = hope;
            }
         }
         return lastUpdateMatchingJar;
      }
   }
}
