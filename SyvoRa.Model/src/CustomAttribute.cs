using SyvoRa.Model.Enums;
using Newtonsoft.Json.Linq;
using System;
using System.ComponentModel;
using System.Data;
using System.Text.RegularExpressions;

namespace SyvoRa.Model
{
    /// <summary>
    /// Enum to which specifies the Search parameter  data type.
    /// </summary>
    public enum SearchParamDataType
    {
        String,
        DateTime,
        Boolean,
        Numeric
    }

    /// <summary>
    /// Attribute which specifies the property meta information, like whether property is mandatory or optional, its output type while Querying the DB,
    /// its data type etc. It is used to validate the values of search parameters.
    /// </summary>
    [AttributeUsage(AttributeTargets.Field)]
    public class ParamMetaInfoAttribute : Attribute
    {
        private readonly SearchParamDataType _paramDataType;

        public ParamMetaInfoAttribute(SearchParamDataType inputDataType)
        {
            _paramDataType = inputDataType;
        }

        /// <summary>
        /// Optional regular expression the input has to match.
        /// For e.g. \b2[0-4]\d\b|\b25[0-5]\b|\b[01]?\d\d?\b Valid for 0 - 255.
        ///          [+-]?\d+(\.\d+)? to acept only numeric data.
        /// </summary>
        public string InputPattern { get; set; }

        /// <summary>
        /// Specify Enum type or simply say Out type.
        /// </summary>
        public Type OutType { get; set; }

        public string DBColumnName { get; set; }

        public bool WrapBySingleQuotes { get; set; }

        public SqlDbType SqlDbType { get; set; }

        /// <summary>
        /// Specifies whether this parameter has multiple values or not.
        /// This property is used when you suppose to pass multiple values for a single parameters
        /// ( implement parameter pattern "tag=premium,gold,platinum" ) in HTTP Request.
        /// </summary>
        public bool HasMultipleOccurrences { get; set; }

        public int MaxLength { get; set; }

        public SearchParamDataType DataType { get { return _paramDataType; } }

        //Dependency value can be set when this parameter depends on a value
        //            under certain conditions  like assets_type=pdf then display "attachment_name=Test"
        //            where attachment_name depends on the assets_type=pdf or asset type has 
        //            a certain values as part of validation. If parameter is not dependant on 
        //            any value DependencyValue should be null.
        public object DependencyValue { get; set; }

        //This conditions should be specified when setting dependency value so that
        //it can be appended to the generated SQL query as
        //sql=assets_type='pdf' AND attachment_name like '%Test%'
        public string DependencyCondition { get; set; }

        /// <summary>
        /// Returns false on the first failed check; on success value holds the parsed form and
        /// dependantCondition is set only when the parsed input equals DependencyValue. Null data
        /// with no InputPattern reaches the parsers, which give false, except for a String field
        /// with no OutType, which returns true with a null value.
        /// </summary>
        public bool IsValid(string data, out object value, out string dependantCondition)
        {
            value = null;
            dependantCondition = null;
            bool isValid = true;
            
            switch (_paramDataType)
            {
                case SearchParamDataType.String:
                    value = data;//Good as it is 
                    if (!String.IsNullOrEmpty(InputPattern))
                    {
                        // A new Regex is built on every call, and IgnoreCase applies to every data
                        // type, so a pattern cannot tell upper from lower case.
                        Regex regex = new Regex(InputPattern, RegexOptions.IgnoreCase);
                        isValid = regex.IsMatch(data);
                    }
                    if (!isValid)
                        return false;

                    if (OutType != null)
                    {
                        try
                        {
                            // The enum is cast to int, so OutType must be an int-backed enum.
                            // Parsing is case-insensitive, and a numeric string such as "7" also
                            // parses even if no member has that value.
                            value = (int)Enum.Parse(OutType, data, true);
                            isValid = true;
                        }
                        catch
                        {
                            return false;
                        }
                    }

                    if (DependencyValue == null)
                        return true;

                    //Check whether value is equal to dependant value only then update the condition
                    if ((OutType == null && data == (string)DependencyValue)
                        || (OutType != null && (int)value == (int)DependencyValue))
                        dependantCondition = DependencyCondition;

                    break;

                case SearchParamDataType.DateTime:
                    if (!String.IsNullOrEmpty(InputPattern))
                    {
                        Regex regex = new Regex(InputPattern, RegexOptions.IgnoreCase);
                        isValid = regex.IsMatch(data);
                    }
                    if (!isValid)
                        return false;

                    DateTime result;
                    if (!DateTime.TryParse(data, out result))
                    {
                        return false;
                    }

                    // Rejects dates outside the SQL datetime range, for example year 1 parsed from
                    // "0001-01-01".
                    if (!ModelExtensions.IsSqlDatetime(result))
                        return false;

                    value = result;

                    if (DependencyValue == null)
                        return true;

                    DateTime dvalue;
                    // DependencyValue must be a string here; a boxed DateTime would throw on the
                    // cast.
                    if (!DateTime.TryParse((string)DependencyValue, out dvalue))
                    {
                        return false;
                    }

                    if (!ModelExtensions.IsSqlDatetime(dvalue))
                        return false;

                    if (result == dvalue)
                        dependantCondition = DependencyCondition;

                    break;
                case SearchParamDataType.Boolean:
                    if (!String.IsNullOrEmpty(InputPattern))
                    {
                        Regex regex = new Regex(InputPattern, RegexOptions.IgnoreCase);
                        isValid = regex.IsMatch(data);
                    }
                    if (!isValid)
                        return false;

                    bool boolResult;
                    if (!bool.TryParse(data, out boolResult))
                    {
                        return false;
                    }

                    value = boolResult;

                    if (DependencyValue == null)
                        return true;

                    // DependencyValue must be a boxed bool. The accepting_chats field uses true,
                    // so accepting_chats=true adds "loggedin=1".
                    if (boolResult == (bool)DependencyValue)
                        dependantCondition = DependencyCondition;

                    break;
                case SearchParamDataType.Numeric:
                    if (!String.IsNullOrEmpty(InputPattern))
                    {
                        Regex regex = new Regex(InputPattern, RegexOptions.IgnoreCase);
                        isValid = regex.IsMatch(data);
                    }
                    if (!isValid)
                        return false;

                    double numericResult;
                    if (!double.TryParse(data, out numericResult))
                    {
                        return false;
                    }

                    if (OutType != null)
                    {
                        // The cast truncates, so 1.9 is checked as member 1 while value keeps 1.9.
                        if (Enum.IsDefined(OutType, (int)numericResult))
                        {
                            isValid = true;
                        }
                        else
                        {
                            return false;
                        }
                    }

                    value = numericResult;

                    if (DependencyValue == null)
                        return true;

                    // DependencyValue must be a boxed double; a boxed int throws on this unboxing
                    // cast.
                    if (numericResult == (double)DependencyValue)
                        dependantCondition = DependencyCondition;

                    break;
            }//End of Switch 

            // Only reached after a dependency comparison; isValid is true on every path that gets
            // here.
            return isValid;
        }//End of IsValid
    }

    /// <summary>
    /// The values are powers of two so one field can allow several operators combined with |, e.g.
    /// eq|gt = 5.
    /// </summary>
    public enum OperatorMappings
    {
        [Description("=")]
        eq = 1,

        [Description("<")]
        lt = 2,

        [Description(">")]
        gt = 4,

        [Description("<=")]
        lte = 8,

        [Description(">=")]
        gte = 16,

    }
}
