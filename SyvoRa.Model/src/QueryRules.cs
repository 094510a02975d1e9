/*
 * Models a query-builder group, a condition joining a list of rules, with enums for the join and
 * field kinds.
 */
using Newtonsoft.Json.Linq;
using System.Collections.Generic;

namespace SyvoRa.Model
{
    public class QueryRules
    {
        public string Condition { get; set; }
        public List<object> Rules { get; set; }
    }

    public enum Condition
    {
        AND,
        OR
    }
    public enum FieldType
    {
        Dropdown = 1,
        Text = 2,
        Email,
        Integer,
        Decimal,
        Date,
        Name
    }
}
