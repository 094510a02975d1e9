/*
 * Defines the user shapes returned by the API. There is a summary record, a detailed record with
 * job, login and role fields plus free-form custom attributes, and a paged list pairing summary
 * records with navigation links. The summary exposes its status as the lowercase name of a
 * UserStatus that is kept out of JSON, while the detailed record holds status as plain text. The
 * list's own TotalCount is kept out of JSON.
 */
using SyvoRa.Model.Enums;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.ComponentModel.DataAnnotations;

namespace SyvoRa.Model
{
    public class UserInfo : IUserBase, IUserCrdentials, IAuditInfo
    {
        [Required]
        public int Id { get; set; }
        [Required]
        public DateTime CreatedAt { get; set; }
        /// <summary>
        /// Required on a nullable DateTime makes validation fail whenever UpdatedAt is null.
        /// </summary>
        [Required]
        public DateTime? UpdatedAt { get; set; }
        [Required]
        public string FirstName { get; set; }
        [Required]
        public string LastName { get; set; }
        [Required]
        public string LoginId { get; set; }
        [Required]
        public string EmailId { get; set; }

        [JsonIgnore]
        public UserStatus UStatus { get; set; }

        [Required]
        public string Status
        {
            // Derived on each read and has no setter: Active gives "active" and Disabled gives
            // "disabled".
            get { return UStatus.ToString().ToLower(); }
        }
        [Required]
        public bool LoggedIn { get; set; }
        [Required]
        public bool AcceptingChats { get; set; }
        [Required]
        public int ActiveChats { get; set; }

    }

    public class UserDetailedInfo : IUserBase, IUserCrdentials, IAuditInfo
    {
        public UserDetailedInfo()
        {
            // Starts with an empty JObject, so CustomAttributes is non-null until it is replaced.
            CustomAttributes = new JObject();
        }

        [Required]
        public int Id { get; set; }
        [Required]
        public DateTime CreatedAt { get; set; }
        [Required]
        public DateTime? UpdatedAt { get; set; }
        [Required]
        public string FirstName { get; set; }
        [Required]
        public string LastName { get; set; }
        [Required]
        public string LoginId { get; set; }
        [Required]
        public string EmailId { get; set; }
        [Required]
        public string Status { get; set; }
        [Required]
        public bool LoggedIn { get; set; }
        [Required]
        public bool AcceptingChats { get; set; }
        [Required]
        public int ActiveChats { get; set; }
        [Required]
        public string JobDescription { get; set; }
        [Required]
        public bool LoginUsingEmail { get; set; }
        [Required]
        public string RoleType { get; set; }
        [Required]
        public JObject CustomAttributes { get; set; }
    }

    public class UsersDetailInfo
    {
        public UsersDetailInfo()
        {
            // Starts with an empty user list and a PagingInfo whose page size is 0, so reading
            // Links.Pages before Links is replaced throws DivideByZeroException.
            Users = new System.Collections.Generic.List<UserInfo>();
            Links = new PagingInfo();
        }

        [Required]
        public System.Collections.Generic.List<UserInfo> Users { get; set; }
        /// <summary>
        /// Links to navigate across pages
        /// </summary> 
        [Required]
        public PagingInfo Links { get; set; }

        [Newtonsoft.Json.JsonIgnore]
        public int TotalCount { get; set; }
    }
}
