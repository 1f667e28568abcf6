// Stand-in for the backend service's shop models (namespace NorsaTix.API.Models.NorreVik), which
// are not part of this repository: only the members that the shop client and the stand-in use.
using System.ComponentModel.DataAnnotations;

namespace NorsaTix.API.Models.NorreVik
{
    public class FilterModel
    {
        public int CategoryId { get; set; }
        public int SubCategoryId { get; set; }
        public int InstituteId { get; set; }
        public int PagerSize { get; set; }
        public int PagerNumber { get; set; }
        public int OrderBy { get; set; }
    }

    public class OrderProductModel
    {
        public int ProductId { get; set; }
        public int StockItemId { get; set; }
        public string ProductType { get; set; }
        public string ProductName { get; set; }
        public decimal PriceGBP { get; set; }
        public decimal PriceEuro { get; set; }
        public decimal VatPercentage { get; set; }
        public ProductImageLineModel ProductImageLine { get; set; }
        public int Totalrows { get; set; }
        public int PageNumber { get; set; }
    }

    public class ProductImageLineModel
    {
        public int ProductImageLineId { get; set; }
        public int ProductImageId { get; set; }
        public string FileName { get; set; }
        public string Content { get; set; }
    }

    public class ProductTypeModel
    {
        public int ProductTypeId { get; set; }
        public string Name { get; set; }
        public bool IsActive { get; set; }
    }

    public class ProductCategoryModel
    {
        public int ProductCategoryId { get; set; }
        public string ProductCategoryName { get; set; }
    }

    public class ProductSubCategoryModel
    {
        public int ProductSubCategoryId { get; set; }
        public int ProductCategoryId { get; set; }
        public string ProductSubCategoryName { get; set; }
    }

    public class InstitutionModel
    {
        public int InstitutionId { get; set; }
        public string InstitutionName { get; set; }
    }

    /// <summary>One variant of a product, e.g. size M in black.</summary>
    public class StockItemLineModel
    {
        public int StockItemLineId { get; set; }
        public int StockItemId { get; set; }
    }

    /// <summary>One row per attribute option of a stock line.</summary>
    public class StockItemProductAttributeModel
    {
        public int StockItemLineId { get; set; }
        public int AttributeId { get; set; }
        public string AttributeName { get; set; }
        public int AttributeOptionId { get; set; }
        public string AttributeOptionName { get; set; }
        public bool IsEnabled { get; set; }
    }

    public class BasketModel
    {
        public int Id { get; set; }
        public int StockItemId { get; set; }
        public int ProductId { get; set; }
        public string Name { get; set; }
        public decimal Price { get; set; }
        public string Image { get; set; }
        public decimal VatPercentage { get; set; }
        public List<StockItemProductAttributeModel> basketlines { get; set; }
        public int Quantity { get; set; }
    }

    public class OrderModel
    {
        public int OrderId { get; set; }
        public int UserId { get; set; }
        public int AddressId { get; set; }
        public DateTime OrderDate { get; set; }
        public int OrderStatus { get; set; }
        public decimal Total { get; set; }
        public List<BasketModel> OrderLines { get; set; }
    }

    public class AddressModel
    {
        public int AddressId { get; set; }
        public int UserId { get; set; }
        public string Firstname { get; set; }
        public string Lastname { get; set; }
        public string Phone1 { get; set; }
        public string Phone2 { get; set; }
        public string Addressline1 { get; set; }
        public string Addressline2 { get; set; }
        public string Addressline3 { get; set; }
        public string City { get; set; }
        public string County { get; set; }
        public string Postcode { get; set; }
        public int CountryId { get; set; }
    }

    public class CountryModel
    {
        public int CountryId { get; set; }
        public string Description { get; set; }
    }

    public class EmailParameterModel
    {
        public int Id { get; set; }
        public int EmailParameter { get; set; }
        public string ToEmailAddress { get; set; }
    }

    public class RandomNumberModel
    {
        public string Email { get; set; }
        public int RandomNumber { get; set; }
    }

    public class ResetPasswordModel
    {
        public string Email { get; set; }
        [Required]
        public string NewPassword { get; set; }
        [Required]
        [Compare(nameof(NewPassword))]
        public string ConfirmNewPassword { get; set; }
    }
}
