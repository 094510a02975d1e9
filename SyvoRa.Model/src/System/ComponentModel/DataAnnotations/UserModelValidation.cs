/*
 * Supplies validation attributes that check a value against a fixed set of names. Status and
 * operator are checked by enum parsing; role, channel, message type and attachment type are
 * checked by anchored, case-insensitive regexes. Each sets ErrorMessage to name the value before
 * checking, so a failure reports what was given. Status and operator treat null as valid, so those
 * fields may be omitted, while the others reject null.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.Text.RegularExpressions;

namespace System.ComponentModel.DataAnnotations
{
    public class UserStatusValidateAttribute : ValidationAttribute
    {
        public override bool IsValid(object value)
        {
            if (value == null)
                return true;

            ErrorMessage = string.Format("The status:{0} is not valid.", value);
            // Enum.TryParse also accepts numeric strings, so the parsed value must be a member:
            // "1" passes, "5" does not.
            SyvoRa.Model.UserStatus status;
            return Enum.TryParse(value.ToString(), true, out status) && Enum.IsDefined(typeof(SyvoRa.Model.UserStatus), status);
        }
    }

    public class UserRoleValidateAttribute : ValidationAttribute
    {
        public override bool IsValid(object value)
        {
            if (value == null)
                return false;
            ErrorMessage = string.Format("The role: {0} is not valid.", value.ToString());
            // The ^ and $ anchors require the whole string to match one alternative, so "agent"
            // passes but "Agent X" fails.
            return Regex.IsMatch(value as string, "^(Team Manager|Agent|Analyst)$", RegexOptions.IgnoreCase);
        }
    }

    public class ChannelNameValidateAttribute : ValidationAttribute
    {
        public override bool IsValid(object value)
        {
            if (value == null)
                return false;

            ErrorMessage = string.Format("The Channel : {0} is not valid.", value.ToString());

            // Accepts exactly one of six channel names, ignoring case: "sms" passes, but "SMS "
            // with a trailing space fails.
            return Regex.IsMatch(value as string, "^(SMS|Facebook|Livechat|Twitter|Email|API)$", RegexOptions.IgnoreCase);
        }
    }

    public class MessageTypeValidateAttribute : ValidationAttribute
    {        
        public override bool IsValid(object value)
        {
            if (value == null)
                return false;

            ErrorMessage = string.Format("The Message type: {0} is not valid.", value.ToString());

            return Regex.IsMatch(value as string, "^(Inbound|Outbound|Announcement)$", RegexOptions.IgnoreCase);
        }
    }

    public class AttachmentTypeValidateAttribute : ValidationAttribute
    {
        public override bool IsValid(object value)
        {
            if (value == null)
                return false;

            ErrorMessage = string.Format("The attachment type: {0} is not valid.", value.ToString());

            // FILE is written in upper case, but IgnoreCase makes "file" and "File" equally valid.
            return Regex.IsMatch(value as string, "^(FILE|Image|Video|Audio)$", RegexOptions.IgnoreCase);
        }
    }

    public class OperatorValidateAttribute : ValidationAttribute
    {
        public override bool IsValid(object value)
        {
            if (value == null)
                return true;

            ErrorMessage = string.Format("The specified operator :{0} is not valid.", value);

            SyvoRa.Model.OperatorMappings operatorMapping;
            // Matches member names ignoring case, so "GTE" and "gte" both pass; the parsed value
            // itself is discarded.
            return Enum.TryParse(value.ToString(), true, out operatorMapping);
        }
    }
}
