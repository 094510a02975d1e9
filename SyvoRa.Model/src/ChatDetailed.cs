/*
 * Describes one chat in full for detail output, including its messages and customer. Hidden raw
 * fields (status and channel enums, asset and customer ids, pipe-joined tags, packed meta details)
 * feed computed getters that build fresh output values on every read. Notes and Triggers are
 * stored on the object but never serialized.
 */
using SyvoRa.Classes;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Linq;

namespace SyvoRa.Model
{
    public class ChatDetailed : IChatBasic, IAuditInfo
    {
        /// <summary>
        /// Messages starts empty so a chat without messages serializes [] instead of null.
        /// </summary>
        public ChatDetailed()
        {
            Messages = new List<ChatMessageDetailed>();
        }

        [Required]
        public string ChatId { get; set; }

        [Required]
        public string AliasId { get; set; }

        [Required]
        public DateTime CreatedAt { get; set; }

        [Required]
        public DateTime? UpdatedAt { get; set; }
        [JsonIgnore]
        public eChannel ChannelId { get; set; }

        [Required]
        public string Channel
        { get { return ChannelId.ToString().ToLower(); } }

        [JsonIgnore]
        public Enums.ChatStatus CStatus { get; set; }

        /// <summary>
        /// Lowercased Display name of CStatus, so each ChatStatus value used must carry a
        /// DisplayAttribute.
        /// </summary>
        [Required]
        public string Status
        { get { return CStatus.GetDisplayName().ToLower(); } }

        [Required]
        public string Assignee { get; set; }

        [JsonIgnore]
        [Required]
        public long AwaitingResponseSince { get; set; }
        [JsonIgnore]
        public string TagDetails { get; set; }

        /// <summary>
        /// Same splitting as the summary form: "a|b" gives [a, b], a null or empty TagDetails gives
        /// [].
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
        public string AssetId { get; set; }
        [JsonIgnore]
        public string AssetName { get; set; }
        /// <summary>
        /// Built anew from AssetId and AssetName on each read, so changing fields of the returned
        /// object does not change this chat.
        /// </summary>
        [Required]
        public AssetDetails Asset
        {
            get
            {
                return new AssetDetails
                {
                    Id=AssetId,Name=AssetName
                };
            }
        }
        /// <summary>
        /// Wraps the hidden CustomerId, CustomerName and DestinationId into one CustomerInfo; its
        /// other members stay null and are ignored by the serializer anyway.
        /// </summary>
        [Required]
        public CustomerInfo Customer
        {
            get
            {
                return new CustomerInfo
                {
                    Id = CustomerId,
                    Name=CustomerName,
                    DestinationId=DestinationId,
                };
            }
        }

        [Required]
        public List<ChatMessageDetailed> Messages { get; set; }

        [JsonIgnore]
        [Required]
        public string Notes { set; get; }

        [JsonIgnore]
        [Required]
        public string Triggers { get; set; }
        [JsonIgnore]
        public string ChatMetaDetails { get; set; }
        /// <summary>
        /// Same unpacking as the summary form: "k{{^}}v" gives {k: v}, while a pair without {{^}}
        /// or a repeated key makes the getter throw.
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
        [JsonIgnore]
        public string CustomerId { get; set; }
        [JsonIgnore]
        public string DestinationId { get; set; }
        [JsonIgnore]
        public string CustomerName { get; set; }
    }
}
