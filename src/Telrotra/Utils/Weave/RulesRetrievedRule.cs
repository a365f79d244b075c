/*
 * A rule that is always valid, shows as "Retrieve Rules", and on activation does only what the
 * base Rule does.
 */
using Telrotra.Utils.NodeCore;
using UnityEngine;

namespace Telrotra.Utils.Weave
{
    public class RulesRetrievedRule : Rule
    {
        public override bool Valid => true;

        public override string DisplayName => "Retrieve Rules";

        public override void OnActivate()
        {
            base.OnActivate();
        }
    }
}
