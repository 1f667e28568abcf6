/*
 * One attribute option's id and name, plus a flag marking it enabled.
 */
namespace NorreVik.Web.Client.Models
{
    public class StockItemAttributeOptionModel
    {
        public int AttributeOptionId { get; set; }

        public string AttributeOptionName { get; set; }

        public bool IsEnabled { get; set; }
    }
}
