/*
 * Describes one message attachment by type and URL, each required and checked by its own
 * validation attribute.
 */
using Newtonsoft.Json;
using System;
using System.ComponentModel.DataAnnotations;

namespace SyvoRa.Model
{
    public class ChatAttachment
    {
        [Required]
        [AttachmentTypeValidate]
        public string Type { get; set; }
        [Required]
        [AttachmentFileTypeValidate]
        public string Url { get; set; }
    }
}
