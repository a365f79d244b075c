/*
 * Holds a fixed table of Unity input axis and button names for each Platform, built once in the
 * constructor. GetPlatform always returns Default, so GetCurrentMapping returns the Default entry.
 * HasController checks the connected joystick names on its own.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Telrotra.Utils.Services;
using UnityEngine;

namespace Telrotra.Utils.InputHandling
{
    /// <summary>
    /// A service that provides the input names to use for the current platform
    /// </summary>
    public class InputMappingService : IService
    {
        /// <summary>
        /// The input mapping being used
        /// </summary>
        private Dictionary<Platform, InputMapping> map;

        /// <summary>
        /// Sets up the input mapping for default controllers and alt (RemoteTVUI) controllers
        /// </summary>
        public InputMappingService()
        {
            // The arguments are positional: horizontal, vertical, attack, specialAttack, defend,
            // qte, submit, cancel, actions per second, repeat delay. In the Default row, defend
            // and qte share "Defend". The Siri row reuses "Attack_NormalTVUI" for qte. The
            // Controller row matches Default except that submit is "SubmitTVUI".
            map = new Dictionary<Platform, InputMapping>
            {
                {Platform.Default, new InputMapping("Horizontal", "Vertical", "Attack_Normal", "Attack_Special", "Defend", "Defend", "Submit", "Cancel", 10, .5f)},
                {Platform.Siri, new InputMapping("HorizontalTVUI", 
                                     "VerticalTVUI", 
                                     "Attack_NormalTVUI", 
                                     "Attack_Special", 
                                     "Defend", 
                                     "Attack_NormalTVUI", 
                                     "SubmitTVUI", 
                                     "Cancel", 
                                     10, .5f)},
                {Platform.Controller, new InputMapping("Horizontal", 
                                                   "Vertical", 
                                                   "Attack_Normal", 
                                                   "Attack_Special", 
                                                   "Defend", 
                                                   "Defend", 
                                                   "SubmitTVUI", 
                                                   "Cancel", 
                                                   10, .5f)}
                
            };
        }

        /// <summary>
        /// Returns whether a physical, non-siri controller is connected
        /// </summary>
        public bool HasController()
        {
            var controllers = Input.GetJoystickNames();
            foreach (var name in controllers)
            {
                // Any entry without the case-sensitive substring "Remote" counts as a controller,
                // and that includes an empty name.
                if(!name.Contains("Remote"))
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Returns the current platform
        /// </summary>
        public Platform GetPlatform()
        {
            // This is fixed at Default, so the Siri and Controller entries are never returned by
            // GetCurrentMapping.
            return Platform.Default;
        }

        /// <summary>
        /// Returns the current input mapping
        /// </summary>
        public InputMapping GetCurrentMapping()
        {
            // The dictionary indexer throws KeyNotFoundException for a platform with no entry.
            // Every current enum value has one.
            return map[GetPlatform()];
        }

        /// <summary>
        /// A struct containing all of the controller inputs
        /// </summary>
        public struct InputMapping
        {
            /// <summary>
            /// The field order differs from the constructor's parameter order, where specialAttack
            /// comes before defend. Assignment is by name, so new rows must follow the parameter
            /// order.
            /// </summary>
            public readonly string HorizontalAxis;
            public readonly string VerticalAxis;
            public readonly string Attack;
            public readonly string Defend;
            public readonly string SpecialAttack;
            public readonly string Qte;
            public readonly string Submit;
            public readonly string Cancel;
            public readonly int InputActionsPerSecond;
            public readonly float RepeatDelay;

            public InputMapping(string horizontalAxis, string verticalAxis, string attack, string specialAttack, string defend, string qte, string submit,
                                string cancel, int inputActionsPerSecond, float repeatDelay)
            {
                HorizontalAxis = horizontalAxis;
                VerticalAxis = verticalAxis;
                Attack = attack;
                SpecialAttack = specialAttack;
                Defend = defend;
                Qte = qte;
                Submit = submit;
                Cancel = cancel;
                InputActionsPerSecond = inputActionsPerSecond;
                RepeatDelay = repeatDelay;
            }
        }

        /// <summary>
        /// The different platforms
        /// </summary>
        public enum Platform
        {
            /// <summary>
            /// Each value is a dictionary key. A new value needs its own entry in the constructor's
            /// table before it can be looked up.
            /// </summary>
            Default,
            Siri,
            Controller,
        }
    }
}
