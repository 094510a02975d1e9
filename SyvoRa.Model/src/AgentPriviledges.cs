/*
 * Pairs an agent's role name with the group and team the role covers.
 */
namespace SyvoRa.Model
{
    public class AgentPriviledges
    {
        public string Role { get; set; }
        public AgentRoleScope Scope { get; set; }
    }
}
