/*
 * Describes a chat's customer; only id, name and destination id reach JSON, while profile URL,
 * locale and gender are skipped by the serializer.
 */
using System.ComponentModel.DataAnnotations;
using Newtonsoft.Json;

namespace SyvoRa.Model
{
    public class CustomerInfo
    {
        [Required]
        public string Id { get; set; }

        [Required]
        public string Name { get; set; }

        [Required]
        public string DestinationId { get; set; }

        [JsonIgnore]
        public string ProfileUrl { get; set; }

        [JsonIgnore]
        public string Locale { get; set; }

        [JsonIgnore]
        public string Gender { get; set; }
    }
}
