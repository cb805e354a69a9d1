/*
 * Form model pairing a required code with a required phone number, and the phone number must pass
 * the Phone attribute check.
 */
using System.Web;
using System.ComponentModel.DataAnnotations;
using Microsoft.AspNet.Identity;
using System.Web.Mvc;

namespace NCMonitorMVC.Models
{
    public class VerifyPhoneNumberViewModel
    {
        [Required]
        [Display(Name = "コード")]
        public string Code { get; set; }

        [Required]
        [Phone]
        [Display(Name = "電話番号")]
        public string PhoneNumber { get; set; }
    }
}
