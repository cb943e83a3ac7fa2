// Stand-in for the engine's purchasing module (not the module itself): the failure reasons, and the
// obfuscator that the store data classes call. That data is hidden on purpose: nothing decodes it here.
using System;

namespace UnityEngine.Purchasing
{
	public enum InitializationFailureReason { }
	public enum PurchaseFailureReason { PaymentDeclined }
}

namespace UnityEngine.Purchasing.Security
{
	public static class Obfuscator
	{
		/// <summary>Receipts are checked only by the store on a device; this refuses.</summary>
		public static byte[] DeObfuscate(byte[] data, int[] order, int key) =>
			throw new NotSupportedException("Receipt data is checked only by the store on a device.");
	}
}
