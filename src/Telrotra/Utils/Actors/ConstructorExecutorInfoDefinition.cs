/*
 * ScriptableObject asset holding serialized constructor, executor and info templates; each list
 * starts empty rather than null.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Telrotra.Utils.Actors
{
	public class ConstructorExecutorInfoDefinition : ScriptableObject
	{
		[SerializeField]
		public List<ConstructorTemplate> constructors = new List<ConstructorTemplate>();
	
		[SerializeField]
		public List<ExecutorTemplate> executors = new List<ExecutorTemplate>();
		
		[SerializeField]
		public List<InfoTemplate> infos = new List<InfoTemplate>();
	}
}
