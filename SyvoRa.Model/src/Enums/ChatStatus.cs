/*
 * Lists chat states numbered from 1, each with a Display name that equals its member name.
 */
using System.ComponentModel.DataAnnotations;

namespace SyvoRa.Model.Enums
{
    public enum ChatStatus
    {
        [Display(Name = "Picked")]
        Picked = 1,
        [Display(Name = "OnHold")]
        OnHold,
        [Display(Name = "Queued")]
        Queued,
        [Display(Name = "Closed")]
        Closed
    }
}
