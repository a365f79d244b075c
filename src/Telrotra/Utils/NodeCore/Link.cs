/*
 * A runtime link between two states that wraps its link data; its identifier comes from that data,
 * and its position is the midpoint of the start and end tangents.
 */
using UnityEngine;

namespace Telrotra.Utils.NodeCore
{
	public class Link : Selectable, ILink
	{
        private string cachedName;

        public ILinkData  Data { get; }

        public IState Source { get; set; }

        public IState Destination { get; set; }

        public override string Identifier{ get { return Data.Identifier; }}
        public override Vector2 Position => (Data.TangentStart + Data.TangentEnd) / 2.0f;

        public Link( ILinkData data )
        {
            Data = data;
        }

		public override string ToString()
		{
			return $"[Link: Source={Source}, Destination={Destination}]";
		}

    }
}
