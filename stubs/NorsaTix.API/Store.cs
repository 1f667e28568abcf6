// Stand-in for the backend service's database: the shop's data held in memory, seeded at start
// from SeedData.json beside this file, and the outgoing mail that the stand-in mail server logs.
using System.Text.Json;
using NorsaTix.API.Models;
using NorsaTix.API.Models.NorreVik;

namespace NorsaTix.API
{
    /// <summary>A product with the ids the shop filters it by.</summary>
    public class Product : OrderProductModel
    {
        public int CategoryId { get; set; }
        public int SubCategoryId { get; set; }
        public int InstitutionId { get; set; }
    }

    public class ImageLine : ProductImageLineModel
    {
        public int ProductId { get; set; }
    }

    /// <summary>An attribute row of the stock line of one product's stock item.</summary>
    public class AttributeRow : StockItemProductAttributeModel
    {
        public int StockItemId { get; set; }
    }

    public class Store
    {
        public List<ProductCategoryModel> Categories { get; set; } = new();
        public List<ProductSubCategoryModel> SubCategories { get; set; } = new();
        public List<InstitutionModel> Institutions { get; set; } = new();
        public List<ProductTypeModel> Types { get; set; } = new();
        public List<CountryModel> Countries { get; set; } = new();
        public List<UserModel> Users { get; set; } = new();
        public List<AddressModel> Addresses { get; set; } = new();
        public List<Product> Products { get; set; } = new();
        public List<ImageLine> ImageLines { get; set; } = new();
        public List<AttributeRow> Attributes { get; set; } = new();
        public List<OrderModel> Orders { get; set; } = new();

        /// <summary>The reset number drawn for each email, and the refresh token issued to it.</summary>
        public Dictionary<string, int> ResetNumbers { get; } = new(StringComparer.OrdinalIgnoreCase);
        public Dictionary<string, string> RefreshTokens { get; } = new(StringComparer.OrdinalIgnoreCase);

        /// <summary>Every message the stand-in mail server was given, as logged.</summary>
        public List<string> Mails { get; } = new();

        public static Store Load(string path) =>
            JsonSerializer.Deserialize<Store>(File.ReadAllText(path))!;

        /// <summary>The user with this email, in any letter case; null when there is none.</summary>
        public UserModel UserByEmail(string email) =>
            Users.FirstOrDefault(u => string.Equals(u.Email, email, StringComparison.OrdinalIgnoreCase));

        public void Mail(string to, string text)
        {
            var line = $"MAIL to={to} {text}";
            lock (Mails) Mails.Add(line);
            Console.WriteLine(line);
        }
    }
}
