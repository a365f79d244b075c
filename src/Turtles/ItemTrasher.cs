/*
 * A tappable trash can that empties the player's inventory with an animation. Tap starts
 * TrashRoutine through the coroutine service, using this object as context. The routine reserves
 * the available items, opens the lid, then takes the reserved items out of the inventory and sends
 * each one toward the can, disposing it on arrival. After a delay it closes the lid and allows
 * tapping again. Reset is reached through registration with the current level manager; it stops
 * the routine, rewinds the animator and destroys any items still in flight.
 */
using System.Collections;
using System.Collections.Generic;
using Telrotra.Utils.Events;
using Telrotra.Utils.Services;
using UnityEngine;

namespace Turtles
{
	public class ItemTrasher : TappableObjectBase, IResettableSceneElement
	{
		/// <summary>
		/// Hashed once and shared by all instances, so SetBool avoids string lookups.
		/// </summary>
		private static int trashCanOpen = Animator.StringToHash("TrashcanOpen");

		private PlayerService playerService;
		private CoroutineService coroutineService;
		private GlobalEvents globalEvents;
		private Animator animator;
		/// <summary>
		/// False for the whole routine, so taps during the open/close animation are ignored.
		/// </summary>
		private bool interactable = true;
		/// <summary>
		/// Holds items that have been removed from the inventory but have not yet reached the can;
		/// each arrival callback removes its entry.
		/// </summary>
		private List<IConsumableItem> trashingItems;
		
		[SerializeField] private float openDuration;
		[SerializeField] private float closingDuration;
		[SerializeField] private float delayBetweenItem;
		[SerializeField] private float delayBeforeClose;

		protected override void Start()
		{
			base.Start();

			playerService = GlobalServiceLocator.Instance.Get<PlayerService>();
			coroutineService = GlobalServiceLocator.Instance.Get<CoroutineService>();
			globalEvents = GlobalServiceLocator.Instance.Get<GlobalEvents>();
			animator = GetComponent<Animator>();
			trashingItems = new List<IConsumableItem>();

			var levelManager = GlobalServiceLocator.Instance.Get<LevelManagerProviderService>().CurrentLevelManager;
			if (levelManager != null)
			{
				levelManager.RegisterResettableSceneElement(this);
			}
		}

		public override void Tap(Vector3 tappedPoint, Collider collider)
		{
			if (interactable)
			{
				globalEvents.Invoke(new AudioEvent("PLAY", "SNACKPARTY/INTERACTIONS/TRASHCAN_OPEN", gameObject));
				TrashItems();
			}
		}

		public virtual void Reset()
		{
			// Stops TrashRoutine, so its final step never runs; this is why interactable is
			// restored here.
			coroutineService.StopContext(this);
			animator.Rebind();
			interactable = true;
			
			// Removing the left over items will create a slight niche bug, but likely not apparent.
			// If the player clicks on the can when the can is about to close, all the items will disappear.
			// Occurring when another level is played after the current, then re-played
			foreach (var trashingItem in trashingItems)
			{
				trashingItem?.Destroy();
			}
			
			trashingItems.Clear();
		}

		public void TrashItems()
		{
			coroutineService.StartCoroutine(TrashRoutine(), this, "Item Trashing Routine");
		}

		public IEnumerator TrashRoutine()
		{
			var inventoryService = playerService.PlayerActor.GetInfo<InventoryInfo>();

			// Reserving under this owner before the open wait marks which items will later be
			// fetched and removed by owner.
			inventoryService.ReserveAllAvailableItems(this);
			interactable = false;

			animator.SetBool(trashCanOpen, true);
			yield return new WaitForSeconds(openDuration);

			trashingItems = inventoryService.GetAllReservedItems(this);
			inventoryService.RemoveAllReservedItemsBy(this);

			// A copy is iterated because arrival callbacks remove entries from trashingItems
			// during the yields.
			foreach (var item in new List<IConsumableItem>(trashingItems))
			{
				yield return new WaitForSeconds(delayBetweenItem);
				// The closure captures this local, so each callback disposes and removes its own
				// item.
				var reference = item;
				reference.GoTowards(transform, TweenDestinationType.Undefined, "INVENTORY_TO_TRASH", () =>
				{
					reference.Dispose(false);
					trashingItems.Remove(reference);
				});
			}

			yield return new WaitForSeconds(delayBeforeClose);
        
			animator.SetBool(trashCanOpen, false);
			globalEvents.Invoke(new AudioEvent("PLAY", "SNACKPARTY/INTERACTIONS/TRASHCAN_CLOSE", gameObject));
			yield return new WaitForSeconds(closingDuration);

			interactable = true;
		}
	}
}
