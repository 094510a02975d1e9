/*
 * Pairs a page of chat summaries with paging links; the constructor makes both non-null.
 */
using SyvoRa.Model;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Linq;

namespace SyvoRa.Model
{
 public class ChatList
    {
        public ChatList()
        {
            Chats = new List<ChatBasic>();
            Links=new PagingInfo();
        }
        [Required]
        public List<ChatBasic> Chats { get; set; }
        [Required]
        public PagingInfo Links { set; get; }
        /// <summary>
        /// Taken from the first chat's TotalCount; an empty list reports 0.
        /// </summary>
        [JsonIgnore]
        public int TotalCount { get { return Chats.Count <= 0 ? 0 : Chats.First().TotalCount; } }
    }
}
