/*
 * HostilityTable stores pairs of opposing tag groups and says whether two tags are hostile in
 * either direction. Tags in the same group are never hostile through that pair alone. Arrays are
 * kept by reference, and a null group makes AreHostile throw.
 */
using System.Collections.Generic;

namespace Telrotra.Utils.Entities
{

	public class HostilityTable : IHostilityTable
	{
		struct HostileFactions
		{
			public string[] groupA;
			public string[] groupB;

			public HostileFactions(string[] groupA, string[] groupB)
			{
				this.groupA = groupA;
				this.groupB = groupB;
			}
		}

		private List<HostileFactions> hostilities = new List<HostileFactions>();

		public HostilityTable(string[] groupA, string[] groupB)
		{
			Add(groupA, groupB);
		}

		public void Add(string[] groupA, string[] groupB)
		{
			hostilities.Add(new HostileFactions(groupA,groupB));
		}

		/// <summary>
		/// Symmetric check. With groupA {"a"} and groupB {"b"}, both AreHostile("a","b") and
		/// AreHostile("b","a") return true.
		/// </summary>
		public bool AreHostile(string entityTagA, string entityTagB)
		{
			for (int i = 0; i < hostilities.Count; i++)
			{
				for (int iA = 0; iA < hostilities[i].groupA.Length; iA++)
				{
					if (hostilities[i].groupA[iA] == entityTagA)
					{
						for (int iB = 0; iB < hostilities[i].groupB.Length; iB++)
						{
							if (hostilities[i].groupB[iB] == entityTagB)
							{
								return true;
							}
						}
					}

					if (hostilities[i].groupA[iA] == entityTagB)
					{
						for (int iB = 0; iB < hostilities[i].groupB.Length; iB++)
						{
							if (hostilities[i].groupB[iB] == entityTagA)
							{
								return true;
							}
						}
					}
				}
			}

			return false;
		}
	}

}
