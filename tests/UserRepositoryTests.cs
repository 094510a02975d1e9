/*
 * Integration tests that run `UserRepository` against a database through the `Db` helper. Each
 * test takes a new team id from `Db.NewId`, so the rows it reads back are only its own. The tests
 * add agents and users, read them back, update them, page and filter the lists, and check the null
 * or false results for a login that is already taken and for the wrong team.
 */
using System;
using System.Linq;
using Newtonsoft.Json.Linq;
using SyvoRa.Data;
using SyvoRa.Model;
using Xunit;

namespace SyvoRa.Tests
{
    public class UserRepositoryTests
    {
        /// <summary>
        /// xUnit creates a new class instance for each test, so no repository state is shared
        /// between tests.
        /// </summary>
        private readonly UserRepository repository = new UserRepository();

        private static AgentPostParams NewAgent()
        {
            // The new id in `LoginId` stops logins from clashing across tests and runs, since
            // adding a login that is already taken returns null. The mixed-case email is expected
            // to be stored in lowercase.
            return new AgentPostParams
            {
                FirstName = "Ann", LastName = "Lee", LoginId = "ann" + Db.NewId(), EmailId = "Ann@Example.com", AcceptingChats = true,
                Password = "secret", LoginUsingEmail = true, JobDescription = "Support", Role = "Agent",
                CustomAttributes = JObject.Parse("{\"business\": \"Retail\", \"location\": \"Pune\", \"shift\": \"late\"}")
            };
        }

        /// <summary>
        /// Only location is in `CustomAttributes`, so the update tests can show that the whole
        /// attribute set is replaced.
        /// </summary>
        private static AgentPutParams Change()
        {
            return new AgentPutParams
            {
                FirstName = "Bea", LastName = "Ray", Status = "disabled", JobDescription = "Sales", LoginUsingEmail = false,
                CustomAttributes = JObject.Parse("{\"location\": \"Goa\"}")
            };
        }

        [Fact]
        public void AddAgentThenGetAgent()
        {
            var teamId = Db.NewId();
            var added = repository.AddAgent(5, teamId, NewAgent());
            var agent = repository.GetAgent(teamId, added.Id);

            Assert.Equal("ann@example.com", agent.EmailId);
            Assert.Equal("active", agent.Status);
            Assert.True(agent.AcceptingChats);
            Assert.True(agent.LoginUsingEmail);
            Assert.Equal("Agent", agent.Privileges.Role);
            Assert.Equal(teamId.ToString(), agent.Privileges.Scope.Team);
            Assert.Equal("Retail", (string)agent.CustomAttributes["business"]);
            Assert.Equal("late", (string)agent.CustomAttributes["shift"]);
            // The business attribute is expected to be stored in tbl_user_meta under the metaname
            // asserted here.
            Assert.Equal("BUZUNIT", Db.Exec("SELECT metaname FROM tbl_user_meta WHERE userid = @p0 AND metavalue = 'Retail'", added.Id));
            // The stored password must differ from the plain text that was given.
            Assert.NotEqual("secret", Db.Exec("SELECT password FROM tbl_users WHERE userid = @p0", added.Id));
        }

        [Fact]
        public void GetAgentsFiltersOnlyWhereAsked()
        {
            var teamId = Db.NewId();
            var accepting = Db.AddUser(teamId);
            var away = Db.AddUser(teamId, acceptChats: false);
            var disabled = Db.AddUser(teamId, status: 0);

            // Results come back in insertion order. Passing true leaves out only the user added
            // with `acceptChats` false, and the disabled user still appears.
            Assert.Equal(new[] { accepting, away, disabled }, repository.GetAgents(teamId).Agents.Select(x => x.Id));
            Assert.Equal(new[] { accepting, disabled }, repository.GetAgents(teamId, true).Agents.Select(x => x.Id));
            Assert.Equal(new[] { disabled }, repository.GetAgents(teamId, status: 0).Agents.Select(x => x.Id));
            Assert.Equal("disabled", repository.GetAgents(teamId, status: 0).Agents[0].Status);
        }

        [Fact]
        public void UpdateAgent()
        {
            var teamId = Db.NewId();
            var id = repository.AddAgent(1, teamId, NewAgent()).Id;

            Assert.True(repository.UpdateAgent(1, teamId, id, Change()));
            var agent = repository.GetAgent(teamId, id);
            Assert.Equal("Bea", agent.FirstName);
            Assert.Equal("disabled", agent.Status);
            // After the update only location is left; business and shift are removed.
            Assert.Equal(new[] { "location" }, agent.CustomAttributes.Properties().Select(x => x.Name));
        }

        [Fact]
        public void AddUserThenGetUser()
        {
            var teamId = Db.NewId();
            var added = repository.AddUser(1, teamId, NewAgent());
            var user = repository.GetUser(teamId, added.Id);

            Assert.Equal(added.LoginId, user.LoginId);
            Assert.Equal("active", user.Status);
            Assert.Equal("Support", user.JobDescription);
            Assert.Equal("Pune", (string)user.CustomAttributes["location"]);
        }

        [Fact]
        public void UpdateUserGivesTheUserAsUpdated()
        {
            var teamId = Db.NewId();
            var id = repository.AddUser(1, teamId, NewAgent()).Id;

            // The out parameter carries the user as read back after the update.
            Assert.True(repository.UpdateUser(1, teamId, id, Change(), out var user));
            Assert.Equal("Ray", user.LastName);
            Assert.Equal("disabled", user.Status);
            Assert.Equal("Goa", (string)user.CustomAttributes["location"]);
        }

        [Fact]
        public void GetUsersPagesAndFilters()
        {
            var teamId = Db.NewId();
            var ids = new[] { Db.AddUser(teamId), Db.AddUser(teamId, loggedIn: false), Db.AddUser(teamId), Db.AddUser(teamId, status: 0) };

            // The arguments are page size 3 and page 2, so the fourth user is alone on page 2,
            // while `TotalCount` counts all 4 matches.
            var page = repository.GetUsers(teamId, 3, 2);
            Assert.Equal(4, page.TotalCount);
            Assert.Equal(ids[3], page.Users.Single().Id);
            Assert.Equal("disabled", page.Users.Single().Status);

            // The filter is a raw SQL condition. Two users match it, and with page size 1, page 2
            // holds the second of them.
            var filtered = repository.GetUsers(teamId, 1, 2, "ustatus=1 AND acceptingchats=1 AND loggedin=1");
            Assert.Equal(2, filtered.TotalCount);
            Assert.Equal(ids[2], filtered.Users.Single().Id);

            var loginId = UserFiltrationCriteria.login_id.ParamMetaInfo();
            Assert.True(loginId.IsValid(repository.GetUser(teamId, ids[1]).LoginId, out var value, out _));
            // The condition is built the way the metadata requires, with the value wrapped in
            // single quotes only when `WrapBySingleQuotes` is set.
            var byLogin = repository.GetUsers(teamId, 10, 1, "loginid=" + (loginId.WrapBySingleQuotes ? $"'{value}'" : value));
            Assert.Equal(ids[1], byLogin.Users.Single().Id);
        }

        [Fact]
        public void TakenLoginAndUnknownUser()
        {
            var teamId = Db.NewId();
            var agent = NewAgent();
            var id = repository.AddAgent(1, teamId, agent).Id;

            // Adding the same login again yields null from both `AddAgent` and `AddUser`, because
            // both share one set of logins.
            Assert.Null(repository.AddAgent(1, teamId, agent));
            Assert.Null(repository.AddUser(1, teamId, agent));
            // A team id that does not own the user gives null from the getters, false from the
            // updates, and a null out user.
            Assert.Null(repository.GetAgent(teamId + 1, id));
            Assert.Null(repository.GetUser(teamId + 1, id));
            Assert.False(repository.UpdateAgent(1, teamId + 1, id, Change()));
            Assert.False(repository.UpdateUser(1, teamId + 1, id, Change(), out var user));
            Assert.Null(user);
        }
    }
}
