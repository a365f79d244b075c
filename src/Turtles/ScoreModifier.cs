/*
 * Wraps a delegate that maps a score to a new score; ApplyModifier runs it on demand.
 */
namespace Turtles
{
    public class ScoreModifier
    {
        private ScoreModifierDelegate modifier;

        public ScoreModifier(ScoreModifierDelegate modifier)
        {
            this.modifier = modifier;
        }
        public int ApplyModifier(int score)
        {
            return modifier(score);
        }

        public delegate int ScoreModifierDelegate(int score);
    }
}
