/*
 * Describes one chat message with its type, text, optional attachment and timestamp.
 */
using Newtonsoft.Json;
using System;
using System.ComponentModel.DataAnnotations;

namespace SyvoRa.Model
{
    public class ChatMessage : IChatMessage
    {
        /// <summary>
        /// JsonProperty Order fixes output as Type, Text, Attachment, Timestamp; AttachmentType and
        /// AttachmentUrl are flat copies kept out of JSON.
        /// </summary>
        [MessageTypeValidate]
        [JsonProperty(Order = 1)]
        [Required]
        public string Type { get; set; }

        [Required]
        [JsonProperty(Order = 2)]
        public string Text { get; set; }

        [JsonIgnore]
        public string AttachmentType { get; set; }

        [JsonIgnore]
        public string AttachmentUrl { get; set; }

        [JsonProperty(Order = 3)]
        public ChatAttachment Attachment { get; set; }

        [Required]
        [JsonProperty(Order = 4)]
        public DateTime Timestamp { get; set; }

    }
}
