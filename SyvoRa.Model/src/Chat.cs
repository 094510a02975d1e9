/*
 * Describes a chat submitted as input: its ids, channel, asset, destination, optional new-customer
 * details, messages, tags and free-form extra details, with validation attributes on the fields
 * that need them.
 */
using SyvoRa.Model;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;

namespace SyvoRa.Model
{
    public class Chat
    {
        /// <summary>
        /// ChatId is optional but, when given, may hold only letters, digits, hyphens and
        /// whitespace, up to 50 characters.
        /// </summary>
        [RegularExpression("^[a-zA-Z0-9-\\s]+$")]
        [MaxLength(50)]
        public string ChatId { get; set; }

        [MaxLength(100,ErrorMessage ="Maximum 100 characters allowed.")]
        public string AliasId { get; set; }

        [Required]
        [ChannelNameValidate]
        public string Channel { get; set; }

        [Required]
        public string AssetId { get; set; }

        public NewCustomer NewCustomer { get; set; }

        [Required]
        public string DestinationId { get; set; }
        public string Subject { get; set; }

        public string ThreadId { get; set; }

        public string Assignee { get; set; }

        [Required]
        public List<ChatMessage> Messages { get; set; }
        public List<string> Tags { get; set; }
        public Dictionary<string, string> Other_details { get; set; }
    }
}
