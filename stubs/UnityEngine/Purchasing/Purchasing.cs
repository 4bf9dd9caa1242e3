// Stand-in for Unity IAP and the app store's billing behind it. Initialize answers with the builder's
// products in the order added, priced from the catalogue the host program sets; a purchase is
// answered unpaid (OnPurchaseFailed) on a later frame. Only a test's own call to CompletePurchase lets
// one through.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.Purchasing
{
	public enum ProductType { Consumable, NonConsumable, Subscription }

	public enum InitializationFailureReason { PurchasingUnavailable, NoProductsAvailable, AppNotKnown }

	public enum PurchaseFailureReason { PurchasingUnavailable, ExistingPurchasePending, ProductUnavailable, SignatureInvalid, UserCancelled, PaymentDeclined, DuplicateTransaction, Unknown }

	public enum PurchaseProcessingResult { Complete, Pending }

	public static class GooglePlay
	{
		public const string Name = "GooglePlay";
	}

	public class IDs : IEnumerable<KeyValuePair<string, string>>
	{
		readonly Dictionary<string, string> ids = new Dictionary<string, string>();

		public void Add(string id, params string[] stores)
		{
			foreach (string store in stores)
			{
				ids[store] = id;
			}
		}

		public IEnumerator<KeyValuePair<string, string>> GetEnumerator() => ids.GetEnumerator();

		IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
	}

	public interface IPurchasingModule { }

	public class StandardPurchasingModule : IPurchasingModule
	{
		public static StandardPurchasingModule Instance() => new StandardPurchasingModule();
	}

	public class ConfigurationBuilder
	{
		internal readonly List<ProductDefinition> products = new List<ProductDefinition>();

		public static ConfigurationBuilder Instance(IPurchasingModule module) => new ConfigurationBuilder();

		public ConfigurationBuilder AddProduct(string id, ProductType type, IDs storeIDs)
		{
			string storeId = storeIDs.Where(p => p.Key == GooglePlay.Name).Select(p => p.Value).FirstOrDefault() ?? id;
			products.Add(new ProductDefinition { id = id, storeSpecificId = storeId, type = type });
			return this;
		}
	}

	public class ProductDefinition
	{
		public string id { get; internal set; }
		public string storeSpecificId { get; internal set; }
		public ProductType type { get; internal set; }
	}

	public class ProductMetadata
	{
		public string localizedPriceString { get; internal set; }
	}

	public class Product
	{
		public ProductDefinition definition { get; internal set; }
		public ProductMetadata metadata { get; internal set; }
		public bool hasReceipt { get; internal set; }
	}

	public class ProductCollection
	{
		public Product[] all { get; internal set; }

		public Product WithStoreSpecificID(string id) => all.FirstOrDefault(p => p.definition.storeSpecificId == id);
	}

	public class PurchaseEventArgs
	{
		public Product purchasedProduct { get; internal set; }
	}

	public interface IStoreController
	{
		ProductCollection products { get; }

		void InitiatePurchase(Product product);
	}

	public interface IStoreExtension { }

	public interface IAppleExtensions : IStoreExtension
	{
		void RestoreTransactions(Action<bool> callback);
	}

	public interface IExtensionProvider
	{
		T GetExtension<T>() where T : IStoreExtension;
	}

	public interface IStoreListener
	{
		void OnInitialized(IStoreController controller, IExtensionProvider extensions);

		void OnInitializeFailed(InitializationFailureReason error);

		PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e);

		void OnPurchaseFailed(Product i, PurchaseFailureReason p);
	}

	public static class UnityPurchasing
	{
		/// <summary>The store's prices by product id, set by the host program.</summary>
		public static readonly Dictionary<string, string> Catalogue = new Dictionary<string, string>();

		static Store store;

		internal static void Reset()
		{
			Catalogue.Clear();
			store = null;
		}

		public static void Initialize(IStoreListener listener, ConfigurationBuilder builder)
		{
			// Here a single product missing from Catalogue fails the whole initialization, while
			// Unity IAP still initializes when some products are available.
			if (builder.products.Any(p => !Catalogue.ContainsKey(p.id)))
			{
				listener.OnInitializeFailed(InitializationFailureReason.NoProductsAvailable);
				return;
			}
			store = new Store(listener, builder.products);
			listener.OnInitialized(store, store);
		}

		/// <summary>A test's own call only: the store takes the payment for a product and hands the purchase
		/// to the listener; a non-consumable then keeps a receipt.</summary>
		public static PurchaseProcessingResult CompletePurchase(string productId)
		{
			Product product = store.products.all.First(p => p.definition.id == productId);
			product.hasReceipt = product.definition.type == ProductType.NonConsumable;
			return store.listener.ProcessPurchase(new PurchaseEventArgs { purchasedProduct = product });
		}

		sealed class Store : IStoreController, IExtensionProvider
		{
			internal readonly IStoreListener listener;

			public Store(IStoreListener listener, IEnumerable<ProductDefinition> definitions)
			{
				this.listener = listener;
				products = new ProductCollection
				{
					all = definitions.Select(d => new Product { definition = d, metadata = new ProductMetadata { localizedPriceString = Catalogue[d.id] } }).ToArray()
				};
			}

			public ProductCollection products { get; }

			public void InitiatePurchase(Product product)
			{
				Host.Print("[store] purchase " + product.definition.id + " " + product.metadata.localizedPriceString + ": not paid");
				Host.Post(() => listener.OnPurchaseFailed(product, PurchaseFailureReason.PaymentDeclined), 0.5f);
			}

			public T GetExtension<T>() where T : IStoreExtension => default;
		}
	}
}

namespace UnityEngine.Purchasing.Security
{
	public class IAPSecurityException : Exception { }
}
