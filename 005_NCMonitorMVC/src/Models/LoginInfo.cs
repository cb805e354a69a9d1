/*
 * The login form's model: the user id and password that UserAuthenticationService checks against
 * App_Data/UserDictionary.txt.
 */
namespace NCMonitorMVC.Models
{
    public class LoginInfo
    {
        public string ID { set; get; }
        public string PassWord { set; get; }
    }
}
