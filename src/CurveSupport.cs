using ABB.Robotics.RobotStudio;
using ABB.Robotics.RobotStudio.Stations;
using ABB.Robotics.RobotStudio.Stations.Forms;
using System.Collections.Generic;
using System.Linq;

namespace RobotStudio.UI.Modeling
{
    /// <summary>
    /// Shared helpers for the curve panels: reading wires out of the selection and removing
    /// replaced wire bodies.
    /// </summary>
    internal static class CurveSupport
    {
        /// <summary>
        /// Returns a wire only when exactly one object is selected and it resolves to a single
        /// wire; otherwise null.
        /// </summary>
        public static Wire GetSelectedWire()
        {
            var so = Selection.SelectedObjects.SingleSelectedObject;
            if (so is Wire)
                return (Wire) so;

            var p = so as Part;
            // A part counts only when it holds exactly one body; otherwise the selected object
            // itself is tried as a body.
            var b = p != null && p.Bodies.Count == 1 ? p.Bodies[0] : so as Body;

            // Only a wire body with exactly one wire qualifies, so the choice is unambiguous.
            if (b != null && b.BodyType == BodyType.Wire && b.Wires.Count == 1)
                return b.Wires[0];

            return null;
        }

        /// <summary>
        /// Filters out selected wires from the currently selected objects
        /// in the Graphical View.
        /// </summary>
        /// <returns>The selected <see cref="Wire"/>s.</returns>
        internal static IEnumerable<Wire> GetSelectedWires()
        {
            // Get selected wires
            foreach (Wire wire in Selection.SelectedObjects.OfType<Wire>())
                yield return wire;

            // Wires of selected bodies
            foreach (Wire wire in Selection.SelectedObjects.OfType<Body>().SelectMany(b => b.Wires))
                yield return wire;

            // Wires of bodies of selected parts
            foreach (Wire wire in Selection.SelectedObjects.OfType<Part>().SelectMany(p => p.Bodies).SelectMany(b => b.Wires))
                yield return wire;
        }

        /// <summary>
        /// Removes bodies whose wires are all in the given set; a body with any other wire is kept.
        /// </summary>
        public static void DeleteWireBodies(IEnumerable<Wire> wires, bool deleteEmptyPart)
        {
            // Get unique bodies whose wires are all among the given ones
            foreach (var body in wires.Select(w => w.Body).Distinct().Where(b => !((IEnumerable<Wire>) b.Wires).Except(wires).Any()))
            {
                // Remove each body from its parent
                var part = (Part) body.Parent;
                // When deleteEmptyPart is true, a part left with no bodies is also removed from
                // its parent.
                part.Bodies.Remove(body);

                // If the part is empty, remove it from its parent
                if (deleteEmptyPart && part.Bodies.Count == 0)
                    ((IHasGraphicComponents) part.Parent).GraphicComponents.Remove(part);
            }
        }
    }
}
