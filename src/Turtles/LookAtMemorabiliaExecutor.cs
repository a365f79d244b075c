/*
 * Keeps track of which memorabilia the player is looking at. Each update keeps the customizables
 * whose mesh or wrapping mesh is visible and whose position projects inside the screen minus a
 * margin. It then compares that list with the previous frame's list to call ViewEnter on newly
 * seen items and ViewExit on items that left. The margins are capped at half the screen size when
 * dependencies are injected.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Telrotra.Utils.Actors;
using Telrotra.Utils.Injection;

namespace Turtles
{
    public class LookAtMemorabiliaExecutor : Executor, IDisposable
    {
        /// <summary>
        /// Pixel margins taken from each screen edge; the centre of an item must fall strictly
        /// inside the rectangle they leave.
        /// </summary>
        [SerializeField] int xActivationBoundInPixels;
        [SerializeField] int yActivationBoundInPixels;

        List<HangoutCustomizable> memorabiliaPreviouslyInView = new List<HangoutCustomizable>();

        CustomizableHangoutService customizableHangoutService;
        Camera cameraComponent;

        public void InjectDependencies(CustomizableHangoutService customizableHangoutService, [InjectionIdentifier("GRAPHIC")] GameObject graphic)
        {
            cameraComponent = graphic.GetComponentInChildren<Camera>();
            this.customizableHangoutService = customizableHangoutService;

            // Clamped once at injection against the screen size at that moment; a 700 pixel margin
            // on a 1080 pixel wide screen becomes 540.
            if(xActivationBoundInPixels > Screen.width / 2)
            {
                Debug.LogWarning("xActionBoundInPixels is larger than half the screen width");
                xActivationBoundInPixels = Screen.width / 2;
            }
            if (yActivationBoundInPixels > Screen.height / 2)
            {
                Debug.LogWarning("yActivationBoundInPixels is larger than half the screen height");
                yActivationBoundInPixels = Screen.height / 2;
            }
        }

        public void Dispose()
        {
            
        }

        public void UpdateMemorabiliaInView()
        {
            List<HangoutCustomizable> allMemorabilia = customizableHangoutService.GetAllCustomizables();
            List<HangoutCustomizable> memorabiliaInView = GetMemorabiliaInView(allMemorabilia);
            ActivateMemorabiliaState(memorabiliaInView);

            // This frame's list becomes the baseline for the next comparison, so each item gets
            // one enter and one exit per visit.
            memorabiliaPreviouslyInView = memorabiliaInView;
        }

        List<HangoutCustomizable> GetMemorabiliaInView(List<HangoutCustomizable> allMemorabilia)
        {
            List<HangoutCustomizable> memorabiliaInView = new List<HangoutCustomizable>();

            foreach (HangoutCustomizable memorabilia in allMemorabilia)
            {
                // Renderer.isVisible is true when any camera renders the mesh, so the projected
                // position check below still decides whether the item counts.
                if ((memorabilia.MeshRenderer != null && memorabilia.MeshRenderer.isVisible) || 
                    (memorabilia.WrappingMeshRenderer != null && memorabilia.WrappingMeshRenderer.isVisible))
                {
                    if (CheckMemorabiliaInViewBounds(memorabilia))
                        memorabiliaInView.Add(memorabilia);
                }
            }

            return memorabiliaInView;
        }

        bool CheckMemorabiliaInViewBounds(HangoutCustomizable memorabilia)
        {
            // The depth component is dropped by the cast, and only the object's pivot position is
            // tested, not its bounds.
            Vector2 screenSpacePos = (Vector2)cameraComponent.WorldToScreenPoint(memorabilia.transform.position);

            //Checks if the memorabilia falls within the specified bounds
            if (screenSpacePos.x > xActivationBoundInPixels && screenSpacePos.x < Screen.width - xActivationBoundInPixels
                && screenSpacePos.y > yActivationBoundInPixels && screenSpacePos.y < Screen.height - yActivationBoundInPixels)
            {
                return true;
            }
            return false;
        }

        //Procs the correct transition states on the memorabilia
        void ActivateMemorabiliaState(List<HangoutCustomizable> memorabiliaInView)
        {
            foreach (HangoutCustomizable memorabilia in memorabiliaInView)
            {
                if (!memorabiliaPreviouslyInView.Contains(memorabilia))
                {
                    //Was invisible but now becomes visible -- proc activate
                    memorabilia.ViewEnter();
                }
            }

            foreach (HangoutCustomizable memorabilia in memorabiliaPreviouslyInView)
            {
                if (!memorabiliaInView.Contains(memorabilia))
                {
                    //Was visible but now becomes invisible -- proc deactivate
                    memorabilia.ViewExit();
                }
            }
        }
    }
}
