using System;
using System.Linq;
using System.Collections;
using System.Collections.Generic;

using UnityEngine;

using Telrotra.Utils.Events;
using Telrotra.Utils.Data;
using Telrotra.Utils.ErrorHandling;
using Telrotra.Utils.Store.Errors;
using Telrotra.Utils.Store.IAP;
using Telrotra.Utils.Services;
using Telrotra.Utils.Injection;
using Telrotra.Utils.Server;

namespace Telrotra.Utils.Store
{
	/// <summary>
	/// Wallet class designed to handle the money a user has for the game, as well as the items a user has purchased
	/// </summary>
	public class Wallet : Inventory, IService
	{
		/// <summary>
		/// Key for the saved instance containers. The constructor reads it and
		/// AttemptBuyNewInstance writes it, so both must use the same name.
		/// </summary>
		private const string INSTANCE_DATA_NAME = "instanceData";

		//-----------DATA-------------
		//store the data used by the wallet and the transactions it performs.
		private DataContainer[] instanceData;
		//-------Services-------
		private GlobalEvents globalEvents;
		//coroutine service for doing the basic corotouine stuff
		private ICoroutineService coroutineService;
		private IPingServer pingServer;
		private IAPService iapService;
		//------------------------ 

		//reference to the walletData that stores the commodities and the commodity quantities
		protected IDataContainer walletData;
		//reference to the local data
		private LocalDataManager localDataManager;

		//current transaction being dealt with
		private Transaction currentTransaction = null;
		//List of instances by commodity identifier
		private Dictionary<string, List<CommodityInstance>> instances = new Dictionary<string, List<CommodityInstance>>();

		/// <summary>
		/// Saved instance containers are rebuilt into instances. Each one's transaction is found in
		/// the catalog by its commodity identifier.
		/// </summary>
		public Wallet(ICoroutineService coroutineService, GlobalEvents globalEvents, IDataContainer walletData, LocalDataManager localDataManager, IPingServer pingServer, IAPService iapService, CatalogService catalog) : base(localDataManager,walletData)
		{
			//initialize variables
			this.globalEvents = globalEvents;
			this.walletData = walletData;
			this.coroutineService = coroutineService;
			this.pingServer = pingServer;
			this.iapService = iapService;
			this.localDataManager = localDataManager;
			//lets load up instance data.
			this.instanceData = walletData.GetDataContainerArray(INSTANCE_DATA_NAME, new DataContainer[0]);
			//foreach datacontainer in the inventory of _walletData
			foreach(DataContainer d in instanceData)
			{
				//create a new commodity isntance for the datacontainer, store in ci
				CommodityInstance ci = new CommodityInstance(catalog.FindTransactionByIdentfier(CommodityInstance.GetCommodityIdentifier(d)), localDataManager, d);	
				//make sure an entry of that type exists for the instance.
				EnsureInstance(ci.CommodityType.Identifier);
				//add the commodity instance to the dictionary keyed by commodity identifier
				instances[ci.CommodityType.Identifier].Add(ci);
			}
		}

		/// <summary>
		/// Checks if transaction can be performed.
		/// If the transaction is instanced, it will return false and a new IsInstanced error
		/// </summary>
		/// <returns><c>true</c> if this instance can perform the specified transaction; otherwise, <c>false</c>.</returns>
		/// <param name="transaction">Transaction.</param>
		public TransactionResult CheckCanPerform(Transaction transaction)
		{
			TransactionResult result = new TransactionResult();
            // Errors are collected rather than returned early. An instanced transaction still gets
            // its requirements checked, so the caller sees every reason at once.
            if (transaction.IsInstanced)
            {
				result.AddErrorObject(new IsInstancedError(transaction.Identifier));
            }
			result.Aggregate(CheckRequirements(this, transaction));
			return result;
		}

		/// <summary>
		/// Attempts to perform the transaction.  If the transaction is instanced, it will do a callback with new IsInstanced error.  Use AttemptBuyNewInstance if you want to perform an instanced transaction.
		/// </summary>
		/// <returns><c>true</c>, if perform was attempted, <c>false</c> otherwise.</returns>
		/// <param name="transaction">Transaction.</param>
		/// <param name="callback">Callback.</param>
		/// <param name="save">If set to <c>true</c> save.</param>
		public YieldInstruction AttemptPerform(Transaction transaction, Action<Inventory, Transaction, TransactionResult> callback, bool save = true)
		{
			TransactionResult result = new TransactionResult();
            //if the transactino is instanced, return an error cause it can't be performed.
            if (transaction.IsInstanced)
            {
				result.AddErrorObject(new IsInstancedError(transaction.Identifier));
				// On this path the callback runs synchronously and null is returned. A caller
				// yielding on the result resumes after one frame.
				callback(this, transaction, result);
                return null;
            }
			//Perform the transaction
			return coroutineService.StartCoroutine(AttemptPerform(this, transaction, callback, callback, save), this, "");
		}
		/// <summary>
		/// Checks if the transaction can buy new instance - if the transaction is not instanced, it will add a notinstanced error and return
		/// </summary>
		/// <returns>The can buy new instance.</returns>
		/// <param name="transaction">Transaction.</param>
        public TransactionResult CheckCanBuyNewInstance(Transaction transaction)
        {
			TransactionResult result = new TransactionResult();
            if (!transaction.IsInstanced)
            {
				result.AddErrorObject(new IsNotInstancedError(transaction.Identifier));
            }
			result.Aggregate(CheckRequirements(this, transaction));
			return result;
        }
		/// <summary>
		/// Attempts the purchase a new instance - does a callback with instancenotvalid error if the transaction is not instanced.
		/// </summary>
		/// <returns><c>true</c>, if buy new instance was attempted, <c>false</c> otherwise.</returns>
		/// <param name="transaction">Transaction.</param>
		/// <param name="callback">Callback.</param>
		/// <param name="save">If set to <c>true</c> save.</param>
        public YieldInstruction AttemptBuyNewInstance(Transaction transaction, Action<Inventory, Transaction, TransactionResult> callback, bool save = true)
        {
			TransactionResult errors = new TransactionResult();
            //if the transaction is not instanced, return an error cause it can't be bought
            if (!transaction.IsInstanced)
            {
				errors.AddErrorObject(new IsNotInstancedError(transaction.Identifier));
				callback(this, transaction, errors);
                return null;
            }
            //Create a new commodity instance to emulate performing the transaction on, but don't save the commodity instance yet.
            CommodityInstance ci = new CommodityInstance(transaction, new CommodityType(transaction.Identifier), this.localDataManager, new DataContainer());
			//Perform the transaction on th new instance fo commodity
			return coroutineService.StartCoroutine(AttemptPerform(ci, transaction, (Inventory inv, Transaction trans, TransactionResult err) =>
			{
				//if we don;'t have any errors...
				if (!err.HasErrors)
				{
					//...resize to add another datacontainer...
					Array.Resize(ref this.instanceData, this.instanceData.Length + 1);
					//..and set the new entry to the instance data container
					this.instanceData[this.instanceData.Length - 1] = ci.Data;
					//Set the instance data in the wallet data.
					this.walletData.Set(INSTANCE_DATA_NAME, this.instanceData);
					//just in case, ensure that there's an entry
					EnsureInstance(ci.CommodityType.Identifier);
					//add in the commodity instance to the master list.
					this.instances[ci.CommodityType.Identifier].Add(ci);
					// Saving happens after the instance is recorded, so the saved data already
					// contains it.
					if (save)
					{
						localDataManager.Save();
					}
				}
				// The caller's callback runs last, after the bookkeeping and the save.
				callback(inv, trans, err);
			}, callback), this, "");
						
        }

		/// <summary>
		/// Checks if can upgrade instance.  If the instance is not instanced, or the instance passed is not the type of transaction, this check will fail.
		/// </summary>
		/// <returns><c>true</c> if this instance can upgrade instance the specified transaction instance; otherwise, <c>false</c>.</returns>
		/// <param name="transaction">Transaction.</param>
		/// <param name="instance">Instance.</param>
		public TransactionResult CheckCanUpgradeInstance(Transaction transaction, CommodityInstance instance)
		{
			TransactionResult result = new TransactionResult();
            //check if the transaction is not instanced, return not instance error
            if (!transaction.IsInstanced)
            {
				result.AddErrorObject(new IsNotInstancedError(transaction.Identifier));
            }
            //check if the transaction identifier and the instance type identifier do not match, return transactino instance mismatch error
            if (transaction.Identifier != instance.CommodityType.Identifier)
            {
				// The mismatch check runs even when the first check failed, so both errors can
				// appear together.
				result.AddErrorObject(new InstanceTypeMismatchError(transaction.Identifier, instance.CommodityType.Identifier));
            }
            //check the requirements of the transaction being performed on the instance
			result.Aggregate(CheckRequirements(instance, transaction));
			return result;
		}
		/// <summary>
		/// Attempts to upgrade a instance.  Will do a callback with various errors if the transaction is not instanced, or the type is mismatched.
		/// </summary>
		/// <returns><c>true</c>, if upgrade instance was attempted, <c>false</c> otherwise.</returns>
		/// <param name="transaction">Transaction.</param>
		/// <param name="instance">Instance.</param>
		/// <param name="callback">Callback.</param>
		/// <param name="save">If set to <c>true</c> save.</param>
		public YieldInstruction AttemptUpgradeInstance(Transaction transaction, CommodityInstance instance, Action<Inventory, Transaction, TransactionResult> callback, bool save = true)
		{
            //make sure we got some sane inputs here
            if(transaction == null)
            {
                // Unlike the other attempt methods, this one rejects null arguments before doing
                // anything.
                throw new ArgumentNullException("transaction");
            }
            if(instance == null)
            {
                throw new ArgumentNullException("instance");
            }
            TransactionResult errors = new TransactionResult();
            //check if the transaction is not instanced, return not instance error
            if (!transaction.IsInstanced)
            {
				errors.AddErrorObject(new IsNotInstancedError(transaction.Identifier));
				// The callback receives the instance as the inventory, not the wallet.
				callback(instance, transaction, errors);
                return null;
            }
            //check if the transaction identifier and the instance type identifier do not match, return transactino instance mismatch error
            if (transaction.Identifier != instance.CommodityType.Identifier)
            {
				errors.AddErrorObject(new InstanceTypeMismatchError(transaction.Identifier, instance.CommodityType.Identifier));
				callback(instance, transaction, errors);
                return null;
            }
			return coroutineService.StartCoroutine(AttemptPerform(instance, transaction, callback, callback, save), this, "");
		}
		/// <summary>
		/// Attempt to find a CommodityInstance by their unique identifier
		/// </summary>
		/// <returns>The commodity instance by I.</returns>
		/// <param name="uniqueIdentifier">Unique identifier.</param>
		public CommodityInstance GetCommodityInstanceByID(string uniqueIdentifier)
		{
			//loop through all the instances by commodity type.
			foreach(KeyValuePair<string, List<CommodityInstance>> kv in instances)
			{
				//loop through all instances of the type.
				foreach(CommodityInstance ci in kv.Value)
				{
					//if the unique identifier matches the guid of the instance then
					if(ci.InstanceIdentifier == uniqueIdentifier)
					{
						//return reference to the commodity instance
						return ci;
					}
				}
			}
			//we have not gotten a reference, so return null
			return null;
		}
		/// <summary>
		/// Gets the list of commodity instances that match the commodity type identifer passed in.
		/// </summary>
		/// <returns>The commodity instances by type.</returns>
		/// <param name="commodityIdentifier">Commodity identifier.</param>
		public List<CommodityInstance> GetCommodityInstancesByType(string commodityIdentifier)
		{
			//ensure there's an instance type by that identifier in our dictionary, so we don't get a null reference
			EnsureInstance(commodityIdentifier);
			//return a list of the instances by the commodity identifier
			return instances[commodityIdentifier];
		}
		/// <summary>
		/// Gets the commodity instances by tag - getting all instances that have that tag.
		/// </summary>
		/// <returns>The commodity instances by tag.</returns>
		/// <param name="tag">Tag.</param>
		public List<CommodityInstance> GetCommodityInstancesByTag(Tag tag)
		{
			//list of instances
			List<CommodityInstance> instances = new List<CommodityInstance>();
			//get all the instances, match up tags
			foreach(KeyValuePair<string, List<CommodityInstance>> kv in this.instances)
			{
				//if the commodityidentifier has the tag.
				if(new CommodityType(kv.Key).HasTag(tag))
				{
					//add all the instances.
					instances.AddRange(kv.Value);
				}
			}
			//return the instances list
			return instances;
		}
			
		/// <summary>
		/// Takes all from inventory, performing instanced purchases as they're found
		/// </summary>
		/// <param name="inv">Inv.</param>
		public override void TakeAllFromInventory(Inventory inv)
		{
			// The base transfer runs first. Afterwards each instanced transaction with no existing
			// instance is bought once.
			base.TakeAllFromInventory(inv);
			List<Transaction> toBuy = new List<Transaction>();
			//foreach instancedTransaction
			foreach(Transaction t in instancedTransactions)
			{
				//if we don't have any instances based on the transaction
				if(GetCommodityInstancesByType(t.Identifier).Count == 0)
				{
					toBuy.Add(t);
				}
			}
			coroutineService.StartCoroutine(BuyInstancesInTurn(toBuy), this, "");
		}

		/// <summary>
		/// Buys a new instance for each transaction, one after another.
		/// </summary>
		/// <param name="transactions">Transactions.</param>
		private IEnumerator BuyInstancesInTurn(List<Transaction> transactions)
		{
			foreach(Transaction t in transactions)
			{
				// The result is discarded, so a failure shows only through the global events
				// raised during the attempt.
				yield return AttemptBuyNewInstance(t, (Inventory inv2, Transaction ct, TransactionResult tr) =>
				{

				});
			}
		}

		/// <summary>
		/// Private function - intended to make sure that a Commodity instance entry exists in the dictionary, if not, create an entry
		/// </summary>
		/// <param name="identifier">Identifier.</param>
		private void EnsureInstance(string identifier)
		{
			//if the instances dictionary doesn't have a commodity instance type
			if(!instances.ContainsKey(identifier))
			{
				//create a new entry
				instances.Add(identifier, new List<CommodityInstance>());
			}
		}
		/// <summary>
		/// Checks the requirements for a transaction on an inventory.
		/// </summary>
		/// <param name="context">Context.</param>
		/// <param name="transaction">Transaction.</param>
		private TransactionResult CheckRequirements(Inventory context, Transaction transaction)
		{
			TransactionResult result = new TransactionResult();
            //go through all the requirements, checking which checker should handle the requirement
            foreach (IRequirement r in transaction.GetRequirements(context))
            {
				// Only these three requirement types are checked. Any other type adds no error.
				if (r is CommodityRequirement)
				{
					CommodityRequirementChecker crc = new CommodityRequirementChecker(this);
					result.Aggregate(crc.PerformCheck(r as CommodityRequirement));
				}
				else if (r is IAPRequirement)
				{
                    //-------- Create IAP requirement checker 
                    IAPRequirementChecker iapChecker = new IAPRequirementChecker(iapService, pingServer);
					result.Aggregate(iapChecker.PerformCheck(r as IAPRequirement));
				}
                else if(r is MaxTierRequirement)
                {
                    //perform max tier requiremetn check for the transaction
                    MaxTierRequirementChecker mrc = new MaxTierRequirementChecker();
					result.Aggregate(mrc.PerformCheck(r as MaxTierRequirement));
                }


			}
			return result;
		}

		/// <summary>
		/// Iterator - performs a transaction onto an inventory (with errors)
		/// </summary>
		/// <returns>The perform.</returns>
		/// <param name="context">Context.</param>
		/// <param name="transaction">Transaction.</param>
		/// <param name="callback">Callback.</param>
		private IEnumerator AttemptPerform(Inventory context, Transaction transaction, Action<Inventory, Transaction, TransactionResult> callback, Action<Inventory, Transaction, TransactionResult> userCallback, bool save = true)
		{
			TransactionResult errorData = new TransactionResult();
            //only perform a transaction if there is not another transaction allowed.
            if (this.currentTransaction != null)
            {
				errorData.AddErrorObject(new MultipleTransactionsError(currentTransaction, transaction));
				callback(context, transaction, errorData);
            }
            else
            {
                //assign the current transaction to the transaction being processed.
                this.currentTransaction = transaction;
                //check the requrements for the transaction
				errorData.Aggregate(CheckRequirements(context, transaction));
                //if we don't meet the requirements...
                if (errorData.HasErrors)
                {
					// Both events are raised before currentTransaction is cleared and the callback
					// runs.
					globalEvents.Invoke(new Telrotra.Utils.ErrorHandling.ErrorEvent(errorData));
					globalEvents.Invoke(new TransactionFailedEvent(context, transaction, errorData, userCallback, null));
                    //...unassign the current transaction...
                    this.currentTransaction = null;
                    //...and return the error
					callback(context, transaction, errorData);
                }
                else
                {
                    //get the next buyable tier..
                    Tier tier = transaction.GetCurrentBuyableTier(context);
                    //...make sure we actually got a tier...
                    if (tier == null)
                    {
						errorData.AddErrorObject(new NoMoreTierError(context, transaction));
                        //...unassign the current transaction...
                        this.currentTransaction = null;
						//...and return the error
						callback(context, transaction, errorData);
                    }
                    else
                    {
                        //go through each cost...
                        foreach (ICost c in tier.GetCosts())
                        {
                            // Each payment is awaited in turn and its errors are gathered. The
                            // loop does not stop when one payment reports an error.
                            yield return PayCost(context, c, tier, (TransactionResult err) =>
                            {
								errorData.Aggregate(err);
                            });
                        }

                        if (errorData.HasErrors)
                        {
							globalEvents.Invoke(new Telrotra.Utils.ErrorHandling.ErrorEvent(errorData));
							globalEvents.Invoke(new TransactionFailedEvent(context, transaction, errorData, userCallback, null));
							//...unassign the current transaction...
							this.currentTransaction = null;
							//...and return the error
							callback(context, transaction, errorData);
                        }
                        else
                        {
                            //Transaction was successful, so log the transaction
                            context.LogTransaction(transaction.Identifier);
                            ReceiveBenefits(context, tier);
                            globalEvents.Invoke(new TransactionSuccesfulEvent(context, transaction, errorData));
                            if(save)
                            {
                                localDataManager.Save();
                            }
							//...unassign the current transaction...
							this.currentTransaction = null;
							//...and return the callback
							callback(context, transaction, errorData);
                        }

                    }
                }

			}
		}

        /// <summary>
        /// Attempts the pay cost.
		/// </summary>
		/// <returns>yield instruction.</returns>
        /// <param name="context">Context.</param>
        /// <param name="cost">Cost.</param>
        /// <param name="callback">Callback.</param>
        private YieldInstruction PayCost(Inventory context, ICost cost, Tier relatedTier, Action<TransactionResult> callback)
        {
            if (cost is CommodityCost)
            {
                CommodityCost cc = cost as CommodityCost;
                CommodityCostPayer ccp = new CommodityCostPayer(this, relatedTier);
                return ccp.AttemptPayCost(cc, callback);
            }else if (cost is IAPCost)
            {
                //----Perform IAP 
                IAPCostPayer ccp = new IAPCostPayer(coroutineService, iapService);
                return ccp.AttemptPayCost(cost as IAPCost, callback);
            }
			// A cost of any other type is neither paid nor reported. The callback is never
			// invoked, so no error is added.
			return null;
        }

        /// <summary>
        /// Intended to be a private function that gives the benefits to the inventory that was passed in, given the benefits in the transaction tier.
        /// </summary>
        /// <param name="context">Context.</param>
        /// <param name="tier">Tier.</param>
        private void ReceiveBenefits(Inventory context, Tier tier)
        {
            // GetBenefits is enumerated up to three times here.
            if(tier.GetBenefits() == null || tier.GetBenefits().Count() == 0)
            {
                return;
            }
            foreach(CommodityQuantity cq in tier.GetBenefits())
            {
                context.AddCommodityQuantity(cq, tier);
            }
        }

    }

    /// <summary>
    /// Wallet service factory - tells service locator how to initialize the Wallet.
    /// </summary>
    public class WalletServiceFactory : IServiceFactory<Wallet>
    {
        public Wallet Construct(IDependencyInjector serviceLocator)
        {
			CoroutineService cs = serviceLocator.Get<CoroutineService>(null, true);
			GlobalEvents es = serviceLocator.Get<GlobalEvents>(null, true);
            LocalDataManager ldm = serviceLocator.Get<LocalDataManager>(null, true);
            // The wallet's saved data lives in the "wallet" packet of the local data.
            IDataContainer wd = ldm.GetDataPacket("wallet");
			IPingServer ping = serviceLocator.Get<IPingServer>(null, true);
			IAPService iap = serviceLocator.Get<IAPService>(null, true);
			CatalogService cl = serviceLocator.Get<CatalogService>(null, true);
            return new Wallet(cs, es, wd, ldm, ping, iap, cl);
        }
    }
}
