/*
 * Holds the short string codes for the eleven visual effects. Each code is distinct, so a code
 * names exactly one effect, and the class holds only constants and no state.
 */
namespace OpenPhotoAlbum.Controls.PhotoProcessors
{
    public class VisualEffects
    {
        public const string NegativeImage = "ni";
        public const string EdgeDetection = "ed";
        public const string Emboss = "e";
        public const string Glass = "g";
        public const string Mosaic = "m";
        public const string Convax = "c";
        public const string OilPainting = "o";
        public const string Sketch = "s";
        public const string SketchHeavy = "sh";
        public const string OldPhoto = "op";
        public const string RoundedCorners = "r";
    }
}
