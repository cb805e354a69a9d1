/*
 * Carries a single Purpose string to a view and has no logic.
 */
using System.Web;

namespace NCMonitorMVC.Models
{
    public class FactorViewModel
    {
        public string Purpose { get; set; }
    }
}
