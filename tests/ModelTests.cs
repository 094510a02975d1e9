/*
 * Tests for the model classes. They check that the data annotations on request models accept or
 * reject sample values, and that the filter-criteria metadata parses values into typed values and
 * extra SQL conditions. They also check that `MapData` turns a `DataRow` into models whose JSON
 * carries converted status and channel names, split tags and key/value details. Each test builds
 * its inputs in memory, including `DataTable`s whose column names match query results, so no
 * database is needed.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Data;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using SyvoRa.Data;
using SyvoRa.Model;
using Xunit;

namespace SyvoRa.Tests
{
    public class ModelTests
    {
        /// <summary>
        /// Passing true as the last argument makes the validator check every attribute (patterns,
        /// ranges, lengths), not only `Required`. The result list is thrown away, so callers see
        /// only pass or fail.
        /// </summary>
        private static bool Valid(object model)
        {
            return Validator.TryValidateObject(model, new ValidationContext(model), new List<ValidationResult>(), true);
        }

        [Fact]
        public void ValidateARequest()
        {
            // These objects are valid to begin with. Further down, one field of each is changed,
            // so each failure can be traced to that single field.
            var chat = new Chat { ChatId = "c-1", Channel = "livechat", AssetId = "a", DestinationId = "d", Messages = new List<ChatMessage>() };
            var agent = new AgentPostParams
            {
                FirstName = "Ann", LastName = "Lee", LoginId = "ann", EmailId = "ann@example.com", Password = "p",
                JobDescription = "j", Role = "team manager", CustomAttributes = new JObject()
            };
            var change = new AgentPutParams { FirstName = "Ann", LastName = "Lee", Status = "Active", JobDescription = "j", CustomAttributes = new JObject() };

            Assert.True(Valid(chat));
            Assert.True(Valid(agent));
            Assert.True(Valid(change));
            Assert.True(Valid(new ChatMessage { Type = "Inbound", Text = "hi" }));
            // A lowercase type with an uppercase ".PNG" extension is expected to pass.
            Assert.True(Valid(new ChatAttachment { Type = "image", Url = "/a/b.PNG" }));
            Assert.True(Valid(new UpdateChatDetails { Status = "onhold" }));

            chat.Channel = "fax";
            agent.Role = "Owner";
            change.Status = "gone";
            Assert.False(Valid(chat));
            Assert.False(Valid(agent));
            Assert.False(Valid(change));
            // A hyphen in `ChatId` passes above, but this id with an underscore and the "sms"
            // channel is expected to fail.
            Assert.False(Valid(new Chat { ChatId = "c_1", Channel = "sms", AssetId = "a", DestinationId = "d", Messages = new List<ChatMessage>() }));
            // An email whose domain has no dot is expected to fail.
            Assert.False(Valid(new AgentPostParams { FirstName = "Ann", LastName = "Lee", LoginId = "ann", EmailId = "ann@example", Password = "p", JobDescription = "j", Role = "Agent", CustomAttributes = new JObject() }));
            Assert.False(Valid(new ChatMessage { Type = "Sideways", Text = "hi" }));
            Assert.False(Valid(new ChatAttachment { Type = "Sticker", Url = "/a/b.png" }));
            // This fails on the ".exe" extension; the same shape with ".png" and a known type
            // passes above.
            Assert.False(Valid(new ChatAttachment { Type = "Image", Url = "/a/b.exe" }));
            Assert.False(Valid(new UpdateChatDetails { Status = "lost" }));
            Assert.False(Valid(new UpdateChatDetails { AliasId = new string('a', 101) }));
            // Page numbering is expected to start at 1, so 0 fails.
            Assert.False(Valid(new PagingReq { Page = 0 }));
        }

        [Fact]
        public void ValidateAFilterParameter()
        {
            // `IsValid` returns the parsed value and an optional extra SQL condition through out
            // parameters. Here "Disabled" parses to 0 with no extra condition.
            Assert.True(UserFiltrationCriteria.status.ParamMetaInfo().IsValid("Disabled", out var value, out var condition));
            Assert.Equal((0, null), (value, condition));
            Assert.Equal("ustatus", UserFiltrationCriteria.status.ParamMetaInfo().DBColumnName);
            Assert.False(UserFiltrationCriteria.status.ParamMetaInfo().IsValid("away", out value, out condition));

            // "true" adds the condition "loggedin=1", while "false" adds none.
            Assert.True(UserFiltrationCriteria.accepting_chats.ParamMetaInfo().IsValid("true", out value, out condition));
            Assert.Equal("loggedin=1", condition);
            Assert.True(UserFiltrationCriteria.accepting_chats.ParamMetaInfo().IsValid("false", out value, out condition));
            Assert.Null(condition);

            // The default `DateTime` value is rejected as a date filter.
            Assert.False(UserFiltrationCriteria.created_at.ParamMetaInfo().IsValid("0001-01-01", out value, out condition));
            Assert.True(UserFiltrationCriteria.created_at.ParamMetaInfo().IsValid("2026-01-02", out value, out condition));
            Assert.False(UserFiltrationCriteria.active_chats.ParamMetaInfo().IsValid("many", out value, out condition));
            // The mixed-case channel name "LiveChat" still parses, here to 3.
            Assert.True(ChatFiltrationCriteria.channel.ParamMetaInfo().IsValid("LiveChat", out value, out condition));
            Assert.Equal(3, value);

            // `AllowedOperators` returns flags: status allows only eq, while active_chats includes
            // gte among others. `Description` gives the SQL symbol.
            Assert.Equal(OperatorMappings.eq, UserFiltrationCriteria.status.AllowedOperators());
            Assert.True(UserFiltrationCriteria.active_chats.AllowedOperators().HasFlag(OperatorMappings.gte));
            Assert.Equal(">=", OperatorMappings.gte.Description());
            // `RevertFromSnakeCase` drops the underscore, so "active_chats" becomes "activechats".
            Assert.Equal("activechats", UserFiltrationCriteria.active_chats.ToString().RevertFromSnakeCase());
        }

        [Fact]
        public void JsonOfAChatMappedFromTheListQuery()
        {
            var table = new DataTable();
            foreach (var column in new[] { "chatid", "aliasid", "customerid", "DestinationId", "Assignee", "tagdetails", "assetid", "assetname", "chatmetadetails" })
            {
                table.Columns.Add(column, typeof(string));
            }
            table.Columns.Add("createdat", typeof(DateTime));
            table.Columns.Add("updatedat", typeof(DateTime));
            table.Columns.Add("cstatus", typeof(int));
            table.Columns.Add("channelid", typeof(int));
            table.Columns.Add("totalcount", typeof(int));
            // The alias is null, the tags are joined by "|", and the details use "{{^}}" between
            // key and value and "{{|}}" between pairs. updatedat is DBNull, and cstatus 2 and
            // channelid 4 are the codes asserted below.
            table.Rows.Add("c1", null, "cust", "555", "42", "gold|vip", "page1", "Page", "k1{{^}}v1{{|}}k2{{^}}v2", new DateTime(2026, 1, 2), DBNull.Value, 2, 4, 7);

            // Serializing and parsing again checks the JSON names and shapes, not the C#
            // properties.
            var chat = JObject.Parse(JsonConvert.SerializeObject(table.Rows[0].MapData<ChatBasic>()));

            Assert.Equal("onhold", (string)chat["Status"]);
            Assert.Equal("twitter", (string)chat["Channel"]);
            Assert.Equal(new[] { "gold", "vip" }, chat["Tags"].ToObject<string[]>());
            Assert.Equal("Page", (string)chat["Asset"]["Name"]);
            Assert.Equal("v2", (string)chat["OtherDetails"]["k2"]);
            // A null alias comes out as an empty string, while the DBNull date stays a JSON null.
            Assert.Equal("", (string)chat["AliasId"]);
            Assert.Equal(JTokenType.Null, chat["UpdatedAt"].Type);
            // The JObject indexer returns null for a missing key, so CStatus must not appear in
            // the JSON at all.
            Assert.Null(chat["CStatus"]);
            // 45 items at 20 per page is 2 full pages plus 5 items, so the count rounds up to 3.
            Assert.Equal(3, new PagingInfo(45, 20).Pages);
        }

        [Fact]
        public void MapDataParsesEnumsFromNamesOrNumbers()
        {
            var table = new DataTable();
            table.Columns.Add("UStatus", typeof(string));
            // ActiveChats is a long column but is compared with the int 3 below.
            table.Columns.Add("ActiveChats", typeof(long));
            table.Rows.Add("Active", 3L);
            // A numeric string is expected to parse as an enum value, just as a name is.
            table.Rows.Add("0", 0L);

            Assert.Equal((UserStatus.Active, 3), (table.Rows[0].MapData<UserInfo>().UStatus, table.Rows[0].MapData<UserInfo>().ActiveChats));
            // `Status` gives the lowercase name, "disabled", for status 0.
            Assert.Equal("disabled", table.Rows[1].MapData<UserInfo>().Status);
        }
    }
}
