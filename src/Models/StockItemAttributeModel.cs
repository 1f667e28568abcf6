/*
 * Links an attribute, by id and name, to a stock item line id.
 */
namespace NorreVik.Web.Client.Models
{
    public class StockItemAttributeModel
    {
        public int StockItemlineId { get; set; }

        public int AttributeId { get; set; }

        public string AttributeName { get; set; }
    }
}
