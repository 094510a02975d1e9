// Stand-in for the maker's ELLERIX.SqlWrapper library, which no registry serves: the column types
// that the callers name when they add a parameter.
namespace ELLERIX.SqlWrapper
{
    public enum SqlType
    {
        Int,
        BigInt,
        Bit,
        Char,
        DateTime,
        DBString,
        DBTimestamp,
        NVarChar,
        NVarchar,
        Text,
        VarChar,
        Varchar
    }
}
