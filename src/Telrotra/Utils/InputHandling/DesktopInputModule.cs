/*
 * Desktop input module whose Initialize connects one MouseController and one KeyboardController;
 * it opts out of automatic activation.
 */
using Telrotra.Utils.Services;
using UnityEngine;

namespace Telrotra.Utils.InputHandling
{
    public class DesktopInputModule : BaseInputModule<IController>
    {
        public override bool AllowAutomaticActivation { get { return false; } }
        
        public bool FollowMouseCursor { get; set; }

        public DesktopInputModule(ICallbackService callbackService) : base(callbackService)
        {
        }

        /// <summary>
        /// Until this runs the controller list is empty, so CanBeActivated stays false.
        /// </summary>
        public override void Initialize()
        {
            // Supports Mouse, Keyboard
            ConnectController(new MouseController());
            ConnectController(new KeyboardController());
        }
    }
}
