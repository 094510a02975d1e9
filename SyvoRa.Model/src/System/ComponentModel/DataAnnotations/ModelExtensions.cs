/*
 * Defines a marker attribute for properties and a validation attribute that accepts a value only
 * when its file extension is in a fixed list of image, media and office types.
 */
using SyvoRa.Classes;
using SyvoRa.Model.Enums;
using Newtonsoft.Json;
using System;
using System.ComponentModel.DataAnnotations;
using System.Data.SqlTypes;
using System.IO;

namespace System.ComponentModel.DataAnnotations
{
    [AttributeUsage(AttributeTargets.Property)]
    public class SwaggerIgnoreAttribute : Attribute
    {
    }

    public class AttachmentFileTypeValidateAttribute : ValidationAttribute
    {
        public override bool IsValid(object value)
        {
            if (value == null)
                return false;


            ErrorMessage = string.Format("The attachment file type: {0} is not valid.", value);

            // Path.GetExtension keeps the leading dot, so "report.PDF" gives ".PDF", which passes
            // because case is ignored. A name with no extension gives an empty string and fails.
            return System.Text.RegularExpressions.Regex.IsMatch(Path.GetExtension(value as string),
                @"^(.png|.jpeg|.jpg|.png|.bmp|.gif|.mp4|.mp3|.wav|.pdf|.doc|.docx|.ppt|.pptx|.xls|.xlsx)$",
                System.Text.RegularExpressions.RegexOptions.IgnoreCase);
        }
    }
}
