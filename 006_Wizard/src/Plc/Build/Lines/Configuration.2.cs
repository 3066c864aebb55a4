/*
 * Builds the Configuration region. It sorts the available definitions by memory bit and adds the
 * ConfigLine of each that has one. It then appends exactly one spindle line, chosen by whether
 * either G540 spindle-off definition is selected.
 */
using System;
using System.Collections.Generic;
using Wizard.Resources;
using Wizard.Utility;
using Manager = Wizard.Plc.Build.Manager;

namespace Wizard.Plc.Build.Lines
{
	class Configuration : LineRegion
	{
		private readonly Definitions definitions;

		public override WizardRegion.RegionName RegionName
		{
			get { return WizardRegion.RegionName.Configuration; }
		}

		public override List<string> Content { get; set; }

		public override string DefineLine
		{
			get { throw new NotImplementedException(); }
		}

		public Configuration(Definitions definitions) : base()
		{
			this.definitions = definitions;
		}

		public override void Build()
		{
			// Copied so that sorting leaves the order inside Definitions untouched.
			var definitionsAvailable = new List<Definition>(definitions.Available);
			definitionsAvailable.Sort((a, b) => a.Function.MemBit.CompareTo(b.Function.MemBit));
			Content = new List<string>();

			foreach (var definition in definitionsAvailable)
			{
				// Definitions with an empty ConfigLine contribute nothing to the region.
				if (definition.Function.ConfigLine != string.Empty) Content.Add(definition.Function.ConfigLine);
			}
			AddG540SpindleStageLogic();
		}

		/// <summary>
		/// Must run after Content is created in Build; it always appends one of the two resource
		/// lines after the sorted lines.
		/// </summary>
		private void AddG540SpindleStageLogic()
		{
			if (definitions.IsSelected("G540SpinRevOff") || definitions.IsSelected("G540SpinFwdOff"))
			{
				Content.Add(Resources.Strings.PageText.G540isSet);
			}
			else
			{
				Content.Add(Resources.Strings.PageText.StandardSpindleisSet);
			}
		}
	}
}
