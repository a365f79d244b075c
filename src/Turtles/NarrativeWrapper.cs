/*
 * Serializable pair of optional intro and outro NarrativeData; a null field makes NarrativeService
 * treat that part as already finished.
 */
using System;
using UnityEngine;

namespace Turtles
{
    [Serializable]
    public class NarrativeWrapper
    {
        [SerializeField]
        private NarrativeData introNarrative;

        [SerializeField]
        private NarrativeData outroNarrative;

        public NarrativeData GetIntroNarrative => introNarrative;

        public NarrativeData GetOutroNarrative => outroNarrative;
    }
}
