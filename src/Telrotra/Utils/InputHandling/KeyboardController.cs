/*
 * Exposes seven keyboard keys as Button interactables that poll Unity's Input.GetKey, which is
 * true while the key is held. The constructor builds each Button from the configuration found by
 * its ButtonId, which makes RegisteredInputInteractables build its list on first read. It then
 * registers the Buttons with the base class so BaseInputModule updates them every frame. The
 * keyboard always reports itself connected.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Telrotra.Utils.InputHandling
{
    public class KeyboardController : BaseController
    {
        /// <summary>
        /// Values after Escape are implicit and continue the count: W = 3, A = 4, S = 5, D = 6,
        /// LeftControl = 7. These bytes are the IDs used for lookups and duplicate checks, so
        /// reordering the enum changes them.
        /// </summary>
        public enum ButtonId : byte
        {
            None = 0,
            Space = 1,
            Escape = 2,
            W,
            A,
            S,
            D,
            LeftControl,
        }
        
        private List<IInputInteractableConfiguration> registeredInputInteractables;
        public override IEnumerable<IInputInteractableConfiguration> RegisteredInputInteractables
        {
            get
            {
                // Built once on first read and cached. Every ButtonId except None has an entry,
                // and the list order has no effect because lookups go by ID.
                if (registeredInputInteractables != null)
                {
                    return registeredInputInteractables;
                }

                registeredInputInteractables = new List<IInputInteractableConfiguration>();
                registeredInputInteractables.Add(new InputInteractableConfiguration<Button>(ButtonId.Escape.ToString(), (byte) ButtonId.Escape));
                registeredInputInteractables.Add(new InputInteractableConfiguration<Button>(ButtonId.Space.ToString(), (byte) ButtonId.Space));
                registeredInputInteractables.Add(new InputInteractableConfiguration<Button>(ButtonId.LeftControl.ToString(), (byte) ButtonId.LeftControl));
                registeredInputInteractables.Add(new InputInteractableConfiguration<Button>(ButtonId.W.ToString(), (byte) ButtonId.W));
                registeredInputInteractables.Add(new InputInteractableConfiguration<Button>(ButtonId.A.ToString(), (byte) ButtonId.A));
                registeredInputInteractables.Add(new InputInteractableConfiguration<Button>(ButtonId.S.ToString(), (byte) ButtonId.S));
                registeredInputInteractables.Add(new InputInteractableConfiguration<Button>(ButtonId.D.ToString(), (byte) ButtonId.D));
                return registeredInputInteractables;
            }
        }
        
        public Button Escape { get; private set; }
        
        public Button Space { get; private set; }

        public Button LeftControl { get; private set; }
        
        public Button W { get; private set; }
        public Button A { get; private set; }
        public Button S { get; private set; }
        public Button D { get; private set; }
        
        public override bool IsConnected { get { return true; } }

        public KeyboardController()
        {
            // Each configuration is looked up by the same ID cast to byte; a ButtonId with no
            // entry in RegisteredInputInteractables would get null here.
            Escape = new Button(GetConfigurationForID((byte) ButtonId.Escape), () => Input.GetKey(KeyCode.Escape));
            Space = new Button(GetConfigurationForID((byte) ButtonId.Space), () => Input.GetKey(KeyCode.Space));

            W = new Button(GetConfigurationForID((byte) ButtonId.W), () => Input.GetKey(KeyCode.W));
            A = new Button(GetConfigurationForID((byte) ButtonId.A), () => Input.GetKey(KeyCode.A));
            S = new Button(GetConfigurationForID((byte) ButtonId.S), () => Input.GetKey(KeyCode.S));
            D = new Button(GetConfigurationForID((byte) ButtonId.D), () => Input.GetKey(KeyCode.D));
            LeftControl = new Button(GetConfigurationForID((byte) ButtonId.LeftControl), () => Input.GetKey(KeyCode.LeftControl));
            
            // Registration order sets the order in which UpdateInteractables updates the Buttons,
            // not their IDs.
            RegisterInteractable(Escape);
            RegisterInteractable(Space);
            
            RegisterInteractable(W);
            RegisterInteractable(A);
            RegisterInteractable(S);
            RegisterInteractable(D);
            RegisterInteractable(LeftControl);
        }
    }
}
