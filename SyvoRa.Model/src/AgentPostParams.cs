/*
 * Carries the input for creating an agent; data annotations require every field and bound the
 * lengths and allowed characters of the text fields.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System.ComponentModel.DataAnnotations;

namespace SyvoRa.Model
{
    public class AgentPostParams : IAgentBase, IAgentCrdentials, IAgentOther
    {
        /// <summary>
        /// Names allow letters, digits, hyphen, apostrophe, backtick and whitespace, up to 50
        /// characters.
        /// </summary>
        [Required]
        [MaxLength(50)]
        [RegularExpression("^[a-zA-Z0-9-'` \\s]+$")]
        public string FirstName { get; set; }
        [MaxLength(50)]
        [RegularExpression("^[a-zA-Z0-9-'` \\s]+$")]
        [Required]
        public string LastName { get; set; }
        [MaxLength(50)]
        [RegularExpression("^[a-zA-Z0-9_@.\\s-]+$")]
        [Required]
        public string LoginId { get; set; }
        [Required]
        [RegularExpression("^[a-zA-z0-9]+((\\.[a-zA-z0-9]+)*)?@[a-zA-z0-9]+\\.[a-zA-z0-9]+$")]
        [MaxLength(100)]
        public string EmailId { get; set; }
        /// <summary>
        /// A bool is never null, so Required is always met here; an omitted value binds as false.
        /// </summary>
        [Required]
        public bool AcceptingChats { get; set; }

        [MaxLength(50)]
        [Required]
        public string Password { get; set; }
        [Required]
        public bool LoginUsingEmail { get; set; }
        [Required]
        [MaxLength(1000)]
        public string JobDescription { get; set; }
        [Required]
        [UserRoleValidate]
        public string Role { get; set; }
        [Required]
        public JObject CustomAttributes { get; set; }

    }
}
