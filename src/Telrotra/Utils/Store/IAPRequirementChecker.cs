/*
 * Checks an in-app purchase requirement by asking the IAP service whether purchases are available,
 * and adds an IAPUnavailableError to the result when they are not.
 */
using System;
using Telrotra.Utils.Server;
using Telrotra.Utils.Store.IAP;
using UnityEngine;
using Telrotra.Utils.Logging;
using Telrotra.Utils.Store.Errors;

namespace Telrotra.Utils.Store
{
    public class IAPRequirementChecker : IRequirementChecker<IAPRequirement>
    {
        IPingServer pingServer;
        private IAPService iapService;

        /// <summary>
        /// Both arguments must be non-null, or the constructor throws ArgumentNullException before
        /// any field is set.
        /// </summary>
        public IAPRequirementChecker(IAPService iapWrapper, IPingServer pingServer)
        {
            if (pingServer == null)
                throw new ArgumentNullException("pingServer cannot be null.");

            if (iapWrapper == null)
                throw new ArgumentNullException("iapWrapper cannot be null.");

            this.iapService = iapWrapper;
        }

        public TransactionResult PerformCheck(IAPRequirement requirement)
        {
            var result = new TransactionResult();
            
            if (!iapService.IAPAvailable)
                result.AddErrorObject(new IAPUnavailableError());

            return result;
        }
    }
}
