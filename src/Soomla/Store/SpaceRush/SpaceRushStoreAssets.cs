/*
 * Describes the in-app store catalog handed to SoomlaStore: one Cells currency, four market-priced
 * packs of it, and two lifetime goods grouped into one category. Each entry is a static object
 * built once, and each getter returns a new array wrapping those same objects. Each product ID
 * constant serves as both the item id and the market product id, so one string ties a catalog
 * entry to its store listing.
 */
using UnityEngine;
using Soomla;
using System.Collections.Generic;
using Soomla.Store.SpaceRush;

namespace Soomla.Store.SpaceRush{

	public class SpaceRushStoreAssets : IStoreAssets {

	    /// <summary>
	    /// Returns a fixed catalog version of 0 along with the assets.
	    /// </summary>
	    public int GetVersion() {
	        return 0;
	    }

	    /** Virtual Currencies **/

		public const string CELLS_CURRENCY_ITEM_ID  = "currency_cells";
	   
	    /// <summary>
	    /// Every pack below names this currency through CELLS_CURRENCY_ITEM_ID, so a changed id has
	    /// to stay the same in all of them.
	    /// </summary>
	    public static VirtualCurrency CELLS_CURRENCY = new VirtualCurrency(
	            "Cells",									// name
	            "",											// description
                CELLS_CURRENCY_ITEM_ID						// item id
	    );

	    /** Virtual Currency Packs **/
        public const string GREAT_PACK_PRODUCT_ID   = "great_amount_of_cells";
		public const string HUGE_PACK_PRODUCT_ID   = "huge_amount_of_cells";
        public const string MASSIVE_PACK_PRODUCT_ID = "massive_amount_of_cells";
		public const string GIGANTIC_PACK_PRODUCT_ID = "gigantic_amount_of_cells";
	    /// <summary>
	    /// Gives 5000 cells at 0.99, about 5050 cells per unit of price, while the gigantic pack's
	    /// 100000 at 14.99 comes to about 6670.
	    /// </summary>
	    public static VirtualCurrencyPack GREAT_PACK = new VirtualCurrencyPack(
	            "Great amount of Cells",               				// name
	            "Test purchase of an item",                        // description
                GREAT_PACK_PRODUCT_ID,                               // item id
	            5000,											// number of currencies in the pack
                CELLS_CURRENCY_ITEM_ID,                       // the currency associated with this pack
	            new PurchaseWithMarket(GREAT_PACK_PRODUCT_ID, 0.99)
	    );

        /// <summary>
        /// Gives 10000 cells at 2.99, about 3340 cells per unit of price.
        /// </summary>
        public static VirtualCurrencyPack HUGE_PACK = new VirtualCurrencyPack(
                 "Huge amount of Cells",                   // name
                 "Test purchase of an cancellation",                 // description
				HUGE_PACK_PRODUCT_ID,                      // item id
                 10000,                               // number of currencies in the pack
                CELLS_CURRENCY_ITEM_ID,                    // the currency associated with this pack
                new PurchaseWithMarket(HUGE_PACK_PRODUCT_ID, 2.99)
        );

        /// <summary>
        /// Gives 50000 cells at 9.99, about 5005 cells per unit of price.
        /// </summary>
        public static VirtualCurrencyPack MASSIVE_PACK = new VirtualCurrencyPack(
                 "Massive amount of Cells",                   // name
                 "Test purchase of an refunded",                 // description
                MASSIVE_PACK_PRODUCT_ID,                      // item id
                 50000,                               // number of currencies in the pack
                CELLS_CURRENCY_ITEM_ID,                    // the currency associated with this pack
                new PurchaseWithMarket(MASSIVE_PACK_PRODUCT_ID, 9.99)
        );
 

	    public static VirtualCurrencyPack GIGANTIC_PACK = new VirtualCurrencyPack(
	             "Gigantic amount of Cells",                   // name
	             "Test purchase of an unavailable",                 // description
                GIGANTIC_PACK_PRODUCT_ID,                           // item id
	             100000,											// number of currencies in the pack
                CELLS_CURRENCY_ITEM_ID,                       // the currency associated with this pack
				 new PurchaseWithMarket(GIGANTIC_PACK_PRODUCT_ID, 14.99)
	    );
			

        public const string NO_ADS_LIFETIME_PRODUCT_ID = "remove_ads";   
        public const string DOUBLE_YOUR_CELLS_LIFETIME_PRODUCT_ID = "double_your_cells";   

        /// <summary>
        /// The category lists goods by item id, so it reuses the two lifetime product constants
        /// rather than the good objects.
        /// </summary>
        public static VirtualCategory GENERAL_CATEGORY = new VirtualCategory(
                "General", new List<string>(new string[] { NO_ADS_LIFETIME_PRODUCT_ID, DOUBLE_YOUR_CELLS_LIFETIME_PRODUCT_ID })
        );

        //Virtual Goods
        public static VirtualGood NO_ADS_LTVG = new LifetimeVG(
           "No Ads",                                                         // name
            "Test purchase of MANAGED item.",                                // description
            NO_ADS_LIFETIME_PRODUCT_ID,                                  // item id
              new PurchaseWithMarket(NO_ADS_LIFETIME_PRODUCT_ID, 0.99)

        );


        /// <summary>
        /// A lifetime good is bought once through the market and then kept; like No Ads, it uses
        /// its product id as its item id.
        /// </summary>
        public static VirtualGood DOUBLE_YOUR_CELLS_LTVG = new LifetimeVG(
                   "Double your cells",                                         // name
                    "Test purchase of MANAGED item.",                           // description
                    DOUBLE_YOUR_CELLS_LIFETIME_PRODUCT_ID,                                // item id
                      new PurchaseWithMarket(DOUBLE_YOUR_CELLS_LIFETIME_PRODUCT_ID, 1.99)

                );

	   
        /// <summary>
        /// Each getter allocates a fresh array, so a caller editing the returned array does not
        /// replace the shared static entries.
        /// </summary>
        public VirtualCurrency[] GetCurrencies() {
	        return new VirtualCurrency[]{CELLS_CURRENCY};
	    }



	    /** Virtual Goods **/	   
	  
        public VirtualGood[] GetGoods() {
            return new VirtualGood[]{ NO_ADS_LTVG, DOUBLE_YOUR_CELLS_LTVG };
	    }



	    /** Virtual Currency Packs **/

	    public VirtualCurrencyPack[] GetCurrencyPacks() {
			// Packs are listed from the smallest amount of cells to the largest.
			return new VirtualCurrencyPack[]{GREAT_PACK, HUGE_PACK , MASSIVE_PACK, GIGANTIC_PACK};
	    }



	    /** Virtual Categories **/

	    public VirtualCategory[] GetCategories() {
	        // Only GENERAL_CATEGORY is returned, so both goods fall in the same category.
	        return new VirtualCategory[]{GENERAL_CATEGORY};
	    }

 
	}
}
