using SyvoRa.Classes;
using SyvoRa.Model;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Data.SqlClient;
using System.Linq;
using System.Reflection;
using WebPMS.Config;
using WebPMS.Classes;
using System.Configuration;

namespace SyvoRa.Data
{
    /// <summary>
    /// Data Util.
    /// </summary>
    public static class DataUtil
    {
        #region Properties

        /// <summary>
        /// Gets the custom meta.
        /// </summary>
        /// <value>
        /// The custom meta.
        /// </value>
        public static string CustomMeta
        {
            get
            {
                return ConfigHandler.GetConfigValue("CHAT_API_CUSTOMCHATMETA");
            }
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// Gets the paginated data.
        /// </summary>
        /// <param name="teamId">The team identifier.</param>
        /// <param name="page">The page number.</param>
        /// <param name="pageSize">Size of the page.</param>
        /// <param name="selectQuery">The select query.</param>
        /// <param name="orderBy">The order by.</param>
        /// <param name="queryDataCol">The query data col.</param>
        /// <param name="filtrationQuery">The filtration query.</param>
        /// <returns></returns>
        public static DataTable GetPaginatedData(int teamId, int page, int pageSize, string selectQuery, string orderBy, Dictionary<string, object> queryDataCol, string filtrationQuery = null)
        {
            // Page is 1-based: page 3 with pageSize 20 skips (3 - 1) * 20 = 40 rows and returns
            // rows 41 to 60. SQL Server requires an ORDER BY before OFFSET/FETCH, so orderBy must
            // not be empty.
            var pagination = string.Format(" offset ({0} - 1) * {1} rows fetch next {1} rows only", page, pageSize);
            // The parts are joined with no separators, so selectQuery must end with a space before
            // WHERE is added and orderBy must start with a space. selectQuery, filtrationQuery and
            // orderBy go into the SQL text as given; only the queryDataCol values are sent as
            // parameters.
            var queryString = string.Format("{0}{1}{2}{3}", selectQuery, filtrationQuery != null ? string.Format("WHERE {0}", filtrationQuery) : string.Empty, orderBy, pagination);

            var conStr = ConfigurationManager.ConnectionStrings["DSN_WMS"].ConnectionString;

            using (var connection = new SqlConnection(conStr))
            using (var queryCommand = new SqlCommand(queryString, connection))
            {
                queryCommand.Connection.Open();

                if (queryDataCol != null)
                {
                    foreach (var item in queryDataCol)
                    {
                        // Each key has the form "name|typeNumber", where the number is cast
                        // straight to SqlDbType. A key without '|' throws
                        // IndexOutOfRangeException, and a non-numeric type throws FormatException.
                        var keyParts = item.Key.Split('|');

                        var parameter = new SqlParameter(keyParts[0], (SqlDbType)int.Parse(keyParts[1]));
                        parameter.Value = item.Value;

                        queryCommand.Parameters.Add(parameter);

                    }
                }

                using (var queryReader = queryCommand.ExecuteReader())
                {
                    DataTable dataTable = new DataTable();

                    // Load reads every row before it returns, so the connection can be closed
                    // before the table is handed back.
                    dataTable.Load(queryReader);

                    queryCommand.Connection.Close();

                    return dataTable;
                }
            }
        }

        /// <summary>
        /// Maps the data.
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="row">The row.</param>
        /// <returns></returns>
        public static T MapData<T> (this DataRow row) where T : class
        {
            T itemInstance = Activator.CreateInstance<T>();
            foreach (var property in itemInstance.GetType().GetProperties().Where(x => x.CanWrite))
            {
                if (row.Table.Columns.Contains(property.Name))
                {
                    // A null in a writable string column is replaced with an empty string in the
                    // source row itself, so the caller's DataTable is changed as a side effect.
                    // Read-only columns keep DBNull and map to null.
                    if (property.PropertyType == typeof(string) && row.IsNull(property.Name) && !row.Table.Columns[property.Name].ReadOnly) {
                        row[property.Name] = string.Empty;
                    }
                    // Nullable properties are converted to their underlying type, and DBNull
                    // becomes null. A DBNull mapped onto a non-nullable value type makes SetValue
                    // throw. Enum properties are parsed from the column's text, which can be a
                    // member name or a number, and DBNull is not handled there.
                    property.SetValue(itemInstance, !property.PropertyType.IsEnum ?
                        DBNull.Value.Equals(row[property.Name]) ? null : Convert.ChangeType(row[property.Name], Nullable.GetUnderlyingType(property.PropertyType) ?? property.PropertyType)
                        : Enum.Parse(property.PropertyType, row[property.Name].ToString()));
                }

            }
            return itemInstance;
        }

        /// <summary>
        /// Chats the type of the message.
        /// </summary>
        /// <param name="value">The value.</param>
        /// <returns></returns>
        public static MessageType MessageType(this ChatType value)
        {
            // GetField takes the member name, so a value that is not a single declared member,
            // such as a combined flag or an undefined number, gives null and the next call throws
            // NullReferenceException.
            var field = value.GetType().GetField(value.ToString());

            var messageType = field.GetCustomAttributes(typeof(MessageTypeAttribute), false).FirstOrDefault() as MessageTypeAttribute;

            // A member without the attribute maps to the enum's default value rather than failing.
            if (messageType == null)
                return default(MessageType);

            return messageType.MessageType;
        }

        /// <summary>
        /// Messages the type of the chat.
        /// </summary>
        /// <param name="value">The value.</param>
        /// <returns></returns>
        public static ChatType MessageType(this MessageType value)
        {
            var field = value.GetType().GetField(value.ToString());

            var chatType = field.GetCustomAttributes(typeof(ChatTypeAttribute), false).FirstOrDefault() as ChatTypeAttribute;

            if (chatType == null)
                return default(ChatType);

            return chatType.ChatType;
        }

        /// <summary>
        /// Gets the description.
        /// </summary>
        /// <param name="value">The value.</param>
        /// <returns></returns>
        public static String Description(this Enum value)
        {
            var field = value.GetType().GetField(value.ToString());

            // First() throws InvalidOperationException when the member has no
            // DescriptionAttribute, unlike the lookups around it that fall back to a default.
            var description = (DescriptionAttribute)field.GetCustomAttributes(typeof(DescriptionAttribute), false).First();
            return description.Description;
        }

        /// <summary>
        /// Allowed operators
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        public static OperatorMappings AllowedOperators(this Enum value)
        {
            var field = value.GetType().GetField(value.ToString());

            var allowedOperators = field.GetCustomAttributes(typeof(OperatorsAttribute), false).FirstOrDefault() as OperatorsAttribute;

            if (allowedOperators == null)
                return default(OperatorMappings);

            return allowedOperators.AllowedOperators;
        }

        /// <summary>
        /// Reverts from snake case.
        /// </summary>
        /// <param name="snakeCasedString">The snake cased string.</param>
        /// <returns></returns>
        public static String RevertFromSnakeCase(this string snakeCasedString)
        {
            // Only removes underscores and does not restore any casing: "TEAM_ID" becomes
            // "TEAMID".
            return snakeCasedString.Replace("_", String.Empty);
        }

        /// <summary>
        /// Sends the failure trap.
        /// </summary>
        /// <param name="ex">The ex.</param>
        /// <param name="trapChatCode">The trap chat code.</param>
        /// <param name="senderName">Name of the sender.</param>
        /// <param name="procedureName">Name of the procedure.</param>
        /// <param name="dbDetails">The database details.</param>
        public static void SendFailureTrap(Exception ex, eTrapApi trapChatCode, string senderName, string procedureName, string dbDetails = "DSN_CHAT", string fileName = null)
        {
            var classArray = senderName.Split('.');

            // The log source is the first dot-separated segment of senderName unless fileName is
            // given, in which case fileName is used. Split always returns at least one element, so
            // the "Exception" fallback is reached only when that condition fails for another
            // reason.
            TextLog.DBError(string.Empty, classArray.Length > 0 && string.IsNullOrEmpty(fileName) ? classArray.First() : (!string.IsNullOrEmpty(fileName)) ? fileName : "Exception",
                string.Format("{0}|{1}|Exception: {2}|StackTrace: {3}", procedureName, senderName, ex.Message, ex.StackTrace));

            // Connectivity failures are detected only by this text in the message. They are
            // reported under the shared DB_Connectivity code instead of the caller's code.
            if (ex.Message.Contains("DB_CONNECTIVITY_FAILURE"))
            {
                // GetHashCode on an enum returns its underlying integer value, and that value is
                // used as the trap identifier.
                SNMPMonitor.Send(SNMPCodes.DB, eTrapLevel.CRITICAL, eTrapApi.DB_Connectivity.GetHashCode(), string.Format("Failed to Connect Database {0}", dbDetails));
            }
            else
            {
                SNMPMonitor.Send(SNMPCodes.DB, eTrapLevel.CRITICAL, trapChatCode.GetHashCode(), TrapList.GetMessageDB(senderName, procedureName, "Exception::" + ex.Message));
            }
        }

        /// <summary>
        /// Sends the success trap.
        /// </summary>
        /// <param name="trapChatCode">The trap chat code.</param>
        /// <param name="senderName">Name of the sender.</param>
        /// <param name="procedureName">Name of the procedure.</param>
        public static void SendSuccessTrap(eTrapApi trapChatCode, string senderName, string procedureName)
        {
            // Every success also sends a DB_Connectivity success, which clears the connectivity
            // alarm that SendFailureTrap raises.
            SNMPMonitor.Send(SNMPCodes.DB, eTrapLevel.MAJOR, eTrapApi.DB_Connectivity.GetHashCode(), "SUCCESS");
            SNMPMonitor.Send(SNMPCodes.DB, eTrapLevel.MAJOR, trapChatCode.GetHashCode(), TrapList.GetMessageDB(senderName, procedureName, "SUCCESS"));
        }

        /// <summary>
        /// Gets the search meta info.
        /// </summary>
        /// <param name="searchCriteria">The search criteria.</param>
        /// <returns></returns>
        public static ParamMetaInfoAttribute ParamMetaInfo(this Enum searchCriteria)
        {
            var field = searchCriteria.GetType().GetField(searchCriteria.ToString());

            // This throws when the member lacks ParamMetaInfoAttribute, so every enum value passed
            // here must carry one.
            return (ParamMetaInfoAttribute)field.GetCustomAttributes(typeof(ParamMetaInfoAttribute), false).First();
        }

        #endregion
    }
}
