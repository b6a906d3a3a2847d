/*
 * Declares only a settable product identifier for an in-app purchase.
 */
namespace FindTheCat.Core.Services
{
	public interface IInAppPurchase
	{
		string ProductId { get; set; }

	}
}
