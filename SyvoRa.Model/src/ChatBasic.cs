/*
 * Summarizes one chat for list output. Raw values loaded into JSON-hidden properties (status and
 * channel enums, asset id and name, pipe-joined tags, packed meta details) are turned into output
 * values by computed getters that rebuild their result on every read. TotalCount is hidden from
 * JSON and read back by ChatList.
 */
using SyvoRa.Classes;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Linq;
using System.Security.Cryptography.X509Certificates;

namespace SyvoRa.Model
{
    public class ChatBasic : IChatBasic, IAuditInfo
    {

        [Required]
        public string ChatId { get; set; }

        [Required]
        public string AliasId { get; set; }

        [Required]
        public DateTime CreatedAt { get; set; }

        [Required]
        public DateTime? UpdatedAt { get; set; }

        [JsonIgnore]
        public Enums.ChatStatus CStatus { get; set; }

        /// <summary>
        /// Lowercased Display name of CStatus; being get-only, it is skipped when deserializing, so
        /// set CStatus, and every ChatStatus value needs a DisplayAttribute (see GetDisplayName).
        /// </summary>
        [Required]
        public string Status
        { get { return CStatus.GetDisplayName().ToLower(); } }

        [Required]
        [JsonIgnore]
        public long AwaitingResponseSince { get; set; }
        [JsonIgnore]
        public eChannel ChannelId { get; set; }

        /// <summary>
        /// The lowercased name of the ChannelId member; set ChannelId, since this has no setter.
        /// </summary>
        [Required]
        public string Channel
        { get { return ChannelId.ToString().ToLower(); } }
        [Required]
        public AssetDetails Asset
        {
            get
            {
                return new AssetDetails
                {
                    Id = AssetId,
                    Name = AssetName
                };
            }
        }
        [JsonIgnore]
        public string AssetId { get; set; }
        [JsonIgnore]
        public string AssetName { get; set; }

        [Required]
        public string CustomerId { get; set; }

        [Required]
        public string DestinationId { get; set; }

        [Required]
        public string Assignee { get; set; }
        [JsonIgnore]
        public string TagDetails { get; set; }

        /// <summary>
        /// Splits TagDetails on '|' without dropping empties: "a|b" gives [a, b], "a||b" gives [a,
        /// "", b], null or empty gives []. Each read builds a new list, so changes made to it are
        /// lost.
        /// </summary>
        [Required]
        public IList<string> Tags
        {
            get
            {
                if (string.IsNullOrEmpty(TagDetails))
                    return new List<string>();
                else
                    return TagDetails.Split('|').ToList();
            }
        }
        [JsonIgnore]
        public string ChatMetaDetails { get; set; }
        /// <summary>
        /// Unpacks ChatMetaDetails: pairs are split on {{|}}, then key from value on {{^}}, so
        /// "k1{{^}}v1{{|}}k2{{^}}v2" gives {k1: v1, k2: v2}. Text after a second {{^}} in a pair is
        /// dropped; a pair with no {{^}} or a repeated key makes the getter throw.
        /// </summary>
        [Required]
        public Dictionary<string, string> OtherDetails
        {
            get
            {
                var dict = new Dictionary<string, string>();
                if (!string.IsNullOrEmpty(ChatMetaDetails))
                {
                    var pairs = ChatMetaDetails.Split(new string[] { "{{|}}" }, StringSplitOptions.None);
                    foreach (var pair in pairs)
                    {
                        var keyValue = pair.Split(new string[] { "{{^}}" }, StringSplitOptions.None);
                        dict.Add(keyValue[0], keyValue[1]);
                    }
                }
                return dict;
            }
        }
        /// <summary>
        /// Hidden from JSON; ChatList reads it from its first chat as the list's total count.
        /// </summary>
        [JsonIgnore]
        public int TotalCount { get; set; }
    }
}
