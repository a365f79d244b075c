/*
 * Actor info that reads the TurtleName string from the actor factory configuration at injection
 * and keeps it as the parsed enum value.
 */
using Telrotra.Utils.Actors;
using UnityEngine;

namespace Turtles
{
    public class GenericTurtleInfo : Info
    {
        public TurtleName turtleName { get; private set; }

        public void InjectDependencies(ActorFactoryConfiguration actorFactoryConfiguration)
        {
            string turtleNameString = actorFactoryConfiguration.GetString("TurtleName", "");
            // Enum.Parse throws if the configured string matches no TurtleName member.
            turtleName = (TurtleName)System.Enum.Parse(typeof(TurtleName), turtleNameString);
        }
    }
}
