namespace Wizard.Plc.Function
{
    /// <summary>
    /// Adds Axis and Direction to inputs. Direction defaults to None.
    /// </summary>
    public abstract class Boundary : Input
    {
        #region Public properties

        public int Axis { get; set; }
        public Direction Direction { get; set; } = Direction.None;

        #endregion Public properties

        /// <summary>
        /// Home/limit table columns; numbered like Wizard.Direction, which Data casts into them.
        /// </summary>
        public enum Directions { Minus, Plus, InPlace, None }

        #region Construction

        protected Boundary()
        {
        }

        #endregion Construction
    }
}
