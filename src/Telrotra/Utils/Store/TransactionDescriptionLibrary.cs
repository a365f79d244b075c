/*
 * Maps transaction identifiers to sprites through a ScriptableObject asset. The factory loads that
 * asset from Resources under the name "TransactionDescriptionLibrary" and throws if none is found,
 * so a missing asset stops construction. GetSprite searches the serialized entries by identifier;
 * when none matches it logs an error and returns null.
 */
using System;
using System.Linq;
using Telrotra.Utils.Injection;
using Telrotra.Utils.Logging;
using Telrotra.Utils.Services;
using UnityEngine;

namespace Telrotra.Utils.Store
{
    public class TransactionDescriptionLibrary : ScriptableObject, IService
    {
        [SerializeField] private TransactionDescriptionSettings[] transactionDescriptions;

        public Sprite GetSprite(Transaction transaction)
        {
            return GetTransactionDescriptionSettings(transaction)?.TransactionSprite;
        }

        private TransactionDescriptionSettings GetTransactionDescriptionSettings(Transaction transaction)
        {
            // Identifiers are compared by exact string equality. If several entries share an
            // identifier, the first one in the array wins.
            var transactions =
                transactionDescriptions.Where(t => t.Identifier == transaction.Identifier);
            if (transactions.Count() > 0)
            {
                return transactions.FirstOrDefault();
            }
            LogUtil.Error("[Monetization]", this, $"Could not find description for transaction with id: {transaction.Identifier}");
            return null;
        }
    }

    public class TransactionDescriptionLibraryServiceFactory : IServiceFactory<TransactionDescriptionLibrary>
    {
        public TransactionDescriptionLibrary Construct(IDependencyInjector serviceLocator)
        {
            // Resources.Load returns null when no asset of that name and type exists, and that
            // null becomes the exception below.
            var settings = Resources.Load("TransactionDescriptionLibrary", typeof(TransactionDescriptionLibrary)) as TransactionDescriptionLibrary;
            if (settings == null)
            {
                throw new Exception("Cant find a 'TransactionDescriptionLibrary' in a resources folder");
            }
            return settings;
        }
    }

    [Serializable]
    public class TransactionDescriptionSettings
    {
        [SerializeField] private string identifier;
        [SerializeField] private Sprite sprite;

        public string Identifier => identifier;
        public Sprite TransactionSprite => sprite;
    }
}
