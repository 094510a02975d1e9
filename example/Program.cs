/*
 * Drives UserRepository end to end and prints each result as indented JSON. It adds a user whose
 * login ends in the current time so reruns don't collide, reads that user back by the returned id,
 * then prints the first page of the team's users.
 */
using System;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using SyvoRa.Data;
using SyvoRa.Model;

namespace SyvoRa.Example
{
    /// <summary>
    /// Adds a user to team 1, reads it back and lists the team's users, as an API controller would.
    /// </summary>
    public static class Program
    {
        public static void Main()
        {
            const int groupId = 1, teamId = 1, pageSize = 10;
            var repository = new UserRepository();

            var added = repository.AddUser(groupId, teamId, new AgentPostParams
            {
                FirstName = "Ann", LastName = "Lee", LoginId = "ann" + DateTime.Now.ToString("yyMMddHHmmss"), EmailId = "ann@example.com",
                AcceptingChats = true, Password = "secret", LoginUsingEmail = false, JobDescription = "Support", Role = "Agent",
                CustomAttributes = JObject.Parse("{\"business\": \"Retail\"}")
            });
            Console.WriteLine(JsonConvert.SerializeObject(added, Formatting.Indented));
            Console.WriteLine(JsonConvert.SerializeObject(repository.GetUser(teamId, added.Id), Formatting.Indented));

            var users = repository.GetUsers(teamId, pageSize);
            // Links is assigned from the total count and the page size after GetUsers returns, so
            // the printed list carries paging info.
            users.Links = new PagingInfo(users.TotalCount, pageSize);
            Console.WriteLine(JsonConvert.SerializeObject(users, Formatting.Indented));
        }
    }
}
