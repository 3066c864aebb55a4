/*
 * Builds a list of the Ether1616 objects returned by Ether1616.FindAll at construction, and
 * exposes that list and its count.
 */
using System.Collections.Generic;

namespace Wizard.CncSystem
{
    public class Manager
    {
        public int NumEther1616 { get { return Ether1616s.Count; } }
        public List<Ether1616> Ether1616s { get; private set; }

        public Manager()
        {
            Ether1616s = new List<Ether1616>(Ether1616.FindAll());
        }
    }
}
