/*
 * Names the group and team that an agent's role applies to.
 */
namespace SyvoRa.Model
{
   public class AgentRoleScope
    {
        public string Group { get; set; }
        public string Team { get; set; }
    }
}
