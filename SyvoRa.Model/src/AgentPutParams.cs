/*
 * Carries the editable fields for updating an agent; unlike the create input it has no login,
 * email, password or role, and it adds a Status checked by UserStatusValidate.
 */
using SyvoRa.Model;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System.ComponentModel.DataAnnotations;

namespace SyvoRa.Model
{
    public class AgentPutParams : IAgentOther
    {
        /// <summary>
        /// The name pattern and length limit are the same ones used when creating an agent.
        /// </summary>
        [RegularExpression("^[a-zA-Z0-9-'` \\s]+$")]
        [MaxLength(50)]
        [Required]
        public string FirstName { get; set; }
        [MaxLength(50)]
        [Required]
        [RegularExpression("^[a-zA-Z0-9-'` \\s]+$")]
        public string LastName { get; set; }
        [UserStatusValidate]
        [Required]
        public string Status { get; set; }
        [MaxLength(1000)]
        [Required]
        public string JobDescription { get; set; }
        [Required]
        public bool LoginUsingEmail { get; set; }
        [Required]
        public JObject CustomAttributes { get; set; }

    }
}
