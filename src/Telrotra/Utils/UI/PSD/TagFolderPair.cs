/*
 * A serializable pair of tag and folder strings whose getters remove every space from the stored
 * values.
 */
using System;
using UnityEngine;

namespace Telrotra.Utils.UI.PSD
{
	[Serializable]
	public class TagFolderPair
	{
		[SerializeField]
		private string tag;
		public string Tag { get{ return tag.Replace(" ", "" ); } }

		[SerializeField]
		private string folder;
		public string Folder { get{ return folder.Replace( " ", "" ); } }

	}
}
