namespace Wizard
{
    /// <summary>
    /// Touch plate sizes kept in the wizard settings file, in the machine's units.
    /// </summary>
    public class Defaults
    {
        public TouchPlateDefaults TouchPlate { get; set; } = new TouchPlateDefaults();

        public class TouchPlateDefaults
        {
            public GenericPlate GenericTouchPlate { get; set; } = new GenericPlate();
            public AvidPlate AvidTouchPlate { get; set; } = new AvidPlate();
            public Plate SurfacePlate { get; set; } = new Plate();
            public double FastRate { get; set; }
            public double SlowRate { get; set; }
            public double MaxDistance { get; set; }
            public double RetractDistance { get; set; }
        }

        public class Plate
        {
            public double Height { get; set; }
        }

        public class GenericPlate : Plate
        {
            public double Diameter { get; set; }
            public double Bore { get; set; }
        }

        public class AvidPlate : Plate
        {
            public double Diameter { get; set; }
            public double Thickness { get; set; }
        }
    }
}
