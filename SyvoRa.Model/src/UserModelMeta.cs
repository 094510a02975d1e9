/*
 * Declares interfaces that split user and agent data into basic, credential, extra and audit
 * parts, plus enums describing the searchable user and chat fields. Each field of the two
 * filtration enums carries ParamMetaInfo, whose IsValid parses and checks a query value. Each also
 * carries an operator attribute giving the permitted comparisons as a flag set. OperatorMappings
 * values are powers of two, so they combine with | without overlap.
 */
using SyvoRa.Model.Enums;
using Newtonsoft.Json.Linq;
using System;
using System.ComponentModel.DataAnnotations;

namespace SyvoRa.Model
{
    public interface IUserBase
    {
        string FirstName { get; set; }
        string LastName { get; set; }
        string EmailId { get; set; }

        bool AcceptingChats { get; set; }

        bool LoggedIn { get; set; }

    }

    public interface IUserCrdentials
    {
        string LoginId { get; set; }
    }

    public interface IUserOther
    {
        string JobDescription { get; set; }
        bool LoginUsingEmail { get; set; }
        JObject CustomAttributes { get; set; }
    }

    public interface IAgentBase
    {
        string FirstName { get; set; }
        string LastName { get; set; }
        string EmailId { get; set; }

        bool AcceptingChats { get; set; }
    }

    public interface IAgentCrdentials
    {
        string LoginId { get; set; }
    }

    public interface IAgentOther
    {
        string JobDescription { get; set; }
        bool LoginUsingEmail { get; set; }
        JObject CustomAttributes { get; set; }
    }

    public interface IAuditInfo
    {
        DateTime CreatedAt { get; set; }
        DateTime? UpdatedAt { get; set; }
    }

    public enum UserFiltrationCriteria
    {
        /// <summary>
        /// eq|gt|lt|gte|lte is 1+4+2+16+8 = 31, which covers every comparison OperatorMappings
        /// defines.
        /// </summary>
        [OperatorsAttribute(OperatorMappings.eq | OperatorMappings.gt | OperatorMappings.lt | OperatorMappings.gte | OperatorMappings.lte)]
        [ParamMetaInfo(SearchParamDataType.DateTime, WrapBySingleQuotes = true)]
        created_at,
        [OperatorsAttribute(OperatorMappings.eq | OperatorMappings.gt | OperatorMappings.lt | OperatorMappings.gte | OperatorMappings.lte)]
        [ParamMetaInfo(SearchParamDataType.DateTime, WrapBySingleQuotes = true)]
        updated_at,
        /// <summary>
        /// IsValid parses the text into UserStatus ignoring case and outputs the member's int, so
        /// "active" becomes 1. DBColumnName names the column ustatus.
        /// </summary>
        [ParamMetaInfo(SearchParamDataType.String, OutType = typeof(UserStatus), DBColumnName = "ustatus")]
        [OperatorsAttribute(OperatorMappings.eq)]
        status,
        /// <summary>
        /// IsValid returns the extra condition loggedin=1 only when the parsed value is true; false
        /// yields no condition.
        /// </summary>
        [OperatorsAttribute(OperatorMappings.eq)]
        [ParamMetaInfo(SearchParamDataType.Boolean, DependencyValue = true, DependencyCondition = "loggedin=1")]
        accepting_chats,
        /// <summary>
        /// Parsed as a double with no pattern or enum check, so "2.5" is accepted as well as "2".
        /// </summary>
        [ParamMetaInfo(SearchParamDataType.Numeric)]
        [OperatorsAttribute(OperatorMappings.eq | OperatorMappings.gt | OperatorMappings.lt | OperatorMappings.gte | OperatorMappings.lte)]
        active_chats,
        [OperatorsAttribute(OperatorMappings.eq)]
        [ParamMetaInfo(SearchParamDataType.String, WrapBySingleQuotes = true)]
        login_id,
    }

    /// <summary>
    /// Disabled is 0, so a default-initialised UserStatus, such as a fresh UserInfo.UStatus, is
    /// Disabled.
    /// </summary>
    public enum UserStatus
    {
        Active = 1,
        Disabled = 0
    }

    public enum ChatFiltrationCriteria
    {
        [ParamMetaInfo(SearchParamDataType.DateTime, SqlDbType = System.Data.SqlDbType.DateTime, WrapBySingleQuotes = true)]
        [OperatorsAttribute(OperatorMappings.eq | OperatorMappings.gt | OperatorMappings.lt | OperatorMappings.gte | OperatorMappings.lte)]
        created_at,
        [ParamMetaInfo(SearchParamDataType.DateTime, SqlDbType = System.Data.SqlDbType.DateTime, WrapBySingleQuotes = true)]
        [OperatorsAttribute(OperatorMappings.eq | OperatorMappings.gt | OperatorMappings.lt | OperatorMappings.gte | OperatorMappings.lte)]
        updated_at,
        [ParamMetaInfo(SearchParamDataType.String, OutType = typeof(ChatStatus), DBColumnName = "cstatus", SqlDbType = System.Data.SqlDbType.Int)]
        [OperatorsAttribute(OperatorMappings.eq)]
        status,
        /// <summary>
        /// IsValid outputs the matched eChannel member's int, and the column is named channelid.
        /// </summary>
        [ParamMetaInfo(SearchParamDataType.String, OutType = typeof(SyvoRa.Classes.eChannel), SqlDbType = System.Data.SqlDbType.VarChar, DBColumnName = "channelid")]
        [OperatorsAttribute(OperatorMappings.eq)]
        channel,
        [ParamMetaInfo(SearchParamDataType.String, SqlDbType = System.Data.SqlDbType.NVarChar, MaxLength = 250, WrapBySingleQuotes = true)]
        [OperatorsAttribute(OperatorMappings.eq)]
        customer_id,
        /// <summary>
        /// Marked to take several values in one parameter, each a string declared with MaxLength
        /// 100, against 250 for customer_id.
        /// </summary>
        [ParamMetaInfo(SearchParamDataType.String, HasMultipleOccurrences = true, SqlDbType = System.Data.SqlDbType.NVarChar, MaxLength = 100, WrapBySingleQuotes = true)]
        [OperatorsAttribute(OperatorMappings.eq)]
        tag
    }
}
