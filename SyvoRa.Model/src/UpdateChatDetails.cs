/*
 * Carries optional changes to a chat: alias, tags, status, assignee and extra details.
 */
using SyvoRa.Model;
using SyvoRa.Model.Enums;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;

namespace SyvoRa.Model
{
    public class UpdateChatDetails
    {
        [MaxLength(100, ErrorMessage = "Maximum 100 charcaters allowed")]
        public string AliasId { get; set; }

        public List<string> Tags { get; set; }
        [ChatStatusTypeValidate]
        public string Status { get; set; }
        /// <summary>
        /// Parses Status ignoring case after ChatStatusTypeValidate has checked it; a null or
        /// unparsable Status gives default(ChatStatus), the enum's zero value.
        /// </summary>
        [JsonIgnore]
        public ChatStatus CStatus
        {
            get
            {
                ChatStatus chatStatus;
                if (Enum.TryParse(Status, true, out chatStatus))
                    return chatStatus;
                else
                    return default(ChatStatus);
            }
        }
        public string Assignee { get; set; }
        public Dictionary<string, string> Other_details { get; set; }
    }
}
