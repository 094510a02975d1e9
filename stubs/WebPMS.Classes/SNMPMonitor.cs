// Stand-in for the maker's WebPMS.Classes library, which no registry serves. The SNMP monitoring
// server is not rebuilt: SNMPMonitor writes each trap as one trace line.
using System.Diagnostics;

namespace WebPMS.Classes
{
    public enum SNMPCodes
    {
        DB
    }

    public enum eTrapLevel
    {
        CRITICAL,
        MAJOR
    }

    public static class SNMPMonitor
    {
        public static void Send(SNMPCodes code, eTrapLevel level, int trapId, string text)
        {
            Trace.WriteLine(string.Format("SNMP|{0}|{1}|{2}|{3}", code, level, trapId, text));
        }
    }

    public static class TrapList
    {
        public static string GetMessageDB(string senderName, string procedureName, string text)
        {
            return string.Format("{0}|{1}|{2}", senderName, procedureName, text);
        }
    }

    public static class StringExtensions
    {
        public static int GetInt(this string text)
        {
            int value;
            return int.TryParse(text, out value) ? value : 0;
        }
    }
}
