/*
 * Declares an alert service class with no fields and an empty constructor.
 */
namespace NorreVik.Web.Client.Services
{
    public class AlertService
    {
        public AlertService()
        {
            
        }
    }
}
