/*
 * Holds a list of agents, started empty so a new instance never has a null list.
 */
using SyvoRa.Model;
using System.Collections.Generic;

namespace SyvoRa.Model
{
    public class AgentsDetailInfo
    {
        public AgentsDetailInfo()
        {
            Agents = new List<AgentInfo>();
        }
        public List<AgentInfo> Agents { get; set; }
    }
}
