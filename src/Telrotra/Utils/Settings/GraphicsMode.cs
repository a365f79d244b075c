/*
 * Lists quality modes; LOW, MEDIUM and HIGH are 0, 1 and 2, while CUSTOM is 4.
 */
namespace Telrotra.Utils.Settings {

    public enum GraphicsMode {
        LOW,MEDIUM,HIGH,CUSTOM=4
    }
}
