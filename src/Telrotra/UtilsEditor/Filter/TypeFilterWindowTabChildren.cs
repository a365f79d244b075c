/*
 * Declares an abstract filter-window tab type and two tab types derived from it, all without
 * members.
 */
using UnityEngine;
using Telrotra.Utils.Attributes;

namespace Telrotra.UtilsEditor.Filter {
	public abstract class TypeFilterWindowTab {
	}

	public class TypeFilterWindowTabRecent : TypeFilterWindowTab {
	}

	public class TypeFilterWindowTabSearch : TypeFilterWindowTab {
	}
}
