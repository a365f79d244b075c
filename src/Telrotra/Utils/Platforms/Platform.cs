/*
 * Lists platform identifiers; by default enum numbering, iOS is 0 and Standalone is 7.
 */
namespace Telrotra.Utils.Platforms {

	public enum Platform {
		iOS,
		Android,
        AppleTV,
        Windows,
        Mac,
		Editor,
		Mobile,
        Standalone
    }
}
