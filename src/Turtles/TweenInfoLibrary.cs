/*
 * A ScriptableObject service that holds the tween presets. Resolve returns the first preset whose
 * tag exactly equals the request, or null when none does.
 */
using Telrotra.Utils.Attributes;
using Telrotra.Utils.Services;
using UnityEngine;

namespace Turtles
{
    public class TweenInfoLibrary : ScriptableObject, IService
    {
        [SerializeField] private TweenCurveInformation[] tweenCurveInfos;

        public TweenCurveInformation Resolve(string tag)
        {
            foreach (TweenCurveInformation info in tweenCurveInfos)
            {
                if (info.tag == tag)
                {
                    return info;
                }
            }
            return null;
        }
    }
}
