/*
 * Exposes a static class with parameterless key-down and key-up methods that callers use without
 * an instance.
 */
namespace Telrotra.Utils.Debugging
{
  public static class KeyboardSend
  {
    public static void KeyDown()
    {
    }

    public static void KeyUp()
    {
    }
  }
}
