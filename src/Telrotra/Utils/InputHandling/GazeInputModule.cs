/*
 * Input module holding the single GazeController, which is connected when Initialize runs; the
 * module is excluded from automatic activation.
 */
using Telrotra.Utils.Services;
using UnityEngine;
using UnityEngine.XR;

namespace Telrotra.Utils.InputHandling
{
    public class GazeInputModule : BaseInputModule<GazeController>
    {
        public override bool AllowAutomaticActivation { get { return false; } }

        public GazeInputModule(ICallbackService callbackService) : base(callbackService)
        {
        }

        public override void Initialize()
        {
            ConnectController(new GazeController());
        }
        
        /// <summary>
        /// Empty, so the periodic refresh that BaseInputModule triggers does nothing here.
        /// </summary>
        public override void Refresh()
        {
        }
    }
}
