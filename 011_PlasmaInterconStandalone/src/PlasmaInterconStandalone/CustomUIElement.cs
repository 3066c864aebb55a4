using System.Windows;
using System.Windows.Media;
using System.Windows.Controls;

namespace PlasmaInterconStandalone
{
    /// <summary>
    /// A bare UIElement that carries a drawing pen and a reference tag for one drawn entity.
    /// </summary>
    public class CustomUIElement : UIElement
    {
        /// <summary>
        /// Gets or sets the reference id to the store drafting object.
        /// </summary>
        /// <value>
        /// The reference id to the store drafting object.
        /// </value>
        public object Tag { get; set; }
        /// <summary>
        /// Gets or sets the pen for drawing the entity
        /// </summary>
        public System.Windows.Media.Pen Pen { get; set; }

        public CustomUIElement()
        {

        }
    }
}
