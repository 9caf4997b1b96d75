using Models;
using System;
using System.Drawing;
using System.IO;
using System.Net.Http;
using System.Threading.Tasks;
using OmegaHelper;

namespace ApolloServiceProxy
{
    /// <summary>
    /// Content file download and upload. Large images are scaled before they are sent.
    /// </summary>
    public class Content
    {
        /// <summary>
        /// Gets byte array for content image with given width and height(if image resizable)
        /// </summary>
        /// <param name="id">Image id which to retrieve</param>
        /// <param name="width">Image resize to given width</param>
        /// <param name="height">Image resize to given height</param>
        public static async Task<ApiResult<byte[]>> GetBytes(int id,int? width=null,int? height=null)
        {
            // Null width or height interpolate as empty query values.
            HttpResponseMessage responseMessage =  await HttpBase.GetRaw($"content/image/{id}?width={width}&height={height}");
            // On failure the body is not read and the data is null.
            if (!responseMessage.IsSuccessStatusCode)
            {
                return new ApiResult<byte[]>(null,responseMessage.StatusCode, responseMessage.IsSuccessStatusCode);
            }

            var bytes = await responseMessage.Content.ReadAsByteArrayAsync();
            return new ApiResult<byte[]>(bytes,responseMessage.StatusCode, responseMessage.IsSuccessStatusCode);
        }
        /// <summary>
        /// Reads the whole file into memory. Only MIME types containing "image" are checked for
        /// size.
        /// </summary>
        public static async Task<ApiResult<int>> Upload(string path)
        {
            var mime = MimeMapping.GetMimeMapping(path);
            var bytes = File.ReadAllBytes(path);
            var fileName = Path.GetFileName(path);
            if (mime.Contains("image"))
            {
                
                // The stream must stay open while the Image is in use, so it is disposed at the
                // end of the block.
                await using MemoryStream memoryStream = new(bytes);                                                                                                                                                     
                Image img = Image.FromStream(memoryStream);
                var originalImageSize = new Size(img.Width, img.Height);
                // Anything larger than 2592 wide or 1944 tall gets scaled down; images within both
                // limits pass through unchanged.
                if (originalImageSize.Width > 2592 || originalImageSize.Height > 1944)
                {
                    // The width is bounded to 2592 and the height to 1944, whatever the orientation.
                    //resize image
                    // Example for landscape: 4000x3000 gives ratios 0.648 and 0.648, so the result
                    // is 2592x1944. For portrait, 3000x4000 gives ratios 0.864 and 0.486; taking
                    // the min gives 0.486, so the result is 1458x1944.
                    float scaleFactor = Math.Min(2592f / originalImageSize.Width, 1944f / originalImageSize.Height);
                    // Flooring can make each side up to one pixel smaller than the exact product.
                    Size newSize = new Size((int)Math.Floor(originalImageSize.Width * scaleFactor),
                        (int)Math.Floor(originalImageSize.Height * scaleFactor));
                    
                    // The original file name and MIME type are kept, even though the bytes are
                    // re-encoded.
                    return await Upload(Resizer(bytes, new Size(newSize.Width, newSize.Height)), fileName, mime);
                }
       
            }
            return await Upload(bytes, fileName, mime);
        }
        

        /// <summary>
        /// Uploads new a content file 
        /// </summary>
        /// <param name="bytes">Image or file as byte array</param>
        /// <param name="name">Name of file </param>
        /// <param name="contentType">Mime type of file</param>
        public static async Task<ApiResult<int>> Upload(byte[] bytes,string name, string contentType)
        {
            // Returns the id that the server assigns to the uploaded content.
            return await HttpBase.PostBytes<int>("content/upload" ,name, bytes, contentType);
        }
        
        /// <summary>
        /// Re-encodes to a thumbnail of the exact given size, saved in the source image's own
        /// format.
        /// </summary>
        private static byte[] Resizer(byte[] dataBytes,Size size)
        {
            using (MemoryStream memoryStream = new MemoryStream(dataBytes))
            {
                Image image = Image.FromStream(memoryStream);
                using (Image resizedImage = new Bitmap(image, size))
                {
                    MemoryStream resizedStream = new MemoryStream();
                    // RawFormat comes from the source image, so the output keeps its original
                    // encoding.
                    resizedImage.Save(resizedStream, image.RawFormat);

                    return resizedStream.ToArray();
                }
            }
        }
        
   }
}
