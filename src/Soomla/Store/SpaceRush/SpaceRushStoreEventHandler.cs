using UnityEngine;
using Soomla;

namespace Soomla.Store.SpaceRush {
	/// <summary>
	/// Carries the store's balance changes into the saved game, then asks for a cloud save.
	/// SpaceRushStore makes it before the store starts, so no change is missed.
	/// </summary>
	public class SpaceRushStoreEventHandler {

		public SpaceRushStoreEventHandler() {
			StoreEvents.OnGoodBalanceChanged += onGoodBalanceChanged;
			StoreEvents.OnCurrencyBalanceChanged += onCurrencyBalanceChanged;
		}

		/// <summary>
		/// The good's item id is its PlayerPrefs key, so remove_ads and double_your_cells land on
		/// HashIDs.RemoveAds and HashIDs.DoubleYourCells.
		/// </summary>
		public void onGoodBalanceChanged(VirtualGood good, int balance, int amountAdded) {
			PreviewLabs.PlayerPrefs.SetBool(good.ItemId, balance > 0);
			InGameMenu.Instance.saveWhenReady = true;
		}

		/// <summary>
		/// Cells added to the cell currency go to the player's cells; spending them is not counted.
		/// </summary>
		public void onCurrencyBalanceChanged(VirtualCurrency virtualCurrency, int balance, int amountAdded) {
			if (virtualCurrency.ItemId == SpaceRushStoreAssets.CELLS_CURRENCY_ITEM_ID && amountAdded > 0) {
				Score.AddCells(amountAdded);
				InGameMenu.Instance.saveWhenReady = true;
			}
		}
	}
}
