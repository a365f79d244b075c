/*
 * Gathers the audio action paths and audio commands as string constants, so serialized fields
 * tagged with a ConstantTag naming AudioActions and the code that builds AudioEvent objects share
 * one spelling. An action string travels in AudioEvent.AudioAction and is matched against each
 * AudioSet's audioAction by exact, case-sensitive equality in GenericAudioImpl.TryGetAudioSet, so
 * only the value matters, never the constant's name.
 */
namespace Turtles
{
    /// <summary>
    /// Paths follow area/category/name segments. Serialized fields store the value itself, so
    /// changing a value here leaves assets holding the old string, which then no longer matches;
    /// being const, each value is also copied into compiled callers.
    /// </summary>
    public class AudioActions
    {
        /// <summary>
        /// A bare value with no path; TryGetAudioSet finds it only if an AudioSet stores exactly
        /// "NONE".
        /// </summary>
        public const string NONE = "NONE";

        // GLOBAL
        public const string BUTTON_PRESS = "GLOBAL/UI/BUTTON_PRESS";
        /// <summary>
        /// Siblings of BUTTON_PRESS, whose value is also the default audioEvent of both button
        /// senders.
        /// </summary>
        public const string BUTTON_CONFIRM = "GLOBAL/UI/BUTTON_CONFIRM";
        public const string BUTTON_PLAY = "GLOBAL/UI/BUTTON_PLAY";
        public const string BUTTON_CANCEL = "GLOBAL/UI/BUTTON_CANCEL";
        public const string ANIMATION_SWIPE = "GLOBAL/UI/ANIMATION_SWIPE";
        public const string LEVEL_INTRO_TEXT = "GLOBAL/UI/LEVEL_INTRO_TEXT";
        public const string LEVEL_INTRO_PIZZA = "GLOBAL/UI/LEVEL_INTRO_PIZZA";
        public const string LEVEL_OUTRO = "GLOBAL/UI/LEVEL_OUTRO";

        /// <summary>
        /// Coin sounds belong to the HANGOUT area even though they sit beside the GLOBAL entries.
        /// </summary>
        public const string COINS_DEPLETE = "HANGOUT/UI/COINS_DEPLETE";
        public const string COINS_INCREASE = "HANGOUT/UI/COINS_INCREASE";
        
        /// <summary>
        /// Zoom in and zoom out are separate actions, so each needs its own AudioSet entry to be
        /// found.
        /// </summary>
        public const string CAMERA_ZOOM_IN = "HANGOUT/UI/CAMERA_ZOOM_IN";
        public const string CAMERA_ZOOM_OUT = "HANGOUT/UI/CAMERA_ZOOM_OUT";

        public const string TURTLE_AIRPUNCH = "HANGOUT/TURTLE/AIRPUNCH";
        /// <summary>
        /// Here the last segment repeats the TURTLE_ prefix, unlike its neighbours, so copy the
        /// value rather than rebuilding it from the constant name.
        /// </summary>
        public const string TURTLE_BLOCKATTACK = "HANGOUT/TURTLE/TURTLE_BLOCKATTACK";
        public const string TURTLE_JUMP_SMALL = "HANGOUT/TURTLE/JUMP_SMALL";
        public const string TURTLE_JUMP_BIG = "HANGOUT/TURTLE/JUMP_BIG";
        public const string TURTLE_POSING = "HANGOUT/TURTLE/POSING";
        public const string TURTLE_TABLET = "HANGOUT/TURTLE/TABLET";

        /// <summary>
        /// SNACKPARTY/UI holds the score, star and timer sounds, under a different area prefix from
        /// the HANGOUT entries above.
        /// </summary>
        public const string INITIAL_STARS_PARTICLE = "SNACKPARTY/UI/INITIAL_STARS_PARTICLE";
        public const string SCORE_BAR_ADVANCING = "SNACKPARTY/UI/SCORE_BAR_ADVANCING";
        public const string NEW_STAR_POPUP_PARTICLES = "SNACKPARTY/UI/NEW_STAR_POPUP_PARTICLES";
        public const string STAR_FILLED_IN_HUD = "SNACKPARTY/UI/STAR_FILLED_IN_HUD";
        public const string SCORE_NUMBER_INCREASE = "SNACKPARTY/UI/SCORE_NUMBER_INCREASE";
        public const string STAR_MOVING = "SNACKPARTY/UI/STAR_MOVING";
        public const string TIMER_TICKING = "SNACKPARTY/UI/TIMER_TICKING";
        public const string TIMER_FINISHED = "SNACKPARTY/UI/TIMER_FINISHED";
        public const string TIMER_WARNING = "SNACKPARTY/UI/TIMER_WARNING";

        /// <summary>
        /// Thought bubble sounds have their own THOUGHT_BUBBLE category rather than UI.
        /// </summary>
        public const string THOUGHT_BUBBLE_APPEAR = "SNACKPARTY/THOUGHT_BUBBLE/APPEAR";
        public const string THOUGHT_BUBBLE_DISAPPEAR = "SNACKPARTY/THOUGHT_BUBBLE/DISAPPEAR";

        /// <summary>
        /// Generic turtle reactions; TURTLE_WIPE and TURTLE_LIP_SMACK repeat TURTLE_ in the final
        /// segment while the others do not.
        /// </summary>
        public const string TURTLE_EATING_GENERIC = "SNACKPARTY/TURTLE/EATING_GENERIC";
        public const string TURTLE_DRINKING_GENERIC = "SNACKPARTY/TURTLE/DRINKING_GENERIC";
        public const string TURTLE_GRABBING_GENERIC = "SNACKPARTY/TURTLE/GRABBING_GENERIC";
        public const string TURTLE_WOOSH = "SNACKPARTY/TURTLE/WOOSH";
        public const string TURTLE_WIPE = "SNACKPARTY/TURTLE/TURTLE_WIPE";
        public const string TURTLE_SIGH = "SNACKPARTY/TURTLE/SIGH";
        public const string TURTLE_BURP = "SNACKPARTY/TURTLE/BURP";
        public const string TURTLE_STOMACH_RUMBLE = "SNACKPARTY/TURTLE/STOMACH_RUMBLE";
        public const string TURTLE_IMPACT = "SNACKPARTY/TURTLE/IMPACT";
        public const string TURTLE_IMPACT_SOFT = "SNACKPARTY/TURTLE/IMPACT_SOFT";
        public const string TURTLE_LIP_SMACK = "SNACKPARTY/TURTLE/TURTLE_LIP_SMACK";

        /// <summary>
        /// In this group the constant names and the final path segments differ, and the paths sit
        /// under an OBSOLETE folder, so look these up by value: e.g. TURTLE_PHRASE_COOL resolves to
        /// a path ending in PHRASE_GNARLY_DUDE.
        /// </summary>
        public const string TURTLE_PHRASE_AWESOME = "SNACKPARTY/TURTLE/OBSOLETE/PHRASE_TOUCHDOWN";
        public const string TURTLE_PHRASE_COOL = "SNACKPARTY/TURTLE/OBSOLETE/PHRASE_GNARLY_DUDE";
        public const string TURTLE_PHRASE_COWABUNGA = "SNACKPARTY/TURTLE/OBSOLETE/PHRASE_COWEBUNGA_DUDE";
        public const string TURTLE_PHRASE_GREAT = "SNACKPARTY/TURTLE/OBSOLETE/PHRASE_SWEET";
        public const string TURTLE_PHRASE_DUDE = "SNACKPARTY/TURTLE/OBSOLETE/PHRASE_DUDE";

        /// <summary>
        /// Shared lines under SNACKPARTY/TURTLE with no character prefix in the final segment.
        /// </summary>
        public const string TURTLES_NAILEDIT = "SNACKPARTY/TURTLE/NAILEDIT";
        public const string TURTLES_YESSS = "SNACKPARTY/TURTLE/YESSS";

        /// <summary>
        /// Per-character voice lines, grouped by the prefix of the final segment: DON_, LEO_, MIKE_
        /// and RAPH_.
        /// </summary>
        public const string DON_BOOYAH = "SNACKPARTY/TURTLE/DON_BOOYAH";
        public const string DON_GOODONE = "SNACKPARTY/TURTLE/DON_GOODONE";
        public const string DON_NAILEDIT = "SNACKPARTY/TURTLE/DON_NAILEDIT";
        public const string DON_NOPROBS = "SNACKPARTY/TURTLE/DON_NOPROBS";
        public const string DON_OMG = "SNACKPARTY/TURTLE/DON_OMG";
        public const string DON_SIGH = "SNACKPARTY/TURTLE/DON_SIGH";

        public const string LEO_HERO = "SNACKPARTY/TURTLE/LEO_HERO";
        public const string LEO_WOW = "SNACKPARTY/TURTLE/LEO_WOW";
        public const string LEO_OHYEAH = "SNACKPARTY/TURTLE/LEO_OHYEAH";
        public const string LEO_GOTIT = "SNACKPARTY/TURTLE/LEO_GOTIT";

        public const string MIKE_COWABUNGA = "SNACKPARTY/TURTLE/MIKE_COWABUNGA";
        public const string MIKE_GOOD = "SNACKPARTY/TURTLE/MIKE_GOOD";
        public const string MIKE_HEADSUP = "SNACKPARTY/TURTLE/MIKE_HEADSUP";
        public const string MIKE_WOOHOO = "SNACKPARTY/TURTLE/MIKE_WOOHOO";

        public const string RAPH_FRESH = "SNACKPARTY/TURTLE/RAPH_FRESH";
        public const string RAPH_LEGIT = "SNACKPARTY/TURTLE/RAPH_LEGIT";

        // INTERACTIONS
        public const string INVENTORY_ADD_GENERIC = "SNACKPARTY/INVENTORY/ADD_GENERIC";
        /// <summary>
        /// Inventory add and remove sounds; each food type has its own add path, with ADD_GENERIC
        /// beside them.
        /// </summary>
        public const string INVENTORY_ADD_PIZZA = "SNACKPARTY/INVENTORY/ADD_PIZZA";
        public const string INVENTORY_ADD_BEVERAGE = "SNACKPARTY/INVENTORY/ADD_BEVERAGE";
        public const string INVENTORY_ADD_YOGHURT = "SNACKPARTY/INVENTORY/ADD_YOGHURT";
        public const string INVENTORY_REMOVE = "SNACKPARTY/INVENTORY/REMOVE";

        /// <summary>
        /// Kitchen object sounds under SNACKPARTY/INTERACTIONS, grouped by object: oven, pizza,
        /// trash can, fridge, cartons, toppings, bottles, yoghurt machine and tacos.
        /// </summary>
        public const string OVEN_CLOSE = "SNACKPARTY/INTERACTIONS/OVEN_CLOSE";
        public const string OVEN_TRAY = "SNACKPARTY/INTERACTIONS/OVEN_TRAY";
        public const string OVEN_DONE = "SNACKPARTY/INTERACTIONS/OVEN_DONE";
        public const string PIZZA_DONE = "SNACKPARTY/INTERACTIONS/PIZZA_DONE";
        public const string PIZZA_LAND = "SNACKPARTY/INTERACTIONS/PIZZA_LAND";
        public const string PIZZA_TAP = "SNACKPARTY/INTERACTIONS/PIZZA_TAP";
        public const string TRASHCAN_OPEN = "SNACKPARTY/INTERACTIONS/TRASHCAN_OPEN";
        public const string TRASHCAN_CLOSE = "SNACKPARTY/INTERACTIONS/TRASHCAN_CLOSE";
        public const string FRIDGE_CLOSE = "SNACKPARTY/INTERACTIONS/FRIDGE_CLOSE";
        public const string FRIDGE_OPEN = "SNACKPARTY/INTERACTIONS/FRIDGE_OPEN";
        public const string CARTONS_TAP = "SNACKPARTY/INTERACTIONS/CARTONS_TAP";
        public const string TOPPING_TAP = "SNACKPARTY/INTERACTIONS/TOPPING_TAP";
        public const string TOPPING_LAND = "SNACKPARTY/INTERACTIONS/TOPPING_LAND";
        public const string CARTON_DROP = "SNACKPARTY/INTERACTIONS/CARTON_DROP";
        public const string CARTON_LAND = "SNACKPARTY/INTERACTIONS/CARTON_LAND";
        public const string BOTTLE_DROP = "SNACKPARTY/INTERACTIONS/BOTTLE_DROP";
        public const string BOTTLE_LAND = "SNACKPARTY/INTERACTIONS/BOTTLE_LAND";
        public const string YOGHURT_CUP = "SNACKPARTY/INTERACTIONS/YOGHURT_CUP";
        public const string YOGHURT_MACHINE_BUTTON = "SNACKPARTY/INTERACTIONS/YOGHURT_MACHINE_BUTTON";
        public const string YOGHURT_MACHINE_IDLE = "SNACKPARTY/INTERACTIONS/YOGHURT_MACHINE_IDLE";
        public const string YOGHURT_POURING = "SNACKPARTY/INTERACTIONS/YOGHURT_POURING";
        public const string TACO_CONSUME = "SNACKPARTY/INTERACTIONS/TACO_CONSUME";
        public const string TACO_FILLING = "SNACKPARTY/INTERACTIONS/TACO_FILLING";
        public const string TACO_FILLING_STACK = "SNACKPARTY/INTERACTIONS/TACO_FILLING_STACK";
        public const string TACO_SHELLS = "SNACKPARTY/INTERACTIONS/TACO_SHELLS";
        public const string TACO_TAKE = "SNACKPARTY/INTERACTIONS/TACO_TAKE";
        public const string TACO_LAND = "SNACKPARTY/INTERACTIONS/TACO_LAND";
 
        // GENERAL AUDIO
        public const string MUSIC_HANGOUT = "HANGOUT/MUSIC";
        /// <summary>
        /// Music paths have no UI or TURTLE category; each _END entry is a separate action, so it
        /// needs its own AudioSet to be found.
        /// </summary>
        public const string MUSIC_PIZZA_PARTY = "SNACKPARTY/MUSIC";
        public const string MUSIC_PIZZA_PARTY_END = "SNACKPARTY/MUSIC_END";
        public const string MUSIC_STARTSCREEN = "STARTSCREEN/MUSIC";
        public const string MUSIC_STARTSCREEN_END = "STARTSCREEN/MUSIC_END";
        /// <summary>
        /// The result screen music sits under a RESULTSCREEN area with no SNACKPARTY prefix, unlike
        /// the RESULT_ entries below.
        /// </summary>
        public const string MUSIC_RESULTSCREEN_FAILURE = "RESULTSCREEN/FAILURE";
        public const string MUSIC_RESULTSCREEN_VICTORY = "RESULTSCREEN/VICTORY";

        // RESULT SCREEN
        public const string RESULT_STAR1_ACHIEVE = "SNACKPARTY/RESULTSCREEN/RESULT_STAR1_ACHIEVE";
        /// <summary>
        /// One achieve path and one highlight path per star index, 1 to 3, plus win and lose
        /// feedback.
        /// </summary>
        public const string RESULT_STAR2_ACHIEVE = "SNACKPARTY/RESULTSCREEN/RESULT_STAR2_ACHIEVE";
        public const string RESULT_STAR3_ACHIEVE = "SNACKPARTY/RESULTSCREEN/RESULT_STAR3_ACHIEVE";
        public const string RESULT_STAR1_HIGHTLIGHT = "SNACKPARTY/RESULTSCREEN/RESULT_STAR1_HIGHTLIGHT";
        public const string RESULT_STAR2_HIGHTLIGHT = "SNACKPARTY/RESULTSCREEN/RESULT_STAR2_HIGHTLIGHT";
        public const string RESULT_STAR3_HIGHTLIGHT = "SNACKPARTY/RESULTSCREEN/RESULT_STAR3_HIGHTLIGHT";
        public const string RESULT_FEEDBACK_WIN = "SNACKPARTY/RESULTSCREEN/RESULT_FEEDBACK_WIN";
        public const string RESULT_FEEDBACK_LOSE = "SNACKPARTY/RESULTSCREEN/RESULT_FEEDBACK_LOSE";

        // CUSTOMIZATION
        public const string MEMORABILIA_REVEAL = "HANGOUT/CUSTOMIZATION/MEMORABILIA_REVEAL";
        /// <summary>
        /// Memorabilia reveal, new and swap sounds sit under HANGOUT/CUSTOMIZATION.
        /// </summary>
        public const string MEMORABILIA_NEW = "HANGOUT/CUSTOMIZATION/MEMORABILIA_NEW";
        public const string MEMORABILIA_SWAP = "HANGOUT/CUSTOMIZATION/MEMORABILIA_SWAP";
    }

    /// <summary>
    /// Commands carried in AudioEvent.AudioCommand, kept apart from the action paths; they are bare
    /// words, not paths.
    /// </summary>
    public class AudioCommands
    {
        /// <summary>
        /// The command that both button senders and PlayUIAudioOnAnimationEvent send.
        /// </summary>
        public const string PLAY = "PLAY";
        public const string PAUSE = "PAUSE";
        public const string UNPAUSE = "UNPAUSE";
        public const string STOP = "STOP";
        public const string STOP_ALL = "STOP_ALL";
    }
}
