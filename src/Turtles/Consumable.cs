/*
 * Lists consumables as bit flags, so several of them can be combined into one value.
 */
using System;

namespace Turtles {

    [Flags]
    public enum Consumable {
        /// <summary>
        /// NONE is 1, not 0, so it combines with other flags like any of them and the value 0 has
        /// no name; for example, DRINK_APPLE | TACO gives 2 | 16 = 18.
        /// </summary>
        NONE              = 1,
        
        DRINK_APPLE       = 1 << 1,
        DRINK_MILK        = 1 << 2,
        DRINK_ORANGE      = 1 << 3,
        TACO              = 1 << 4,
        FROYO_STRAWBERRY  = 1 << 5,
        FROYO_MANGO       = 1 << 6,
        PIZZA_PEPERONI    = 1 << 7,
        PIZZA_PINEAPPLE   = 1 << 8,
        PIZZA_VEGGIE      = 1 << 9,
    }
}
