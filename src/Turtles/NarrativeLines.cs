/*
 * String constants for localization keys of narrative dialogue lines. Each value is its constant's
 * name behind a "Narrative/" prefix, so renaming a constant without its value breaks that match.
 * Constants are grouped by sequence; within a group, Intro and Outro keys are numbered from 1 and
 * end with a suffix matching an UnlocalizedCharacterName member.
 */
namespace Turtles
{
    public class NarrativeLines
    {
        /// <summary>
        /// First-time group: three intro keys and one outro key, with Mike and Leo suffixes.
        /// </summary>
        public const string Pizza_Party_First_Time_Intro_1_Mike = "Narrative/Pizza_Party_First_Time_Intro_1_Mike";
        public const string Pizza_Party_First_Time_Intro_2_Leo = "Narrative/Pizza_Party_First_Time_Intro_2_Leo";
        public const string Pizza_Party_First_Time_Intro_3_Mike = "Narrative/Pizza_Party_First_Time_Intro_3_Mike";
        public const string Pizza_Party_First_Time_Outro_1_Leo = "Narrative/Pizza_Party_First_Time_Outro_1_Leo";

        /// <summary>
        /// Frozen yoghurt group: four intro keys, one more than most groups, and one outro key.
        /// </summary>
        public const string Pizza_Party_Frozen_Yoghurt_Intro_1_Raph = "Narrative/Pizza_Party_Frozen_Yoghurt_Intro_1_Raph";
        public const string Pizza_Party_Frozen_Yoghurt_Intro_2_April = "Narrative/Pizza_Party_Frozen_Yoghurt_Intro_2_April";
        public const string Pizza_Party_Frozen_Yoghurt_Intro_3_Raph = "Narrative/Pizza_Party_Frozen_Yoghurt_Intro_3_Raph";
        public const string Pizza_Party_Frozen_Yoghurt_Intro_4_Raph = "Narrative/Pizza_Party_Frozen_Yoghurt_Intro_4_Raph";
        public const string Pizza_Party_Frozen_Yoghurt_Outro_1_Raph = "Narrative/Pizza_Party_Frozen_Yoghurt_Outro_1_Raph";

        /// <summary>
        /// Milk group: three intro keys and one outro key, with Splinter and Don suffixes.
        /// </summary>
        public const string Pizza_Party_Milk_Introduction_Intro_1_Splinter = "Narrative/Pizza_Party_Milk_Introduction_Intro_1_Splinter";
        public const string Pizza_Party_Milk_Introduction_Intro_2_Don = "Narrative/Pizza_Party_Milk_Introduction_Intro_2_Don";
        public const string Pizza_Party_Milk_Introduction_Intro_3_Splinter = "Narrative/Pizza_Party_Milk_Introduction_Intro_3_Splinter";
        public const string Pizza_Party_Milk_Introduction_Outro_1_Splinter = "Narrative/Pizza_Party_Milk_Introduction_Outro_1_Splinter";

        /// <summary>
        /// Pineapple group: three intro keys and two outro keys.
        /// </summary>
        public const string Pizza_Party_Pizza_Pineapple_Intro_1_Don = "Narrative/Pizza_Party_Pizza_Pineapple_Intro_1_Don";
        public const string Pizza_Party_Pizza_Pineapple_Intro_2_Mike = "Narrative/Pizza_Party_Pizza_Pineapple_Intro_2_Mike";
        public const string Pizza_Party_Pizza_Pineapple_Intro_3_Don = "Narrative/Pizza_Party_Pizza_Pineapple_Intro_3_Don";
        public const string Pizza_Party_Pizza_Pineapple_Outro_1_Don = "Narrative/Pizza_Party_Pizza_Pineapple_Outro_1_Don";
        public const string Pizza_Party_Pizza_Pineapple_Outro_2_Don = "Narrative/Pizza_Party_Pizza_Pineapple_Outro_2_Don";

        /// <summary>
        /// Veggie group: three intro keys and one outro key, with Leo and April suffixes.
        /// </summary>
        public const string Pizza_Party_Pizza_Veggie_Intro_1_Leo = "Narrative/Pizza_Party_Pizza_Veggie_Intro_1_Leo";
        public const string Pizza_Party_Pizza_Veggie_Intro_2_April = "Narrative/Pizza_Party_Pizza_Veggie_Intro_2_April";
        public const string Pizza_Party_Pizza_Veggie_Intro_3_Leo = "Narrative/Pizza_Party_Pizza_Veggie_Intro_3_Leo";
        public const string Pizza_Party_Pizza_Veggie_Outro_1_Leo = "Narrative/Pizza_Party_Pizza_Veggie_Outro_1_Leo";

        /// <summary>
        /// This group has three intro keys and no outro key.
        /// </summary>
        public const string Pizza_Party_Raph_mood_Intro_1_Mike = "Narrative/Pizza_Party_Raph_mood_Intro_1_Mike";
        public const string Pizza_Party_Raph_mood_Intro_2_Raph = "Narrative/Pizza_Party_Raph_mood_Intro_2_Raph";
        public const string Pizza_Party_Raph_mood_Intro_3_Mike = "Narrative/Pizza_Party_Raph_mood_Intro_3_Mike";

        /// <summary>
        /// Tacos group: three intro keys and one outro key, with Leo and Raph suffixes.
        /// </summary>
        public const string Pizza_Party_Tacos_Intro_1_Leo = "Narrative/Pizza_Party_Tacos_Intro_1_Leo";
        public const string Pizza_Party_Tacos_Intro_2_Raph = "Narrative/Pizza_Party_Tacos_Intro_2_Raph";
        public const string Pizza_Party_Tacos_Intro_3_Raph = "Narrative/Pizza_Party_Tacos_Intro_3_Raph";
        public const string Pizza_Party_Tacos_Outro_1_Leo = "Narrative/Pizza_Party_Tacos_Outro_1_Leo";

        /// <summary>
        /// Orange juice group: three intro keys and one outro key.
        /// </summary>
        public const string Pizza_Party_Orange_Juice_Intro_1_Don = "Narrative/Pizza_Party_Orange_Juice_Intro_1_Don";
        public const string Pizza_Party_Orange_Juice_Intro_2_Leo = "Narrative/Pizza_Party_Orange_Juice_Intro_2_Leo";
        public const string Pizza_Party_Orange_Juice_Intro_3_Don = "Narrative/Pizza_Party_Orange_Juice_Intro_3_Don";
        public const string Pizza_Party_Orange_Juice_Outro_1_Don = "Narrative/Pizza_Party_Orange_Juice_Outro_1_Don";

        /// <summary>
        /// Mango group: three intro keys and one outro key, with Mike and Leo suffixes.
        /// </summary>
        public const string Pizza_Party_Mango_Froyo_Intro_1_Mike = "Narrative/Pizza_Party_Mango_Froyo_Intro_1_Mike";
        public const string Pizza_Party_Mango_Froyo_Intro_2_Leo = "Narrative/Pizza_Party_Mango_Froyo_Intro_2_Leo";
        public const string Pizza_Party_Mango_Froyo_Intro_3_Mike = "Narrative/Pizza_Party_Mango_Froyo_Intro_3_Mike";
        public const string Pizza_Party_Mango_Froyo_Outro_1_Mike = "Narrative/Pizza_Party_Mango_Froyo_Outro_1_Mike";

        /// <summary>
        /// Face-off group: three intro keys and one outro key.
        /// </summary>
        public const string Pizza_Party_Pizza_FaceOff_Intro_1_Leo = "Narrative/Pizza_Party_Pizza_FaceOff_Intro_1_Leo";
        public const string Pizza_Party_Pizza_FaceOff_Intro_2_Mike = "Narrative/Pizza_Party_Pizza_FaceOff_Intro_2_Mike";
        public const string Pizza_Party_Pizza_FaceOff_Intro_3_Leo = "Narrative/Pizza_Party_Pizza_FaceOff_Intro_3_Leo";
        public const string Pizza_Party_Pizza_FaceOff_Outro_1_Leo = "Narrative/Pizza_Party_Pizza_FaceOff_Outro_1_Leo";

        /// <summary>
        /// Second tacos group: four intro keys and one outro key, with Raph and Don suffixes.
        /// </summary>
        public const string Pizza_Party_Tacotacular_Intro_1_Raph = "Narrative/Pizza_Party_Tacotacular_Intro_1_Raph";
        public const string Pizza_Party_Tacotacular_Intro_2_Don = "Narrative/Pizza_Party_Tacotacular_Intro_2_Don";
        public const string Pizza_Party_Tacotacular_Intro_3_Raph = "Narrative/Pizza_Party_Tacotacular_Intro_3_Raph";
        public const string Pizza_Party_Tacotacular_Intro_4_Raph = "Narrative/Pizza_Party_Tacotacular_Intro_4_Raph";
        public const string Pizza_Party_Tacotacular_Outro_1_Don = "Narrative/Pizza_Party_Tacotacular_Outro_1_Don";

        /// <summary>
        /// Thirsty group: three intro keys and two outro keys.
        /// </summary>
        public const string Pizza_Party_Thirsty_Intro_1_Leo = "Narrative/Pizza_Party_Thirsty_Intro_1_Leo";
        public const string Pizza_Party_Thirsty_Intro_2_Don = "Narrative/Pizza_Party_Thirsty_Intro_2_Don";
        public const string Pizza_Party_Thirsty_Intro_3_Don = "Narrative/Pizza_Party_Thirsty_Intro_3_Don";
        public const string Pizza_Party_Thirsty_Outro_1_Leo = "Narrative/Pizza_Party_Thirsty_Outro_1_Leo";
        public const string Pizza_Party_Thirsty_Outro_2_Leo = "Narrative/Pizza_Party_Thirsty_Outro_2_Leo";

        /// <summary>
        /// Hangry group: three intro keys and two outro keys, with Raph and Mike suffixes.
        /// </summary>
        public const string Pizza_Party_Hangry_Intro_1_Raph = "Narrative/Pizza_Party_Hangry_Intro_1_Raph";
        public const string Pizza_Party_Hangry_Intro_2_Mike = "Narrative/Pizza_Party_Hangry_Intro_2_Mike";
        public const string Pizza_Party_Hangry_Intro_3_Raph = "Narrative/Pizza_Party_Hangry_Intro_3_Raph";
        public const string Pizza_Party_Hangry_Outro_1_Raph = "Narrative/Pizza_Party_Hangry_Outro_1_Raph";
        public const string Pizza_Party_Hangry_Outro_2_Raph = "Narrative/Pizza_Party_Hangry_Outro_2_Raph";
    }
}
