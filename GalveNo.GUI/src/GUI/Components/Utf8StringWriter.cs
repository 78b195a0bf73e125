/*
 * A StringWriter that reports UTF-8, not UTF-16, as its Encoding.
 */
using System.IO;
using System.Text;

namespace GalveNo.GUI.Components
{
    public class Utf8StringWriter : StringWriter
    { public override Encoding Encoding => Encoding.UTF8; };
}
