/*
 * State action that registers its tag with the resource service while its state runs and removes
 * it when the state stops. skipIntro sets when registration happens: at will-start when true, at
 * started otherwise.
 */
using Telrotra.Utils.Attributes;
using Telrotra.Utils.NodeCore;
using UnityEngine;

namespace Turtles
{
    public class NufTagAction : StateAction
    {
        [SerializeField]
        [ConstantTag(typeof(string), typeof(NufTags))]
        private string tag = default;

        [SerializeField]
        private bool skipIntro = false;

        NufResourceService nufResourceService;

        public void InjectDependencies(NufResourceService nufResourceService)
        {
            this.nufResourceService = nufResourceService;
        }

        protected override void OnStateWillStart()
        {
            base.OnStateWillStart();

            if (skipIntro)
                nufResourceService.RegisterTag(tag, this);
        }

        protected override void OnStateStarted()
        {
            base.OnStateStarted();

            if (!skipIntro)
                nufResourceService.RegisterTag(tag, this);
        }

        protected override void OnStateStopped()
        {
            base.OnStateStopped();

            // Removes one occurrence of this action from every tag and resource it was registered
            // under, so the tag disappears unless another context still holds it.
            nufResourceService.RemoveContext(this);
        }

    }
}
