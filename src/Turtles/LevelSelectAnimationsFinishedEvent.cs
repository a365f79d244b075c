/*
 * Data-free event; receivers react to its type being dispatched.
 */
using Telrotra.Utils.Events;
using UnityEngine;

namespace Turtles
{
    public class LevelSelectAnimationsFinishedEvent : IEvent
    {

    }
}
