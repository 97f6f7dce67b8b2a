/*
 * Preloads shop images once billing is initialized. It collects each non-empty bundle image URL,
 * plus the special-offer image when one exists. The URLs go to the image provider as an array, and
 * the resulting promise is stored on the shop model.
 */
using System;
using System.Collections.Generic;
using BoardKings.Services;
using BoardKings.Shop;
using MideRel.Extensions;
using MideRel.Logs;
using strange.extensions.command.impl;

namespace BoardKings.GUI.Shop.Communication.Commands
{
    public class PreloadShopImagesCommand : Command
    {
        [Inject]
        public IShopModel ShopModel { get; private set; }

        [Inject]
        public IImageProvider ImageProvider { get; private set; }

        public override void Execute()
        {
            // Without billing nothing loads, and the stored promise is left as it was.
            if (!ShopModel.IsBillingInitialized) return;

            var showSpecialOffer = ShopModel.SpecialOffer != null && !ShopModel.SpecialOffer.SpecialOfferShopImageURL.IsNullOrEmpty();
            var specialOfferImageUrl = showSpecialOffer ? ShopModel.SpecialOffer.SpecialOfferShopImageURL : null;
            
            var imageUrls = new List<string>();
            foreach (var itemsBundle in ShopModel.ShopItems)
            {
                if(!itemsBundle.ImageUrl.IsNullOrEmpty())
                    imageUrls.Add(itemsBundle.ImageUrl);
            }

            if(!specialOfferImageUrl.IsNullOrEmpty())
                imageUrls.Add(specialOfferImageUrl);
            
            // Duplicate URLs are kept, and an empty list still makes a load call with an empty
            // array.
            var urlsCopy = new string[imageUrls.Count];
            imageUrls.CopyTo(urlsCopy, 0);
            ShopModel.ShopImagesReadyPromise = ImageProvider.LoadImages(urlsCopy).Finally((Action)null);
        }
    }
}
