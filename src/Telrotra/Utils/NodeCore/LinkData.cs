/*
 * Serializable storage for a link: its identifier, start and end tangents, attached rule templates
 * and a mute flag, each exposed through a read-write property over its serialized field.
 */
using UnityEngine;

using System;
using System.Collections.Generic;

namespace Telrotra.Utils.NodeCore
{
	[Serializable]
	public class LinkData : ILinkData
	{
		[SerializeField]
		string identifier;

		[SerializeField]
		Vector2 tangentStart;

		[SerializeField]
		Vector2 tangentEnd;

		/// <summary>
		/// Starts as an empty list, so a new link has no rules.
		/// </summary>
		[SerializeField]
		List<RuleTemplate> rules = new List<RuleTemplate>();
		
		[SerializeField]
		bool mute = false;

        public string Identifier { get => identifier; set => identifier = value; }

        public Vector2 TangentStart { get => tangentStart; set => tangentStart = value; }

        public Vector2 TangentEnd { get => tangentEnd; set => tangentEnd = value; }

        public List<RuleTemplate> Rules { get => rules; set => rules = value; }

        public bool Mute
        {
            get { return mute; }
            set { mute = value; }
        }
    }
}
