/*
 * Each level method passes a fixed tag to Write, which joins the tag, reference, source and text
 * with pipes into one trace line, e.g. ERROR||Caller|timeout for an empty reference.
 */
using System.Diagnostics;

namespace SyvoRa.Classes
{
    /// <summary>
    /// Writes each entry as one trace line.
    /// </summary>
    public static class TextLog
    {
        public static void Info(string reference, string source, string text)
        {
            Write("INFO", reference, source, text);
        }

        public static void Error(string reference, string source, string text)
        {
            Write("ERROR", reference, source, text);
        }

        public static void DBError(string reference, string source, string text)
        {
            Write("DBERROR", reference, source, text);
        }

        /// <summary>
        /// string.Format turns a null part into an empty one, so the line always keeps its four
        /// fields.
        /// </summary>
        private static void Write(string level, string reference, string source, string text)
        {
            Trace.WriteLine(string.Format("{0}|{1}|{2}|{3}", level, reference, source, text));
        }
    }
}
