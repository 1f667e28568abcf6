using NorsaTix.API.Models.NorreVik;
using NorreVik.Web.Client.ViewModels;

namespace NorreVik.Web.Client.Common
{
    public static class ImageData
    {
        /// <summary>
        /// The image line's picture as an inline data URI; null when there is no line or no image.
        /// The prefix always says PNG, whatever format the bytes are in. Base64 turns every 3 bytes
        /// into 4 characters, so a 30,000-byte image becomes a 40,000-character string.
        /// </summary>
        public static async Task<string> GetDataUri(IProductViewModels productViewModels, ProductImageLineModel line)
        {
            using var response = line == null ? null : await productViewModels.GetImage(line);
            if (response == null)
            {
                return null;
            }
            using var ms = new MemoryStream();
            await response.CopyToAsync(ms);
            return "data:image/png;base64," + Convert.ToBase64String(ms.ToArray());
        }
    }
}
