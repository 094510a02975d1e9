/*
 * Runs ChatRepository against a live database. Each instance creates a random team in group 7 with
 * asset page1 on channel 3, one chat on that asset, an active tag gold and an inactive tag old.
 * Each test then checks one repository method against those rows.
 */
using System;
using System.Linq;
using SyvoRa.Data;
using SyvoRa.Model;
using Xunit;

namespace SyvoRa.Tests
{
    public class ChatRepositoryTests
    {
        private readonly ChatRepository repository = new ChatRepository();
        private readonly int teamId = Db.NewId();
        private readonly string convId = "conv" + Db.NewId();
        private readonly long chatId;

        public ChatRepositoryTests()
        {
            Db.Exec("INSERT INTO tbl_teams (teamid, groupid, name) VALUES (@p0, 7, 'Sales')", teamId);
            Db.Exec("INSERT INTO tbl_assets (assetid, name, teamid, groupid, channelid) VALUES ('page1', 'Page', @p0, 7, 3)", teamId);
            // One ExecuteScalar call runs both statements and returns the SELECT's value, the new
            // chat's id. Agent 42 and status 1 are what the update test reads back as the previous
            // values.
            chatId = Convert.ToInt64(Db.Exec("INSERT INTO tbl_chat_list (convid, aliaschatid, date_create, status, channelid, mobileno, agentid, chatgrpid, groupid, socialid) " +
                "VALUES (@p0, 'alias', NOW(), 1, 3, '555', 42, @p1, 7, 'page1'); SELECT LAST_INSERT_ID()", convId, teamId));
            // The inactive tag lets the tag check fail for any list that names it.
            Db.Exec("INSERT INTO tbl_tags (tagname, parentid, status) VALUES ('gold', @p0, 1), ('old', @p0, 0)", teamId);
        }

        private void AddMessage(string type, string text, string attachmentUrl, string sender, string agent, DateTime time)
        {
            Db.Exec("INSERT INTO tbl_chat_messages (chatid, type, text, attachmenttype, attachmenturl, sender, agent, createddate) " +
                "VALUES (@p0, @p1, @p2, 'Image', @p3, @p4, @p5, @p6)", chatId, type, text, attachmentUrl, sender, agent, time);
        }

        [Fact]
        public void CheckTeamAsset()
        {
            // The asset matches only on its own channel, 3.
            Assert.True(repository.CheckTeamAsset(7, teamId, 3, "page1"));
            Assert.False(repository.CheckTeamAsset(7, teamId, 1, "page1"));
        }

        [Fact]
        public void GetTeamDetails()
        {
            var details = repository.GetTeamDetails(teamId, 7);

            Assert.Equal("Sales", details.Tables[0].Rows[0]["name"]);
            Assert.Equal("page1", details.Tables[1].Rows[0]["assetid"]);
        }

        [Fact]
        public void CheckTeamTags()
        {
            // A list passes only when every tag exists and is active, so one inactive or unknown
            // tag fails the whole list.
            Assert.True(repository.CheckTeamTags(teamId, "gold"));
            Assert.False(repository.CheckTeamTags(teamId, "gold,old"));
            Assert.False(repository.CheckTeamTags(teamId, "gold,new"));
        }

        [Fact]
        public void AddChatTags()
        {
            // Adding tags creates vip for the team. A chat id that doesn't exist gives false, and
            // the tags read back in the order they were given.
            Assert.True(repository.AddChatTags(teamId, chatId.ToString(), "gold,vip"));
            Assert.True(repository.CheckTeamTags(teamId, "vip"));
            Assert.False(repository.AddChatTags(teamId, (chatId + 100000).ToString(), "gold"));
            Assert.Equal(new[] { "gold", "vip" }, repository.GetChatDetails(teamId, convId).Tags);
        }

        [Fact]
        public void UpdatechatStatusChangesOnlyWhatIsGiven()
        {
            repository.AddChatTags(teamId, chatId.ToString(), "gold");
            // Only Status and Tags are set. The alias and assignee are expected to stay, the tags
            // to be replaced, and the old status, agent and tags to be returned.
            var change = new UpdateChatDetails { Status = "closed", Tags = new[] { "vip" }.ToList() };

            Assert.Equal(1, repository.UpdatechatStatus(teamId, convId, change, out var id, out var prevStatus, out var prevAgent, out var prevTags));
            Assert.Equal((chatId, 1, "42", "gold"), (id, prevStatus, prevAgent, prevTags));

            var chat = repository.GetChatDetails(teamId, convId);
            Assert.Equal("closed", chat.Status);
            Assert.Equal("alias", chat.AliasId);
            Assert.Equal("42", chat.Assignee);
            Assert.Equal(new[] { "vip" }, chat.Tags);

            // An unknown conversation returns 0.
            Assert.Equal(0, repository.UpdatechatStatus(teamId, "unknown", change, out id, out prevStatus, out prevAgent, out prevTags));
        }

        [Fact]
        public void GetChatIdByConvid()
        {
            Assert.Equal(chatId, repository.GetChatIdByConvid(teamId, convId));
        }

        [Fact]
        public void GetChatDetailsWithItsMessages()
        {
            // Messages are one minute apart, so their order is fixed. The status message's time,
            // 9:07, is expected in the site's date format.
            var time = new DateTime(2026, 1, 2, 9, 5, 0);
            // Both inserts run in one call, so LAST_INSERT_ID links the meta row to the new
            // profile. The account id matches the chat's mobileno.
            Db.Exec("INSERT INTO tbl_chat_customer_profile (customerid, name) VALUES ('cust1', 'Cy'); " +
                "INSERT INTO tbl_chat_customer_meta (accountid, teamid, profileid) VALUES ('555', @p0, LAST_INSERT_ID())", teamId);
            Db.Exec("INSERT INTO tbl_chat_list_meta (chatid, metaname, metavalue, createddate) VALUES (@p0, 'k1', 'v1', NOW()), (@p0, 'k2', 'v2', NOW())", chatId);
            AddMessage("MO", "hi", null, null, null, time);
            AddMessage("MT", "hello", null, "Ann", null, time.AddMinutes(1));
            AddMessage("status", "Chat closed", null, null, "Ann", time.AddMinutes(2));
            AddMessage("photo", "", "/data/attachments/a.png", null, null, time.AddMinutes(3));

            var chat = repository.GetChatDetails(teamId, convId);

            Assert.Equal((convId, "livechat", "picked"), (chat.ChatId, chat.Channel, chat.Status));
            Assert.Equal(("cust1", "Cy", "555"), (chat.Customer.Id, chat.Customer.Name, chat.Customer.DestinationId));
            Assert.Equal(("page1", "Page"), (chat.Asset.Id, chat.Asset.Name));
            Assert.Equal("v2", chat.OtherDetails["k2"]);
            // MO maps to inbound, MT to outbound, status to announcement, and the photo type to
            // inbound.
            Assert.Equal(new[] { "inbound", "outbound", "announcement", "inbound" }, chat.Messages.Select(x => x.Type));
            Assert.Equal("Ann", chat.Messages[1].Signature.Sender);
            Assert.Null(chat.Messages[0].Signature);
            // The expected text follows GetChatTypeCompleteMessage: the status text, " by " and
            // the agent, then " at " and the time.
            Assert.Equal("Chat closed by Ann at 02-Jan-2026 9:07", chat.Messages[2].Text);
            // The stored path's prefix is expected to be replaced by the files host.
            Assert.Equal("https://files.example.com/attachments/a.png", chat.Messages[3].Attachment.Url);
            Assert.Equal("Image", chat.Messages[3].Attachment.Type);
            Assert.Null(repository.GetChatDetails(teamId, "unknown"));
        }

        [Fact]
        public void GetChatInfo()
        {
            // result starts at 5 so the assignment is visible. A found conversation sets it to 1,
            // and an unknown one sets it to 0 and returns no rows.
            var result = 5;
            Assert.Equal(chatId, repository.GetChatInfo(convId, teamId, ref result).Rows[0]["chatid"]);
            Assert.Equal(1, result);
            Assert.Equal(0, repository.GetChatInfo("unknown", teamId, ref result).Rows.Count);
            Assert.Equal(0, result);
        }

        [Fact]
        public void CheckCustomerInfoMakesTheProfileOnce()
        {
            // The first call creates the profile and returns 1; the second call, with the same
            // ids, finds it and returns 0.
            Assert.Equal(1, repository.CheckCustomerInfo(7, teamId, 3, "page1", "cust9", "777"));
            Assert.Equal(0, repository.CheckCustomerInfo(7, teamId, 3, "page1", "cust9", "777"));
            Assert.Equal("cust9", Db.Exec("SELECT p.customerid FROM tbl_chat_customer_profile p JOIN tbl_chat_customer_meta m ON m.profileid = p.id WHERE m.accountid = '777' AND m.teamid = @p0", teamId));
        }
    }
}
