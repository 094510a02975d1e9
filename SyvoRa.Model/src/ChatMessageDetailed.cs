/*
 * Extends a message with sender and agent fields hidden from JSON and a Signature object
 * serialized fifth, after the base message's four ordered fields.
 */
using Newtonsoft.Json;
using System.ComponentModel.DataAnnotations;
using System.Security.Cryptography.X509Certificates;


namespace SyvoRa.Model
{
    public class ChatMessageDetailed : ChatMessage
    {
        [JsonIgnore]
        public string Sender { get; set; }
        [JsonIgnore]
        public string Agent { get; set; }

        [JsonProperty(Order = 5)]
        public MessageSignature Signature { get; set; }
    }

    public class MessageSignature
    {
        [Required]
        public string Sender { get; set; }
    }
}
