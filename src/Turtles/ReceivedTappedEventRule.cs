/*
 * Rule that becomes valid once a tap reports the configured consumable while the rule is active.
 * It listens to the tappable's tap event only between OnActivate and OnDeactivate. valid is never
 * set back to false, so the rule stays valid after the first match.
 */
using UnityEngine;
using Telrotra.Utils.NodeCore;
using Telrotra.Utils.Injection;

namespace Turtles
{
    public class ReceivedTappedEventRule : Rule
    {
        [SerializeField]
        private Consumable dispensableItem;

        private bool valid;
        private TappableInfo tappableInfo;

        public override bool Valid
        { 
            get { return valid; } 
        }    

        public void InjectDependencies(TappableInfo tappableInfo)
        {
            this.tappableInfo = tappableInfo;
        }


        public override void OnActivate()
        {
            base.OnActivate();
            tappableInfo.TappedEvent += OnTappedEvent;
        }

        public override void OnDeactivate()
        {
            base.OnDeactivate();
            tappableInfo.TappedEvent -= OnTappedEvent;
        }

        private void OnTappedEvent(Vector3 tappedPoint, Consumable consumable, string identifier, string animationTrigger)
        {
            // The comparison is by reference to the serialized Consumable.
            if(consumable == dispensableItem)
            {
                valid = true;
            }
        }
    }
}
