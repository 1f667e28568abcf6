// Stand-in for the shop's backend service (NorsaTix.API), which is not part of this repository.
// A minimal API over the in-memory Store: its users, catalogue, addresses and orders, real JWTs,
// the mail server (each message a "MAIL to=..." line on the console) and the card payment page,
// which always answers unpaid.
using System.Globalization;
using System.IdentityModel.Tokens.Jwt;
using System.Security.Claims;
using System.Security.Cryptography;
using System.Text;
using Microsoft.IdentityModel.Tokens;
using NorsaTix.API;
using NorsaTix.API.Models;
using NorsaTix.API.Models.NorreVik;

var builder = WebApplication.CreateBuilder(args);
var clientAddress = builder.Configuration["ClientAddress"]!;
var tokenMinutes = builder.Configuration.GetValue<double>("TokenLifetimeMinutes");
var signingKey = new SymmetricSecurityKey(Encoding.UTF8.GetBytes(builder.Configuration["TokenKey"]!));
builder.Services.AddSingleton(_ => Store.Load(Path.Combine(builder.Environment.ContentRootPath, "SeedData.json")));
builder.Services.AddCors(o => o.AddDefaultPolicy(p => p.WithOrigins(clientAddress.TrimEnd('/')).AllowAnyHeader().AllowAnyMethod()));
var app = builder.Build();
app.UseCors();
var tokens = new JwtSecurityTokenHandler();

string NewToken(UserModel user) => tokens.WriteToken(new JwtSecurityToken(
    claims: new[] { new Claim("userid", user.UserId.ToString(CultureInfo.InvariantCulture)), new Claim("email", user.Email) },
    expires: DateTime.UtcNow.AddMinutes(tokenMinutes),
    signingCredentials: new SigningCredentials(signingKey, SecurityAlgorithms.HmacSha256)));

LoginModel Issue(Store s, UserModel user)
{
    var login = new LoginModel { Token = NewToken(user), RefreshToken = Convert.ToBase64String(RandomNumberGenerator.GetBytes(32)) };
    lock (s) s.RefreshTokens[user.Email] = login.RefreshToken;
    return login;
}

bool Authorized(HttpContext http)
{
    var header = http.Request.Headers.Authorization.ToString();
    if (!header.StartsWith("bearer ", StringComparison.OrdinalIgnoreCase)) return false;
    try
    {
        tokens.ValidateToken(header[7..], new TokenValidationParameters
        {
            IssuerSigningKey = signingKey, ValidateIssuer = false, ValidateAudience = false, ClockSkew = TimeSpan.Zero
        }, out _);
        return true;
    }
    catch (Exception) { return false; }
}

OrderProductModel ToModel(Store s, Product p, int totalrows = 0, int page = 0) => new()
{
    ProductId = p.ProductId, StockItemId = p.StockItemId, ProductType = p.ProductType, ProductName = p.ProductName,
    PriceGBP = p.PriceGBP, PriceEuro = p.PriceEuro, VatPercentage = p.VatPercentage, Totalrows = totalrows, PageNumber = page,
    ProductImageLine = s.ImageLines.Where(i => i.ProductId == p.ProductId)
        .Select(i => new ProductImageLineModel { ProductImageLineId = i.ProductImageLineId, ProductImageId = i.ProductImageId, FileName = i.FileName })
        .FirstOrDefault()
};

var users = app.MapGroup("api/Users");
users.MapPost("", (UserModel m, Store s) =>
{
    var user = s.UserByEmail(m.Email);
    if (user == null || user.Password != m.Password) return new APIResponseModel();
    var login = Issue(s, user);
    return new APIResponseModel { response = new UserModel { UserId = user.UserId, Firstname = user.Firstname, Lastname = user.Lastname, Email = user.Email, Token = login.Token, RefreshToken = login.RefreshToken } };
});
users.MapPost("SaveUser", (UserModel m, Store s) =>
{
    lock (s)
    {
        if (string.IsNullOrWhiteSpace(m.Email) || s.UserByEmail(m.Email) != null) return false;
        m.UserId = s.Users.Max(u => u.UserId) + 1;
        m.Token = m.RefreshToken = null;
        s.Users.Add(m);
        return true;
    }
});
users.MapPost("ForgotPassword", (ResetPasswordModel m, Store s) =>
{
    if (s.UserByEmail(m.Email) == null) return false;
    var number = RandomNumberGenerator.GetInt32(100000, 1000000);
    lock (s) s.ResetNumbers[m.Email] = number;
    s.Mail(m.Email, $"subject=\"Reset your password\" link={clientAddress}Passwordreset/{m.Email}/{number}");
    return true;
});
users.MapPost("VerifyEmail", (RandomNumberModel m, Store s) =>
    m.Email != null && s.ResetNumbers.TryGetValue(m.Email, out var number) && number == m.RandomNumber);
users.MapPost("ResetPassword", (ResetPasswordModel m, Store s) =>
{
    var user = s.UserByEmail(m.Email);
    if (user == null) return false;
    user.Password = m.NewPassword;
    lock (s) s.ResetNumbers.Remove(m.Email);
    return true;
});
users.MapPost("RefreshToken", (RefreshRequest m, Store s) =>
{
    var user = s.UserByEmail(m.Email);
    if (user == null || m.RefreshToken == null || !s.RefreshTokens.TryGetValue(user.Email, out var issued) || issued != m.RefreshToken)
        return Results.Unauthorized();
    // The refresh token issued at sign-in stays valid, so requests that refresh at once all succeed.
    return Results.Ok(new LoginModel { Token = NewToken(user), RefreshToken = issued });
});

var shop = app.MapGroup("api/OrderProduct");
shop.MapPost("getAllorderproduct", (FilterModel f, Store s) =>
{
    var found = s.Products.Where(p => (f.CategoryId <= 0 || p.CategoryId == f.CategoryId)
        && (f.SubCategoryId <= 0 || p.SubCategoryId == f.SubCategoryId)
        && (f.InstituteId <= 0 || p.InstitutionId == f.InstituteId));
    var all = (f.OrderBy switch
    {
        2 => found.OrderBy(p => p.PriceGBP),
        3 => found.OrderByDescending(p => p.PriceGBP),
        _ => found.OrderBy(p => p.ProductName)
    }).ToList();
    var page = Math.Max(1, f.PagerNumber);
    var size = f.PagerSize > 0 ? f.PagerSize : Math.Max(1, all.Count);
    return all.Skip((page - 1) * size).Take(size).Select(p => ToModel(s, p, all.Count, page)).ToList();
});
shop.MapGet("getAlltypes", (Store s) => s.Types);
shop.MapGet("getallcategories", (Store s) => s.Categories);
shop.MapGet("getallsubcategories", (Store s) => s.SubCategories);
shop.MapGet("getallInstitutes", (Store s) => s.Institutions);
shop.MapGet("GetAllCountries", (Store s) => s.Countries);
shop.MapGet("getProduct/{id:int}", (int id, Store s) =>
    s.Products.FirstOrDefault(p => p.ProductId == id) is { } p ? Results.Ok(ToModel(s, p)) : Results.NotFound());
shop.MapGet("getStockItemAttributes/{productId:int}", (int productId, Store s) =>
{
    var stockItemId = s.Products.FirstOrDefault(p => p.ProductId == productId)?.StockItemId;
    return s.Attributes.Where(a => a.StockItemId == stockItemId).Cast<StockItemProductAttributeModel>().ToList();
});
shop.MapGet("getstockitemlines/{stockItemId:int}", (int stockItemId, Store s) =>
    s.Attributes.Where(a => a.StockItemId == stockItemId).Select(a => a.StockItemLineId).Distinct()
        .Select(id => new StockItemLineModel { StockItemLineId = id, StockItemId = stockItemId }).ToList());
shop.MapGet("getStockItemAttributesByStockLineId/{lineId:int}", (int lineId, Store s) =>
    s.Attributes.Where(a => a.StockItemLineId == lineId).Cast<StockItemProductAttributeModel>().ToList());
shop.MapGet("getProductImagelines/{productId:int}", (int productId, Store s) =>
    s.ImageLines.Where(i => i.ProductId == productId).Cast<ProductImageLineModel>().ToList());
shop.MapPost("productimage", (ProductImageLineModel m, Store s) =>
{
    var line = s.ImageLines.FirstOrDefault(i => i.ProductImageLineId == m.ProductImageLineId);
    var file = line == null ? null : Path.Combine(app.Environment.ContentRootPath, "images", Path.GetFileName(line.FileName));
    return file != null && File.Exists(file) ? Results.File(File.ReadAllBytes(file), "image/png") : Results.NotFound();
});
shop.MapPost("SaveOrder", (OrderModel m, Store s, HttpContext http) =>
{
    if (!Authorized(http)) return Results.Unauthorized();
    lock (s)
    {
        m.OrderId = s.Orders.Count == 0 ? 1 : s.Orders.Max(o => o.OrderId) + 1;
        m.OrderStatus = 2; // Unpaid
        m.OrderDate = DateTime.Now;
        s.Orders.Add(m);
    }
    var key = Uri.EscapeDataString($"NORREVIK^{m.OrderId}");
    return Results.Text(string.Create(CultureInfo.InvariantCulture, $"{http.Request.Scheme}://{http.Request.Host}/payment?orderKey={key}&amount={m.Total}&currency=GBP"));
});
shop.MapPost("SendEmail", (EmailParameterModel m, Store s) =>
{
    s.Mail(m.ToEmailAddress, $"parameter={m.EmailParameter} id={m.Id}");
    return true;
});

var orders = app.MapGroup("api").AddEndpointFilter(async (context, next) =>
    Authorized(context.HttpContext) ? await next(context) : Results.Unauthorized());
orders.MapGet("Order/getAllUserOrders/{userId:int}", (int userId, Store s) => s.Orders.Where(o => o.UserId == userId).ToList());
orders.MapGet("Order/getorder/{orderId:int}", (int orderId, Store s) =>
    s.Orders.FirstOrDefault(o => o.OrderId == orderId) is { } o ? Results.Ok(o) : Results.NotFound());
orders.MapGet("Order/UpdateOrderOrdered/{orderId:int}/{total}", (int orderId, decimal total, Store s) =>
{
    var order = s.Orders.FirstOrDefault(o => o.OrderId == orderId && o.Total == total);
    if (order == null) return false;
    order.OrderStatus = 1; // Ordered
    return true;
});
orders.MapGet("Address/getAllAddress/{userId:int}", (int userId, Store s) => s.Addresses.Where(a => a.UserId == userId).ToList());
orders.MapGet("Address/getAddress/{addressId:int}", (int addressId, Store s) =>
    s.Addresses.FirstOrDefault(a => a.AddressId == addressId) is { } a ? Results.Ok(a) : Results.NotFound());
orders.MapPost("Address/SaveAddress", (AddressModel m, Store s) =>
{
    lock (s)
    {
        if (m.AddressId == 0) m.AddressId = s.Addresses.Count == 0 ? 1 : s.Addresses.Max(a => a.AddressId) + 1;
        else s.Addresses.RemoveAll(a => a.AddressId == m.AddressId);
        s.Addresses.Add(m);
    }
    return true;
});

// The card payment service's page: it answers unpaid and sends the shopper back to the client.
app.MapGet("payment", (string orderKey) =>
    Results.Redirect($"{clientAddress}Payment/Failure?orderKey={Uri.EscapeDataString(orderKey)}"));

app.Run();
