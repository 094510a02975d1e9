/*
 * Identifies an asset by a required id and name for JSON output.
 */
using System.ComponentModel.DataAnnotations;

namespace SyvoRa.Model
{
    public class AssetDetails
    {
        [Required]
        public string Id { get; set; }

        [Required]
        public string Name { get; set; }

    }
}
