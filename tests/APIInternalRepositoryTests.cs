/*
 * Runs APIInternalRepository against a live database. Each instance inserts a widget row under a
 * random app id and team id, and each test adds hours, survey fields, blocked ranges, users or
 * answers before checking what comes back. A class fixture serves IP lookups on a local port for
 * every test in the class.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using IpLocation;
using SyvoRa.Data;
using SyvoRa.Model;
using Xunit;

namespace SyvoRa.Tests
{
    /// <summary>
    /// Starts the IP-location stand-in on the address of the tests' IPSTACKURL.
    /// </summary>
    public sealed class IpLocationFixture : IDisposable
    {
        /// <summary>
        /// xUnit builds the fixture once for the class and calls Dispose, which closes the
        /// listener, after the class's tests finish.
        /// </summary>
        private readonly HttpListener listener = IpLocationService.Start("http://127.0.0.1:8089/");

        public void Dispose()
        {
            listener.Close();
        }
    }

    public class APIInternalRepositoryTests : IClassFixture<IpLocationFixture>
    {
        private readonly APIInternalRepository repository = new APIInternalRepository();
        /// <summary>
        /// xUnit builds a new instance for each test, so every test gets its own random ids and its
        /// own widget row.
        /// </summary>
        private readonly string appId = "app" + Db.NewId();
        private readonly int teamId = Db.NewId();
        /// <summary>
        /// UTC matches the zone given to the widget row, so the weekdays and times the tests insert
        /// refer to the widget's own day.
        /// </summary>
        private readonly DateTime now = DateTime.UtcNow;

        public APIInternalRepositoryTests(IpLocationFixture fixture)
        {
            Db.Exec("INSERT INTO tbl_livechat_widgets (appid, teamid, timezone, name, site_url) VALUES (@p0, @p1, 'UTC', 'Shop', 'https://shop.example.com/chat')", appId, teamId);
        }

        private LivechatSettings Settings(string ip = "10.0.0.9")
        {
            return repository.GetLivechatSettings(appId, "shop.example.com", ip, out _);
        }

        /// <summary>
        /// condFieldId makes this field point to another one, and the minute offset spaces out
        /// created_date, so a chain's creation order can differ from its links.
        /// </summary>
        private void AddField(long id, string name, long? condFieldId, int minutes)
        {
            Db.Exec("INSERT INTO tbl_livechat_survey_fields (id, appid, name, field_type, cond_field_id, created_date) VALUES (@p0, @p1, @p2, 2, @p3, @p4)",
                id, appId, name, condFieldId, now.AddMinutes(minutes));
        }

        [Fact]
        public void GetLivechatSettings()
        {
            Db.AddUser(teamId);
            Db.AddUser(teamId, loggedIn: false);
            Db.Exec("INSERT INTO tbl_livechat_blocked_ips (appid, ip_range_start, ip_range_end) VALUES (@p0, '10.1.0.0', '10.1.255.255')", appId);
            AddField(Db.NewId(), "age", null, 0);
            var fieldId = Db.NewId();
            AddField(fieldId, "plan", null, 0);
            Db.Exec("INSERT INTO tbl_livechat_survey_options (field_id, name, value) VALUES (@p0, 'Gold', 'g')", fieldId);

            var settings = Settings();

            Assert.Equal("Shop", settings.name);
            Assert.Equal("g", settings.SurveyFields.Single(x => x.id == fieldId).options.Single().value);
            // There is no out-of-office row, so the message is expected to be empty and agentAvail
            // to be 1; one of the two users added is logged in.
            Assert.Equal(("", 1), (settings.OooMsg.outoff_office_msg, settings.OooMsg.agentAvail));
            Assert.Null(settings.BlacklistedIPs);
            Assert.Equal("10.0.0.9", settings.IpStackData.ip);
        }

        [Fact]
        public void WrongKeyHostOrAddressGivesNull()
        {
            Db.Exec("INSERT INTO tbl_livechat_blocked_ips (appid, ip_range_start, ip_range_end) VALUES (@p0, '10.1.0.0', '10.1.255.255')", appId);

            // An unknown key is expected to give code 101 and a wrong host code 102, both with
            // null settings. An address inside the blocked range also gives null.
            Assert.Null(repository.GetLivechatSettings("unknown", "shop.example.com", "10.0.0.9", out var outVal));
            Assert.Equal(101, outVal);
            Assert.Null(repository.GetLivechatSettings(appId, "other.example.com", "10.0.0.9", out outVal));
            Assert.Equal(102, outVal);
            Assert.Null(Settings("10.1.3.4"));
        }

        [Fact]
        public void TimeOutsideTheVisibleHoursGivesNull()
        {
            // Weekday numbers follow DayOfWeek. A visible-hours row only for tomorrow, e.g. 2 on a
            // Monday, hides the widget, and adding a row for today shows it again.
            Db.Exec("INSERT INTO tbl_livechat_visible_hours (appid, weekday, starttime, endtime, status) VALUES (@p0, @p1, '00:00', '23:59:59', 1)",
                appId, ((int)now.DayOfWeek + 1) % 7);
            Assert.Null(Settings());

            Db.Exec("INSERT INTO tbl_livechat_visible_hours (appid, weekday, starttime, endtime, status) VALUES (@p0, @p1, '00:00', '23:59:59', 1)",
                appId, (int)now.DayOfWeek);
            Assert.NotNull(Settings());
        }

        [Fact]
        public void ConditionalSurveyFieldsAreBoundOnceFromTheirHead()
        {
            // The chain runs head to middle to tail, but tail is created first and head a minute
            // before middle. One top-level field is expected, the head, with middle and tail
            // nested under it.
            long head = Db.NewId(), middle = head + 1, tail = head + 2;
            AddField(tail, "tail", null, 0);
            AddField(middle, "middle", tail, 2);
            AddField(head, "head", middle, 1);

            var field = Settings().SurveyFields.Single();

            Assert.Equal(head, field.id);
            Assert.Equal(middle, field.ConditionalField.id);
            Assert.Equal(tail, field.ConditionalField.ConditionalField.id);
        }

        [Fact]
        public void OutOfOfficeMessageWithItsTimes()
        {
            // The placeholders are expected to become the row's times as hh:mm:ss. agentAvail is
            // expected to be 0 in this test, which adds no user.
            Db.Exec("INSERT INTO tbl_livechat_ooo (appid, weekday, starttime, endtime, ooomsg) VALUES (@p0, @p1, '00:00', '23:59:59', 'Away from <stime> to <etime>')",
                appId, (int)now.DayOfWeek);

            var settings = Settings();

            Assert.Equal(("Away from 00:00:00 to 23:59:59", 0), (settings.OooMsg.outoff_office_msg, settings.OooMsg.agentAvail));
        }

        [Fact]
        public void GetLcOooMsg()
        {
            Db.AddUser(teamId);
            Db.Exec("INSERT INTO tbl_livechat_ooo (appid, weekday, starttime, endtime, ooomsg) VALUES (@p0, 1, '18:00', '23:00', 'Closed')", appId);
            // result starts at 10 so the ref assignment is visible. 19:30 with fractional seconds
            // falls inside 18:00 to 23:00 and gives 1 with the message; 09:00 falls outside and
            // gives 2 with agentavail 1.
            var result = 10;

            Assert.Equal("Closed", repository.GetLcOooMsg(appId, 1, "19:30:00.1234567", "shop.example.com", ref result).Rows[0]["ooomsg"]);
            Assert.Equal(1, result);
            Assert.Equal(1L, repository.GetLcOooMsg(appId, 1, "09:00:00", "shop.example.com", ref result).Rows[0]["agentavail"]);
            Assert.Equal(2, result);
        }

        [Fact]
        public void GetWidgetTimezone()
        {
            Assert.Equal("UTC", repository.GetWidgetTimezone(appId));
        }

        [Fact]
        public void UpdateSurveyDataSendsEachAnswerToItsStoreAndStopsAtAFailure()
        {
            var answers = new List<SurveyFieldData>
            {
                new SurveyFieldData { name = "name", field_type = FieldType.Name, value = "Cy" },
                new SurveyFieldData { name = "email", field_type = FieldType.Email, is_profile_type = true, value = "cy@example.com" },
                new SurveyFieldData { name = "plan", field_type = FieldType.Text, value = "gold" }
            };

            // Null means every answer was stored: the name and the profile email on the visitor
            // row, and the text answer as a survey row.
            Assert.Null(repository.UpdateSurveyData("thumb", "thread", appId, answers));
            Assert.Equal("Cy|cy@example.com", Db.Exec("SELECT CONCAT(name, '|', email) FROM tbl_livechat_visitors WHERE appid = @p0", appId));
            Assert.Equal("plan=gold", Db.Exec("SELECT GROUP_CONCAT(fieldname, '=', value) FROM tbl_livechat_survey_data WHERE appid = @p0", appId));

            // With an unknown app the first answer fails, and that answer is returned.
            Assert.Same(answers[0], repository.UpdateSurveyData("thumb", "thread", "unknown", answers));
            answers[0].value = "Dee";
            // A 31-character name makes the second answer fail, and that answer is returned. The
            // first answer is still saved and the third is not, so one survey row remains.
            answers[1] = new SurveyFieldData { name = new string('x', 31), field_type = FieldType.Text, value = "too long a name" };
            Assert.Same(answers[1], repository.UpdateSurveyData("thumb", "thread", appId, answers));
            Assert.Equal("Dee", Db.Exec("SELECT name FROM tbl_livechat_visitors WHERE appid = @p0", appId));
            Assert.Equal(1L, Db.Exec("SELECT COUNT(*) FROM tbl_livechat_survey_data WHERE appid = @p0", appId));
        }

        [Fact]
        public void AddForgetCustomerRequest()
        {
            // Both ids are expected to be stored lowercased, and the queue status defaults to 1.
            Assert.Equal(1, repository.AddForgetCustomerRequest(9, "Cy@Example.com", "CUST-1"));
            Assert.Equal("cy@example.com|cust-1|1", Db.Exec("SELECT CONCAT(customerid, '|', actualcustomerid, '|', queuestatus) FROM tbl_fc_requests WHERE groupid = 9 ORDER BY id DESC LIMIT 1"));
        }
    }
}
