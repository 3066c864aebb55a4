/*
 * Holds the per-encoder scale settings for this page as nine EncoderScaleData entries, each
 * recording an axis letter, enable and display flags, counts, velocity and dead band.
 */
namespace Wizard
{
    public partial class Data
    {
        public partial class ScaleInputData : IPageData
        {
            /// <summary>
            /// All nine entries are created up front, so indexes 0 to 8 are never null.
            /// </summary>
            public EncoderScaleData[] Encoders { get; set; } = new EncoderScaleData[]
            {
                new EncoderScaleData(), new EncoderScaleData(),new EncoderScaleData(),
                new EncoderScaleData(), new EncoderScaleData(),new EncoderScaleData(),
                new EncoderScaleData(), new EncoderScaleData(),new EncoderScaleData()
            };

            public class EncoderScaleData
            {
                /// <summary>
                /// 'N' is the default axis letter before any assignment.
                /// </summary>
                public char Axis = 'N';
                public bool Enabled;
                public double Counts;
                public bool Display;
                public double Velocity;
                public int DeadBand;
                
            }
            
        }      
    }

}
