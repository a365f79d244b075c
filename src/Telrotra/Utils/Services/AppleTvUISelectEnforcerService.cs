/*
 * Keeps the UI focused by restoring a selection every frame: a per-frame update hook checks the
 * current EventSystem and, when nothing is selected, removes destroyed entries from
 * ValidSelectableButtons and selects the last remaining one. Entering a flow state clears the
 * selection, so the next update selects from the list again.
 */
using System.Collections.Generic;
using System.Linq;
using Telrotra.Utils.Events;
using Telrotra.Utils.Flow;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Telrotra.Utils.Services
{
    /// <summary>
    /// Keeps a UI element selected whenever nothing is selected
    /// </summary>
    public class AppleTvUISelectEnforcerService : IService
    {
        public List<Selectable> ValidSelectableButtons { get; set; }

        public AppleTvUISelectEnforcerService(IEventDispatcher eventChannel, ICallbackService unityCallbackService)
        {
            ValidSelectableButtons = new List<Selectable>();
            eventChannel.Subscribe<OnStateEnteredEvent>(OnStateEntered);
            unityCallbackService.UpdateEvent += Update;
        }

        private void OnStateEntered(OnStateEnteredEvent onStateEnteredEvent)
        {
            // Clearing here makes the next Update find no selection and select whatever is at the
            // end of the list at that moment.
            if (EventSystem.current != null) EventSystem.current.SetSelectedGameObject(null);
        }

        private void OnStateExited(OnStateEnteredEvent onStateEnteredEvent)
        {
            if (EventSystem.current != null) EventSystem.current.SetSelectedGameObject(null);
        }
        
        private void Update()
        {
            // Nothing happens while something is already selected or no EventSystem exists.
            if (EventSystem.current == null || EventSystem.current.currentSelectedGameObject != null) return;
            
            // ToArray takes a snapshot first, because removing from the list while the live Where
            // query enumerates it would throw; Unity's == also treats destroyed Selectables as
            // null, so those are removed too.
            foreach (var invalidSelectable in ValidSelectableButtons.Where(elem => elem == null)
                .ToArray())
                ValidSelectableButtons.Remove(invalidSelectable);

            // The last element wins: with [A, B, C], C is selected; if C was destroyed, B is
            // selected. An empty list sets the selection back to null.
            var newCount = ValidSelectableButtons.Count;
            if (newCount > 0)
                EventSystem.current.SetSelectedGameObject(ValidSelectableButtons[newCount - 1]
                    .gameObject);
            else
                EventSystem.current.SetSelectedGameObject(null);
        }
    }
}
