/*
 * Adds two helpers, one reading an enum member's Display name by reflection and one testing a
 * DateTime against the SQL Server datetime range, plus a validation attribute that accepts only
 * defined ChatStatus values.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.Linq;
using System.Reflection;

namespace SyvoRa.Model
{
    public static class ModelExtensions
    {
        /// <summary>
        /// Finds the member named by ToString and reads its DisplayAttribute Name; the value must
        /// be a single named member carrying that attribute, or First or the Name access throws.
        /// </summary>
        public static string GetDisplayName(this Enum enumValue)
        {

            return enumValue.GetType()
                            .GetMember(enumValue.ToString())
                           .First()
                           .GetCustomAttribute<DisplayAttribute>()
                           .Name;

        }

        /// <summary>
        /// Bounds match the SQL Server datetime type, 1753-01-01 to 9999-12-31 23:59:59.997, both
        /// inclusive.
        /// </summary>
        public static bool IsSqlDatetime(this DateTime dateTime)
        {
            var minDateTime = new DateTime(1753, 1, 1);
            var maxDateTime = new DateTime(9999, 12, 31, 23, 59, 59, 997);
            return dateTime >= minDateTime && dateTime <= maxDateTime;
        }
    }
}

namespace System.ComponentModel.DataAnnotations
{
    public class ChatStatusTypeValidateAttribute : ValidationAttribute
    {
        /// <summary>
        /// Null passes, so the field stays optional. Parsing ignores case and also accepts numeric
        /// strings, so IsDefined is needed: "999" parses but fails unless a member has that value.
        /// </summary>
        public override bool IsValid(object value)
        {
            if (value == null) return true;
            ErrorMessage = string.Format("The status:{0} is not valid.", value);
            SyvoRa.Model.Enums.ChatStatus mystatus;
            return Enum.TryParse(value.ToString(), true, out mystatus) && Enum.IsDefined(typeof(SyvoRa.Model.Enums.ChatStatus), mystatus);
        }
    }
}
