/*
 * Form model for one phone number, which is required and is checked by the Phone attribute.
 */
using System.Web;
using System.ComponentModel.DataAnnotations;
using Microsoft.AspNet.Identity;
using System.Web.Mvc;

namespace NCMonitorMVC.Models
{
    public class AddPhoneNumberViewModel
    {
        [Required]
        [Phone]
        [Display(Name = "電話番号")]
        public string Number { get; set; }
    }
}
