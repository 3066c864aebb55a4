/*
 * Validates the current selection in Definitions and reports every problem in one numbered error
 * dialog. RunAndDisplay empties the queue, runs the four checks in a fixed order (required
 * definitions, axis boundaries, IO restrictions, conflicts) and shows the queue only when
 * something was added. The public check methods only append to the shared queue, so calling them
 * directly accumulates messages until the next RunAndDisplay clears it. HasErrors reads that same
 * queue.
 */
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Wizard.Plc.Function;
using Wizard.Resources.Strings;
using Wizard.Utility;

namespace Wizard.Plc
{
    public class ErrorReporter
    {
        public bool HasErrors => errorMessageQueue.Count > 0;

        readonly Definitions definitions;
        readonly List<string> errorMessageQueue = new List<string>();

        public ErrorReporter(Definitions definitions)
        {
            this.definitions = definitions;
        }

        public void RunAndDisplay()
        {
            ClearErrorMessageQueue();
            RunErrorChecks();
            DisplayErrorMessageQueue();
        }

        public void CheckForAxisBoundaryErrors()
        {
            // When the "All" function for the type is selected, the first other selected name
            // containing the type yields one message and stops. SlavedHomeInput is exempt. A
            // selected HomeLimitAll contains both "Home" and "Limit", so it triggers either check.
            void TypeAllCheck(string type)
            {
                if (definitions.IsSelected(type + "All"))
                {
                    foreach (Definition def in definitions.Selected)
                    {
                        if (def.Function.Name.Contains(type) && !def.Function.Name.Equals(type + "All") && !def.Function.Name.Equals("SlavedHomeInput"))
                        {
                            errorMessageQueue.Add(string.Format(Messages.Homeinput, type, type));
                            break;
                        }
                    }
                }
            }

            void HomeLimitCheck()
            {
                // check for things assigned to the same axis and direction
                List<Definition> Boundaries = definitions.Selected.ToList().FindAll(x => x.Function is Boundary);

                // Axes run from 1 to Constants.NumAxes inclusive and are compared with
                // Boundary.Axis.
                for (int i = 1; i <= Constants.NumAxes; i++)
                {
                    List<Definition> AxisBoundaries = Boundaries.FindAll(x => (x.Function as Boundary).Axis == i);
                    if (AxisBoundaries.Any(x => x.Function.Name.Contains("HomeLimit")))
                    {
                        Definition HomeLimit = AxisBoundaries.Find(x => x.Function.Name.Contains("HomeLimit"));
                        // The counts overlap because a HomeLimit name contains both "Home" and
                        // "Limit". A HomeLimit plus a separate home input gives HomeInputs 2 and
                        // one message, and a HomeLimit plus one hard limit gives HardLimits 2.
                        int HomeInputs = AxisBoundaries.Count(x => x.Function.Name.Contains("Home"));
                        int HardLimits = AxisBoundaries.Count(x => x.Function.Name.Contains("Limit"));

                        if (HomeInputs > 1)
                        {
                            errorMessageQueue.Add(Messages.HomeInputError + string.Format(" {0}.", i));
                        }
                        if (HardLimits > 1)
                        {
                            foreach (Definition boundary in AxisBoundaries)
                            {
                                bool IsHomeLimit = boundary.Function.Name.Contains("HomeLimit");
                                // SameDirection is true when this boundary has the same Direction as
                                // the first HomeLimit found on the axis. One message is added per
                                // such boundary.
                                bool SameDirection = (boundary.Function as Boundary).Direction == (HomeLimit.Function as Boundary).Direction;
                                if (!IsHomeLimit && SameDirection)
                                {
                                    errorMessageQueue.Add(Messages.LimitinSameDir + string.Format(" {0}.", i));
                                }
                            }
                        }
                    }
                }
            }

            TypeAllCheck("Limit");
            TypeAllCheck("Home");
            HomeLimitCheck();
        }

        public void CheckForConflicts()
        {
            foreach (Definition def in definitions.Selected)
            {
                // When two selected functions list each other as conflicts, the pair is reported
                // twice, once from each side.
                if (def.Function.Conflicts.Count > 0)
                {
                    foreach (string conflict in def.Function.Conflicts)
                    {
                        if (definitions.IsSelected(conflict))
                        {
                            string errorMessage = string.Format(Messages.ConflictedDefinition, def.Function.DisplayName, definitions.GetDisplayName(conflict));
                            errorMessageQueue.Add(errorMessage);
                        }
                    }
                }
            }
        }

        public void CheckForInvalidIOAssignments()
        {
            foreach (Definition def in definitions.Selected)
            {
                // An empty RestrictedTo accepts any IO number. Otherwise the message lists the
                // allowed numbers joined by ", ": RestrictedTo [1, 2, 5] with IONumber 3 reports
                // "1, 2, 5.".
                if (def.Function.RestrictedTo.Count > 0 &&
                    !def.Function.RestrictedTo.Contains(def.IONumber))
                {
                    StringBuilder stringbuilder = new StringBuilder();

                    for (int i = 0; i < def.Function.RestrictedTo.Count; i++)
                    {
                        if (i != 0)
                        {
                            stringbuilder.Append(", ");
                        }
                        stringbuilder.Append(def.Function.RestrictedTo[i]);
                    }

                    errorMessageQueue.Add(def.Function.Name + " " + Messages.IOAssigned + string.Format(" {0}.", stringbuilder));
                }
            }
        }

        public void CheckForRequiredDefinitions()
        {
            // First pass: globally required functions that are not selected, reported by internal
            // name.
            foreach (Definition def in definitions.Required)
            {
                var name = def.Function.Name;

                if (!definitions.IsSelected(name))
                {
                    errorMessageQueue.Add(name + " " + Messages.RequiredDef);
                }
            }

            // Second pass: dependencies of selected functions. A missing dependency is reported
            // once for each selected function that requires it, by display name, which needs the
            // name to exist in All.
            foreach (Definition def in definitions.Selected)
            {
                if (def.Function.Requires.Count > 0)
                {
                    foreach (string required in def.Function.Requires)
                    {
                        if (!definitions.IsSelected(required))
                        {
                            string errorMessage = string.Format(Messages.MissingDefinition, definitions.GetDisplayName(required));
                            errorMessageQueue.Add(errorMessage);
                        }
                    }
                }
            }
        }

        void ClearErrorMessageQueue()
        {
            errorMessageQueue.Clear();
        }

        void DisplayErrorMessageQueue()
        {
            if (errorMessageQueue.Count > 0)
            {
                StringBuilder stringbuilder = new StringBuilder();
                // AppendLine adds its own newline after the explicit "\n", leaving a blank line
                // before the list numbered from 1.
                stringbuilder.AppendLine(Messages.CorrectPLCError + "\n");

                for (int i = 0; i < errorMessageQueue.Count; i++)
                {
                    stringbuilder.AppendLine(string.Format("{0}. {1}", i + 1, errorMessageQueue[i]));
                }
                MessageUtils.ShowErrorMessage(stringbuilder.ToString());
            }
        }

        void RunErrorChecks()
        {
            CheckForRequiredDefinitions();

            CheckForAxisBoundaryErrors();

            CheckForInvalidIOAssignments();

            CheckForConflicts();
        }
    }
}
