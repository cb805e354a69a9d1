/*
 * Shows the login form, optionally pre-filled from request values, and checks posted credentials
 * through UserAuthenticationService. On success it writes the "lgusr" cookie holding an encrypted
 * forms authentication ticket that lasts ten days and redirects to NCList Index. On failure it
 * expires that cookie and redirects back to the GET Login with an error message and the entered
 * ID.
 */
using System.Web.Mvc;
using NCMonitorMVC.Models;
using NCMonitorMVC.Services;
using System;
using System.Web;
using System.Web.Security;

namespace NCMonitorMVC.Controllers
{
    public class UserAuthenticationController : Controller
    {
        public ActionResult Login(string Message, string Id, string Pw)
        {
            ViewBag.Message = Message;
            LoginInfo login = new LoginInfo();

            if (Id != null)
            {
                login.ID = Id;
                // The password is only pre-filled when an ID is given as well.
                if (Pw != null)
                {
                    login.PassWord = Pw;
                }
            }

            return View(login);


        }

        [HttpPost]
        public ActionResult Login([Bind(Include = "ID, PassWord")]LoginInfo login)
        {

            int Ret = 0;

            UserAuthenticationService UaService = new UserAuthenticationService();

            // With an empty ID or password the service is not called, so Ret stays 0 and the
            // failure branch runs.
            if (login.ID != "" && login.PassWord != "")
            {
                Ret = UaService.CheckUserInfo(login);
            }

            if (Ret == 1)
            {
                string key = "lgusr";

                // The cookie holds the encrypted login ticket of the user ID, not the password.
                var ValueString = FormsAuthentication.Encrypt(new FormsAuthenticationTicket(login.ID, true, (int)TimeSpan.FromDays(10).TotalMinutes));
                HttpCookie myCookie = new HttpCookie(key);
                myCookie.Value = ValueString;
                myCookie.HttpOnly = true;
                // The cookie expiry matches the ticket's ten-day lifetime.
                myCookie.Expires = DateTime.Now.AddDays(10);
                Response.Cookies.Add(myCookie);



                return RedirectToAction("Index", "NCList");
            }
            else
            {
                // Cookieが登録されてしまっている場合にはクリアしておく
                string key = "lgusr";
                HttpCookie myCookie = new HttpCookie(key);
                myCookie.Value = "";
                myCookie.HttpOnly = false;
                // An expiry in the past tells the browser to drop any existing "lgusr" cookie.
                myCookie.Expires = DateTime.Now.AddDays(-1);
                Response.Cookies.Add(myCookie);

                var data = new { Message = "Error ID or Passwoord", Id = login.ID };
                // The route values become query parameters that bind to the GET Login's Message
                // and Id arguments.
                return RedirectToAction("Login", data);
            }
        }

        
    }
    
}
