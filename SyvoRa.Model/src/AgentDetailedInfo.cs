/*
 * Holds the full view of an agent: identity, timestamps, chat availability, job description, role
 * with its group and team scope, and free-form custom attributes kept as a JSON object.
 */
using SyvoRa.Model;
using Newtonsoft.Json.Linq;
using System;

namespace SyvoRa.Model
{
    public class AgentDetailedInfo : IAgentBase, IAgentCrdentials
    {
        /// <summary>
        /// CustomAttributes starts as an empty JObject, so a new instance serializes it as {}
        /// rather than null; Privileges is left null until assigned.
        /// </summary>
        public AgentDetailedInfo()
        {
            CustomAttributes = new JObject();
        }

        public int Id { get; set; }
        public DateTime CreatedAt { get; set; }
        public DateTime UpdatedAt { get; set; }
        public string FirstName { get; set; }
        public string LastName { get; set; }
        public string LoginId { get; set; }
        public string EmailId { get; set; }
        public string Status { get; set; }
        public bool AcceptingChats { get; set; }
        public int ActiveChats { get; set; }
        public string JobDescription { get; set; }
        public bool LoginUsingEmail { get; set; }
        public string RoleType { get; set; }
        public JObject CustomAttributes { get; set; }
        public AgentPriviledges Privileges { get; set; }
    }
}
