using System;

namespace OpenPhotoAlbum.Controls.PhotoProcessors
{
    public static class ProcessorFactory
    {
        public static IPhotoProcessor CreateProcessor(string name)
        {
            IPhotoProcessor processor = null;
            switch (name)
            {
                case "ni":
                    processor = new NegativeImage();
                    break;
                case "c":
                    processor = new Convax();
                    break;
                case "g":
                    processor = new Glass();
                    break;
                case "m":
                    processor = new Mosaic();
                    break;
                case "o":
                    processor = new OilPainting();
                    break;
                case "ed":
                    processor = new EdgeDetection();
                    break;
                case "e":
                    processor = new Emboss();
                    break;
                case "s":
                    processor = new Sketch();
                    break;
                case "sh":
                    processor = new SketchHeavy();
                    break;
                case "op":
                    processor = new OldPhoto();
                    break;
                case "r":
                    processor = new RoundedCorners();
                    break;
                default:
                    throw new NotImplementedException(name + " is not implemented.");
            }

            return processor;
        }
    }
}
