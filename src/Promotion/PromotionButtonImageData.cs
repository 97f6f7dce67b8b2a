/*
 * Adds a button name to FetchingImageData and passes the url to the base constructor.
 */
using BoardKings.Services;

namespace BoardKings.Promotion
{
    public class PromotionButtonImageData : FetchingImageData
    {
        public string ButtonName { get; set; }

        public PromotionButtonImageData(string url) : base(url)
        {
            
        }
    }
}
