/*
 * An abstract input tied to one axis and a travel direction, defaulting to 0 and None.
 */
namespace Wizard.Plc.Function
{    
    public abstract class Boundary : Input
    {
        public int Axis { get; set; } = 0;
        public Direction Direction { get; set; } = Direction.None;

        protected Boundary()
        {
        }
   }
}
