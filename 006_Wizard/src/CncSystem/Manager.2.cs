/*
 * Builds a list from Ether1616.FindAll once, at construction; NumEther1616 reads that list's
 * current count.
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
