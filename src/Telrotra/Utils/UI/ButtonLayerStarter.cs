/*
 * Pushes the serialized state machine layer through an injected layer activator each time the
 * button is clicked. The activator must be injected before the first click.
 */
using Telrotra.Utils.NodeCore;
using Telrotra.Utils.NodeRuntime;
using UnityEngine;
using UnityEngine.UI;

namespace Telrotra.Utils.UI
{
    public class ButtonLayerStarter : MonoBehaviour
    {
        [SerializeField]
        private Button button;

        [SerializeField]
        private StateMachineData popupLayer;

        private ILayerActivator activator;

        private void InjectDependencies(ILayerActivator activator)
        {
            this.activator = activator;
        }

        private void Awake()
        {
            // The listener is added once in Awake, so the button field must be assigned by then.
            button.onClick.AddListener(OnClick);
        }

        protected virtual void OnClick()
        {
            this.activator.PushStateMachine(this.popupLayer, true, true, null, null);
        }
    }
}
