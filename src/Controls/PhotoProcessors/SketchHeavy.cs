/*
 * A Sketch effect that sets its two thresholds to 0.18 and 0.16.
 */
namespace OpenPhotoAlbum.Controls.PhotoProcessors
{
    public class SketchHeavy : Sketch
    {
        public SketchHeavy()
            : base()
        {
            this.SetThreshold(0.18f, 0.16f);
        }
    }
}
