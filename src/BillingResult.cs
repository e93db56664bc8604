// Stand-in for the IAP plug-in's BillingResult (the plug-in is not to be had here); it lives in src
// because it carries the game's GooglePurchaseTemplate.
/// <summary>
/// Outcome of one billing call: the store's status code, its message and, for purchase calls, the purchase.
/// </summary>
public class BillingResult
{
	public int status;
	public string message;
	public GooglePurchaseTemplate purchase;

	public BillingResult(int status, string message) : this(status, message, null) { }

	public BillingResult(int status, string message, GooglePurchaseTemplate purchase)
	{
		this.status = status;
		this.message = message;
		this.purchase = purchase;
	}

	public bool isSuccess
	{
		get { return status == CLBillingResponseCodes.BILLING_RESPONSE_RESULT_OK; }
	}
}
