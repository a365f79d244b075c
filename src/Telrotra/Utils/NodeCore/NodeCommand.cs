/*
 * A named action with an optional target selectable and movement delta, run on demand through
 * Execute; a null delta is stored as Vector2.zero.
 */
using System;
using UnityEngine;

namespace Telrotra.Utils.NodeCore
{
	public class NodeCommand
	{
		public readonly string Name;
		public readonly Selectable Target;
		public readonly Vector2 Delta;
		private event Action command = () => { };
		
		public NodeCommand(Action command, string name, Selectable target = null, Vector2? delta = null)
		{
			this.command = command;
			Name = name;
			Target = target;
			Delta = delta == null ? Vector2.zero : delta.Value;
		}
		
		public void Execute()
		{
			command();
		}
	}
}
