// Stands in for Unity IAP (UnityEngine.Purchasing): the store types ItemManager uses. Nothing here starts a store,
// delivers a product or completes a purchase; the store never pays.
namespace UnityEngine.Purchasing {
	public interface IStoreListener {
		void OnInitialized(IStoreController controller, IExtensionProvider extensions);
		void OnInitializeFailed(InitializationFailureReason error);
		PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e);
		void OnPurchaseFailed(Product product, PurchaseFailureReason reason);
	}

	public interface IStoreController {
		ProductCollection products { get; }
		void InitiatePurchase(string productId);
	}

	public interface IExtensionProvider { }

	public class ProductCollection {
		public Product[] all = new Product[0];
	}

	public class Product {
		public ProductDefinition definition;
		public ProductMetadata metadata;
		public string transactionID;
		public string receipt;
	}

	public class ProductDefinition {
		public string storeSpecificId;
	}

	public class ProductMetadata {
		public decimal localizedPrice;
		public string localizedPriceString;
		public string isoCurrencyCode;
	}

	public class PurchaseEventArgs {
		public Product purchasedProduct;
	}

	public enum PurchaseProcessingResult { Complete }

	public enum PurchaseFailureReason { }

	public enum InitializationFailureReason { }
}
