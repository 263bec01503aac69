/*
 * A StringWriter that reports UTF-8 instead of UTF-16 as its Encoding.
 */
using System.IO;
using System.Text;

namespace BIG.Static.Models.BIG
{
    public class Utf8StringWriter : StringWriter
    {
        public override Encoding Encoding => Encoding.UTF8;
    }
}
