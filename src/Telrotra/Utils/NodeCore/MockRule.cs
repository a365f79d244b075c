/*
 * A test rule that reports invalid for its first timesToCheckUntilValid reads of Valid and valid
 * on every read after that.
 */
using UnityEngine;

using Telrotra.Utils.NodeCore;

namespace Telrotra.Utils.NodeCore
{
	public class MockRule : Rule
	{
		[SerializeField] private int timesToCheckUntilValid;
		
		private int timesChecked = 0;
		
        public MockRule(int timesToCheckUntilValid)
        {
            this.timesToCheckUntilValid = timesToCheckUntilValid;
        }

        public MockRule()
        {
        }

		public override bool Valid
		{
		    get
		    {
		        // Every read counts, so with 2 the reads yield false, false, then true.
		        timesChecked++;
		        return timesChecked > timesToCheckUntilValid;
		    }
		}
	}
}
