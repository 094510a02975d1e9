/*
 * A lighter agent record with the same identity, timestamp and chat-availability fields as the
 * detailed view, but with no job description, role, privileges or custom attributes.
 */
using SyvoRa.Model;
using System;

namespace SyvoRa.Model
{
    public class AgentInfo : IAgentBase, IAgentCrdentials
    {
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
    }
}
