using Newtonsoft.Json;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;

namespace SyvoRa.Model
{
    public class FCMetaInfo
    {
        /// <summary>
        /// CustomerIdentifier starts as an empty list, so [Required] passes even when no identifier
        /// is sent.
        /// </summary>
        public FCMetaInfo()
        {
            CustomerIdentifier = new List<string>();
        }
        /// <summary>
        /// Configured responses or FC Keyword.
        /// </summary>
        [JsonProperty("keyword")]
        public string Keyword { get; set; }

        /// <summary>
        /// Configured Group ID. Queue in which chat should placed.
        /// </summary>
        [Required]
        [JsonProperty("groupId")]
        public int GroupId { get; set; }

        /// <summary>
        /// Configured Channel ID.
        /// </summary>
        [Required]
        [JsonProperty("channelId")]
        public string ChannelId { get; set; }

        /// <summary>
        /// Unlike CustomerIdentifier, this is optional.
        /// </summary>
        [JsonProperty("customerId")]
        public string CustomerId { get; set; }

        /// <summary>
        /// CustomerId may be customer ID or Email ID or Mobile No.
        /// </summary>
        [JsonProperty("customerIdentifier")]
        [Required]
        public List<string> CustomerIdentifier { get; set; }

        /// <summary>
        /// Document ID, if chat generates through document sharing URL  or inline accessing the document from
        /// Base64 encoded string.
        /// </summary>
        [JsonProperty("assetId")]
        public string AssetId { get; set; }

    }
}
