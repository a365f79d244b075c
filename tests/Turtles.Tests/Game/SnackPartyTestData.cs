using System;
using Telrotra.Utils.Data;
using Telrotra.Utils.DefaultActions;
using Telrotra.Utils.Flow;
using Telrotra.Utils.NodeCore;
using Telrotra.Utils.NUF;
using Telrotra.Utils.Services;
using Turtles.Tests.Flow;
using UnityEngine;

namespace Turtles.Tests.Game
{
    /// <summary>
    /// Shared by the tests of the snack party challenge (the party, its result screen, level select
    /// and the timed level sets): the shipped levels and the flow and save set-ups they run in.
    /// </summary>
    internal static class SnackPartyTestData
    {
        public static readonly Guid Nuf1 = new Guid("ab4c37c9-89bc-4247-a765-5f43c610eb6a");
        public static readonly Guid Nuf2 = new Guid("55cc2630-e250-4fbe-836a-a626db7c3984");
        public static readonly Guid Nuf3 = new Guid("9a1544c8-68e7-4e67-a0e5-4153852a7c36");

        public const string LevelSelectGuid = "f354162ba3854df990eb572c2f9406b4";
        public const string ResultScreenGuid = "31890939e998468fbca6263bce32ba42";
        public const string HudGuid = "f6d9ad98b8fd497d91366258b7b9b626";

        /// <summary>
        /// Marks every tutorial state completed on the device, as after the new-user flow; the
        /// services read it at their next start.
        /// </summary>
        public static void CompleteTutorial()
        {
            var localData = GlobalServiceLocator.Instance.Get<LocalDataManager>();
            DataPacket nufData = localData.GetDataPacket("NUFData");
            foreach (INUFState state in GlobalServiceLocator.Instance.Get<NUFScopedService>().NUFStates)
            {
                nufData.Set(state.StateType, true);
            }
            localData.Save(nufData);
        }

        /// <summary>
        /// Moves the stored challenge expiry to the given time, read at the next start.
        /// </summary>
        public static void StoreExpiry(DateTime expiry)
        {
            var localData = GlobalServiceLocator.Instance.Get<LocalDataManager>();
            DataPacket progression = localData.GetDataPacket(PlayerProgressionService.DATA_PACKET);
            progression.GetDataContainer(PlayerProgressionService.SNACK_PARTY_DATA).SetObject("EXPIRATION_TIMESTAMP", expiry.ToBinary().ToString());
            localData.Save(progression);
        }

        /// <summary>
        /// The main flow stack running the given flow from its first state.
        /// </summary>
        public static FlowLayerStack StartFlow(StateMachineData flow)
        {
            var stack = new GameObject("CoreFlow").AddComponent<FlowLayerStack>();
            stack.StateMachine.StateMachineData = flow;
            Engine.Step();
            return stack;
        }

        /// <summary>
        /// A SpawnScopedPrefabsAction showing the screen of this GUID.
        /// </summary>
        public static StateAction Spawn(string guid)
        {
            return FlowTestData.Action<SpawnScopedPrefabsAction>("{\"prefabSets\":[],\"prefabs\":[\"" + guid + "\"],\"platformOverrides\":[]}");
        }

        /// <summary>
        /// A ScopedServiceAction running these scoped services for its scope.
        /// </summary>
        public static StateAction ScopedServices(params Type[] services)
        {
            return FlowTestData.Action<ScopedServiceAction>("{\"serviceSets\":[],\"services\":[\"" + string.Join("\",\"", Array.ConvertAll(services, t => t.FullName)) + "\"]}");
        }

        /// <summary>
        /// The snack party service with the level picked at level select.
        /// </summary>
        public static SnackPartyService PickLevel(Guid level)
        {
            var party = GlobalServiceLocator.Instance.Get<SnackPartyService>();
            party.SetLevel(GlobalServiceLocator.Instance.Get<LevelDatabaseService>().SnackPartyLevelDatabase.GetLevel(level));
            return party;
        }

        public static RuleTemplate DesiresChallenge<T>() where T : ILevelManager
        {
            return FlowTestData.Rule<HasSpecificChallengeDesireRule>("{\"desiredChallenge\":\"" + typeof(T).FullName + "\"}");
        }
    }
}
