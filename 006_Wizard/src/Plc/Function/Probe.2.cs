namespace Wizard.Plc.Function
{
    public class Probe : Input
    {
        /// <summary>
        /// Probe input, with no extra settings beyond Input.
        /// </summary>
        public Probe()
        {
        }
    }
}
