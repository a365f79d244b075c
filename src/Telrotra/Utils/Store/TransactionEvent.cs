using Telrotra.Utils.Data;
using UnityEngine;
using Telrotra.Utils.Events;

namespace Telrotra.Utils.Store
{
	/// <summary>
	/// This class can be extended by any class that should expose events that coincide with a transaction.
	/// It provides easy accessors to the currently related transaction and inventory instance.
	/// </summary>
	public class TransactionEvent : IEvent
	{
		/// <summary>
		/// Both are stored as given. TierIndex and IsIAP are recomputed from them on every read, so
		/// they reflect the inventory when read, not when raised.
		/// </summary>
		public readonly Inventory Context;
		public readonly Transaction Transaction;
		
		/// <summary>
		/// The current tier associated with the current <see cref="Transaction"/> 
		/// and <see cref="Inventory"/>
		/// </summary>
		public int TierIndex { get { return Transaction.GetTierIndex(Context); } }

		/// <summary>
		/// Returns whether the current transaction is set to IAP type.
		/// </summary>
		public bool IsIAP { get { return Transaction.IsIAP(Context); } }

		public TransactionEvent(Inventory context, Transaction transaction)
		{
			Context = context;
			Transaction = transaction;
        }
	}
}
