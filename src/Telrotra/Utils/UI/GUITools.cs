/*
 * Tests the current IMGUI event against a named editor command.
 */
using UnityEngine;

namespace Telrotra.Utils.UI 
{
    public static class GUITools
    {

        /// <summary>
        /// Consumes a matching ValidateCommand but still returns false for it. Returns true only
        /// for a matching ExecuteCommand, which is also consumed.
        /// </summary>
        public static bool IsCommand(Command command)
        {
			// Enum member names are compared with Event.commandName, so they must match the
			// command names exactly.
			string commandString = command.ToString();

			if (Event.current.commandName == commandString && Event.current.type == EventType.ValidateCommand)
				Event.current.Use();

			if (Event.current.commandName == commandString && Event.current.type == EventType.ExecuteCommand)
			{
				Event.current.Use();
				return true;
			}

			return false;
        }

		public enum Command
		{
			Copy,
			Cut,
			Paste,
			Delete,
			FrameSelected,
			Duplicate,
			SelectAll,
			SoftDelete
		}

    }
}
