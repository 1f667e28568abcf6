/*
 * Pairs an attribute's id and name with its chosen option's id and name.
 */
namespace NorreVik.Web.Client.Models
{
    public class AttributeSelectionModel
    {
        public int AttributeId { get; set; }
        public string? AttributeName { get; set; }
        public int AttributeOptionId { get; set; }
        public string? AttributeOptionName { get; set; }
    }
}
