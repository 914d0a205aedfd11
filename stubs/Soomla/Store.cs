// Stand-in for the Soomla store (no billing here): the catalogue types, SoomlaStore.Initialize and StoreInventory balances; only GiveItem changes a balance.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Soomla.Store
{
    public interface IStoreAssets
    {
        int GetVersion();
        VirtualCurrency[] GetCurrencies();
        VirtualGood[] GetGoods();
        VirtualCurrencyPack[] GetCurrencyPacks();
        VirtualCategory[] GetCategories();
    }

    public abstract class PurchaseType
    {
    }

    public class PurchaseWithMarket : PurchaseType
    {
        public string ProductId;
        public double Price;

        public PurchaseWithMarket(string productId, double price)
        {
            ProductId = productId;
            Price = price;
        }
    }

    public abstract class VirtualItem
    {
        public string Name;
        public string Description;
        public string ItemId;

        protected VirtualItem(string name, string description, string itemId)
        {
            Name = name;
            Description = description;
            ItemId = itemId;
        }
    }

    public class VirtualCurrency : VirtualItem
    {
        public VirtualCurrency(string name, string description, string itemId) : base(name, description, itemId)
        {
        }
    }

    public class VirtualCurrencyPack : VirtualItem
    {
        public int CurrencyAmount;
        public string CurrencyItemId;
        public PurchaseType PurchaseType;

        public VirtualCurrencyPack(string name, string description, string itemId, int currencyAmount, string currencyItemId, PurchaseType purchaseType)
            : base(name, description, itemId)
        {
            CurrencyAmount = currencyAmount;
            CurrencyItemId = currencyItemId;
            PurchaseType = purchaseType;
        }
    }

    public abstract class VirtualGood : VirtualItem
    {
        public PurchaseType PurchaseType;

        protected VirtualGood(string name, string description, string itemId, PurchaseType purchaseType) : base(name, description, itemId)
        {
            PurchaseType = purchaseType;
        }
    }

    /// <summary>A good bought once and kept for good.</summary>
    public class LifetimeVG : VirtualGood
    {
        public LifetimeVG(string name, string description, string itemId, PurchaseType purchaseType)
            : base(name, description, itemId, purchaseType)
        {
        }
    }

    public class VirtualCategory
    {
        public string Name;
        public List<string> GoodItemIds;

        public VirtualCategory(string name, List<string> goodItemIds)
        {
            Name = name;
            GoodItemIds = goodItemIds;
        }
    }

    public static class StoreEvents
    {
        public static event Action<VirtualGood, int, int> OnGoodBalanceChanged;
        public static event Action<VirtualCurrency, int, int> OnCurrencyBalanceChanged;

        static StoreEvents()
        {
            Host.Resetting += () => { OnGoodBalanceChanged = null; OnCurrencyBalanceChanged = null; };
        }

        internal static void GoodBalanceChanged(VirtualGood good, int balance, int added)
        {
            if (OnGoodBalanceChanged != null) OnGoodBalanceChanged(good, balance, added);
        }

        internal static void CurrencyBalanceChanged(VirtualCurrency currency, int balance, int added)
        {
            if (OnCurrencyBalanceChanged != null) OnCurrencyBalanceChanged(currency, balance, added);
        }
    }

    public static class SoomlaStore
    {
        internal static Dictionary<string, VirtualItem> Items = new Dictionary<string, VirtualItem>();

        static SoomlaStore()
        {
            Host.Resetting += () => Items.Clear();
        }

        /// <summary>Keeps the catalogue; refuses it when a category names an item it lacks.</summary>
        public static void Initialize(IStoreAssets assets)
        {
            var items = new Dictionary<string, VirtualItem>();
            foreach (VirtualItem item in assets.GetCurrencies().Cast<VirtualItem>().Concat(assets.GetGoods()).Concat(assets.GetCurrencyPacks()))
                items[item.ItemId] = item;
            foreach (VirtualCategory category in assets.GetCategories())
            {
                string missing = category.GoodItemIds.FirstOrDefault(id => !items.ContainsKey(id));
                if (missing != null)
                {
                    Debug.LogError("[store] category " + category.Name + " names unknown item " + missing + ": store not initialized");
                    return;
                }
            }
            Items = items;
            Debug.Log("[store] initialized with " + string.Join(", ", items.Keys) + "; categories " + string.Join(", ", assets.GetCategories().Select(c => c.Name)));
        }
    }

    public static class StoreInventory
    {
        /// <summary>
        /// Balances live only in memory and Host.Resetting clears them, whereas Soomla keeps item
        /// balances in its local storage across runs.
        /// </summary>
        static Dictionary<string, int> balances = new Dictionary<string, int>();

        static StoreInventory()
        {
            Host.Resetting += () => balances.Clear();
        }

        /// <summary>
        /// An item id that is unknown to the catalogue, or that was never given, reads 0 in this
        /// stub, unlike Soomla's StoreInventory, which throws VirtualItemNotFoundException for an
        /// unknown id.
        /// </summary>
        public static int GetItemBalance(string itemId)
        {
            int balance;
            balances.TryGetValue(itemId, out balance);
            return balance;
        }

        /// <summary>For tests: gives an item of the catalogue (a pack gives its currency) and raises the balance event.</summary>
        public static void GiveItem(string itemId, int amount)
        {
            VirtualItem item;
            if (!SoomlaStore.Items.TryGetValue(itemId, out item))
            {
                Debug.LogError("[store] no item " + itemId + " in the catalogue");
                return;
            }
            var pack = item as VirtualCurrencyPack;
            if (pack != null)
            {
                GiveItem(pack.CurrencyItemId, pack.CurrencyAmount * amount);
                return;
            }
            int balance = GetItemBalance(itemId) + amount;
            balances[itemId] = balance;
            if (item is VirtualGood)
                StoreEvents.GoodBalanceChanged((VirtualGood)item, balance, amount);
            else
                StoreEvents.CurrencyBalanceChanged((VirtualCurrency)item, balance, amount);
        }
    }
}
