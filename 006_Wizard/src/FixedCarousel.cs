namespace Wizard
{
    /// <summary>
    /// Fixed carousel settings, read from and written to FixedCarouselSettings.xml by Data.
    /// </summary>
    public class FixedCarousel
    {
        public bool IsFixedCarousel { get; set; }
        public double DistanceToClear { get; set; }
        public int ClearingAxis { get; set; }
        public bool MoveOnlyClearanceAndZAxis { get; set; }
    }
}
