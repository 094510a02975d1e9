/*
 * Wraps a result of any type T with a numeric status code and a description, all three marked
 * required.
 */
using System.ComponentModel.DataAnnotations;

namespace SyvoRa.Model
{
    public class ActionResponse<T>
    {
        [Required]
        public int StatusCode { get; set; }

        [Required]
        public string Description { get; set; }

        [Required]
        public T Response { get; set; }
    }
}
