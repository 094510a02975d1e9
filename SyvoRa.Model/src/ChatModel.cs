using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;

namespace SyvoRa.Model
{
    public enum ChatType
    {
        /// <summary>
        /// Types without a MessageType attribute (CR, CL, DND, photo) have no matching message type.
        /// </summary>
        [MessageType(MessageType.Inbound)]
        MO,//Mobile Originated
        [MessageType(MessageType.Outbound)]
        MT,//Mobile Terminated
        [MessageType(MessageType.Outbound)]
        AR,//Auto Replies ~ Should be deprecated
        [MessageType(MessageType.Outbound)]
        OO,//Opt out ~ Should be deprecated
        CR,//chat request
        CL,//chat leave
        [MessageType(MessageType.Announcement)]
        LOG,
        DND,
        [MessageType(MessageType.Announcement)]
        ILOG,
        [MessageType(MessageType.Announcement)]
        status,
        photo
    }
    public interface IChatBasic
    {
        string ChatId { get; set; }

        /// <summary>
        /// Alias ID of chat
        /// </summary>
        string AliasId { get; set; }

        /// <summary>
        /// The channel enum; Channel is its read-only text form.
        /// </summary>
        SyvoRa.Classes.eChannel ChannelId { get; set; }

        [Required]
        string Channel { get; }

        /// <summary>
        /// Status is the read-only text form of this value.
        /// </summary>
        Enums.ChatStatus CStatus { get; set; }

        string Status { get; }

        /// <summary>
        /// Picked by user. 
        /// </summary>
        string Assignee { get; set; }

        /// <summary>
        /// Customer ID
        /// </summary>
        string CustomerId { get; set; }

        /// <summary>
        /// In MO its customer's mobile number but for REST destination ID which is the business's
        /// twitter handle for customer to agent driven chat
        /// </summary>
        string DestinationId { get; set; }

        /// <summary>
        /// Timer to monitor ignorance
        /// </summary>
        long AwaitingResponseSince { get; set; }

        IList<string> Tags { get; }

        AssetDetails Asset { get; }

        Dictionary<string, string> OtherDetails { get;}
    }

    public interface IChatMessage
    {
        string Type { get; set; }
        string Text { get; set; }
        DateTime Timestamp { get; set; }
        ChatAttachment Attachment { get; set; }
    }

    public enum MessageType
    {
        /// <summary>
        /// Each message type points back to one chat type; Outbound maps only to MT, although AR
        /// and OO also carry Outbound.
        /// </summary>
        [ChatType(ChatType.MO)]
        Inbound,
        [ChatType(ChatType.MT)]
        Outbound,
        [ChatType(ChatType.LOG)]
        Announcement
    }
}
