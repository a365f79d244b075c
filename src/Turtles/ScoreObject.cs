/*
 * Pairs a base score with a list of modifiers, copied from the params array at construction.
 */
using System.Collections.Generic;

namespace Turtles
{
    public class ScoreObject
    {
        public int BaseScore { get; }
        public List<ScoreModifier> Modifiers { get; }

        public ScoreObject(int baseScore, params ScoreModifier[] modifiers)
        {
            BaseScore = baseScore;
            Modifiers = new List<ScoreModifier>(modifiers);
        }
    }
}
