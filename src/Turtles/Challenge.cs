/*
 * Lists challenge kinds; NONE is 0, the value of an unset Challenge.
 */
namespace Turtles {

    public enum Challenge {
        NONE,
        SNACK_PARTY,
        SEWER_ASSAULT,
        OOZESQUITO_ESCAPE,
        MEMORABILIA
    }
}
