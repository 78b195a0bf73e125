/*
 * Supports a fallback for CPD reports that fail to load as XML. CheckIfCPD recognises such a
 * report by a <pmd-cpd tag in its first three lines. GetTextFromCpd rebuilds the report as a
 * string without its code fragments and with a plain XML declaration, and the factory parses that
 * string with a fresh reader. On IOException, each method returns its negative or partial result.
 */
using NDepend.Helpers;
using System.IO;
using System.Text;

namespace GalroRix.Platform.Java.ExternalTools
{
    public class XMLEncodingCheck
    {
        /// <summary>
        /// Lines past the third are not read, so a root tag further down is not found. The file is
        /// read with StreamReader's default encoding detection.
        /// </summary>
        public static bool CheckIfCPD(string path)
        {
            try
            {
                int i = 0;
                string line = null;

                TextReader reader = new StreamReader(path);
                while (i < 3)
                {
                    line = reader.ReadLine();
                    if (line != null)
                    {
                        if (line.Contains("<pmd-cpd"))
                        {
                            reader.Close();
                            return true;
                        }

                    }
                    i++;
                }
                reader.Close();
                reader = null;
            }
            catch (IOException)
            {
            }
            // An IOException while opening or reading the file counts as not CPD.
            return false;

        }
        public static string GetTextFromCpd(string path)
        {
            StringBuilder sb = new StringBuilder();
            bool enter = false;
            try
            {
                string? line;
                TextReader reader = new StreamReader(path);
                while ((line = reader.ReadLine()) != null)
                {
                    if (line != null)
                    {
                        // An XML declaration line outside a fragment is replaced by one without an
                        // encoding, so no declared encoding applies to text that is already
                        // decoded.
                        if (!enter && line.Contains("<?xml"))
                            sb.AppendLine("<?xml version=\"1.0\"?>");
                        else
                        {
                            // Everything from the line containing <codefragment> through the line
                            // containing </codefragment> is dropped, both marker lines included. A
                            // line holding both markers is dropped and leaves the flag off.
                            if (line.Contains("<codefragment>"))
                                enter = true;

                            if (!enter)
                                sb.AppendLine(line);

                            if (line.Contains("</codefragment>"))
                                enter = false;
                        }
                    }
                }
                reader.Close();
                reader = null;
            }
            catch (IOException)
            {

            }
            // On IOException, the lines gathered so far are returned, which can be an empty
            // string.
            return sb.ToString();
        }
    }
}
