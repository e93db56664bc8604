using UnityEngine;
//
// Class: CLBillingResponseCodes
// Purpose: This file contains the list of the response codes from the
// CLBilling package.
	public class CLBillingResponseCodes
	{
		public const int BILLING_RESPONSE_RESULT_OK = 0;
		/// <summary>
		/// The cancel code is kept apart from 0, which means success.
		/// </summary>
		public const int BILLING_RESPONSE_RESULT_USER_CANCELED = 9999;
	}
