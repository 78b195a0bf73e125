/*
 * Builds parts of a 3D code-city scene with the Helix toolkit for SharpDX: it picks top colors for
 * buildings, adds flag markers with text labels, computes smooth vertex normals for meshes, and
 * draws curved arcs with arrowheads between project buildings that depend on each other. A
 * building's color comes first from the dependency-highlight id sets held in fields, then from the
 * comparison state read through the kernel session, and last from the building's own color.
 * Dependency drawing gathers every arc and arrowhead into two shared line builders and adds either
 * zero or two line nodes to the given root, however many dependencies exist.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Drawing;
using SharpDX;
using HelixToolkit.SharpDX.Core;
using HelixToolkit.SharpDX.Core.Model;
using HelixToolkit.SharpDX.Core.Model.Scene;
using NDepend.UI.Base.KernelInterface;
using NDepend.Core.CodeModelComparison;
using GalveNo.API.Treemap;

using NodeBase = NDepend.Core.CodeModelImpl.NodeBase;

namespace NDepend.UI.Panels.Treemap
{
    public partial class Treemap3DHelixRenderer : IDisposable
    {
        /// <summary>
        /// Reached only for the session's compare context, which drives the modified and new code
        /// colors.
        /// </summary>
        private readonly IKernel m_Kernel;

        GroupNode root;

     

        /// <summary>
        /// Node ids (NodeBase.m_Id) read by GetBuildingTopColor; any of these sets may be null, and
        /// a null set simply never matches.
        /// </summary>
        HashSet<int> m_directCycles;
        HashSet<int> m_indirectCycles;
        HashSet<int> m_directCallers;
        HashSet<int> m_directCallees;
        HashSet<int> m_indirectCallers;
        HashSet<int> m_indirectCallees;


        /// <summary>
        /// Returns the first rule that matches, so the order of the checks decides ties: an id in
        /// both m_directCycles and m_directCallers gets the cycle red. The dependency sets and the
        /// center color are consulted only when HighLightDependencies is on; otherwise the
        /// highlight, modified, new and base color rules apply in that order.
        /// </summary>
        private Color4 GetBuildingTopColor(BuildingData b, bool isHighlight,
            CityData cityData, CityCommandsData cityCommandsData, int nodeCenter)
        {
            if (cityCommandsData != null && cityCommandsData.HighLightDependencies)
            {
                int id = b.NodeBase.m_Id;

                // Priority order:
                // 1) center
                if (id == nodeCenter)
                    return new Color4(0.38f, 0.23f, 0.69f, 1f);

                // 2) direct cycle
                if (m_directCycles != null && m_directCycles.Contains(id))
                    return new Color4(1f, 0f, 0.2f, 1f);

                // 3) indirect cycle
                if (m_indirectCycles != null && m_indirectCycles.Contains(id))
                    return new Color4(1f, 0.45f, 0.5f, 1f);

                // 4) direct caller
                if (m_directCallers != null && m_directCallers.Contains(id))
                    return new Color4(0.12f, 0.45f, 0.75f, 1f);

                // 5) direct callee
                if (m_directCallees != null && m_directCallees.Contains(id))
                    return new Color4(0.05f, 0.4f, 0.15f, 1f);

                // 6) indirect caller
                if (m_indirectCallers != null && m_indirectCallers.Contains(id))
                    return new Color4(0f, 0.63f, 1f, 1f);

                // 7) indirect callee
                if (m_indirectCallees != null && m_indirectCallees.Contains(id))
                    return new Color4(0.4f, 0.85f, 0.45f, 1f);
            }

            // fallback logic
            if (isHighlight)
                return new Color4(0.12f, 0.45f, 0.75f, 1f);

            // The compare context can be null when no comparison is loaded, so both comparison
            // checks below guard against it before casting.
            var compareContext = m_Kernel.Session.State.CompareContext;

            // Modified code is tested before added code, so with both flags on a node that passes
            // both tests shows the modified color.
            if (cityData.ShowModifiedCode && compareContext != null &&
                ((ICompareContextInternal)compareContext).CodeWasChanged(b.NodeBase))
            {
                return new Color4(0.55f, 0.35f, 0.9f, 1f);
            }

            if (cityData.ShowNewCode && compareContext != null &&
                ((ICompareContextInternal)compareContext).WasAdded(b.NodeBase))
            {
                return new Color4(1f, 0.75f, 0f, 1f);
            }

            // Nothing above matched, so the building keeps its own color.
            return b.Color;
        }

        /// <summary>
        /// Adds three nodes at (x, z): a pole, a cone cap and a text billboard. Only the cap
        /// carries the building as its Tag.
        /// </summary>
        private void AddProjectBoundaryFlag(
    GroupNode root,
    BuildingData b,       // projectB
    string          infoText,
    float           x,
    float           z)
        {
            // capH sets only the label height; the pole and cone use the literal sizes passed to
            // the builders.
            float poleH    = 120f;
            float poleR    = 10f;
            float capH    = 35f;

            // ── Pole ──────────────────────────────────────────────────────
            var poleBuilder = new MeshBuilder();
            poleBuilder.AddCylinder(new Vector3(x, 0f,          z), new Vector3(x, poleH, z),
                                        2, 8);
            root.AddChildNode(new MeshNode
            {
                Geometry   = poleBuilder.ToMesh(),
                Material   = new DiffuseMaterialCore { DiffuseColor = new Color4(0.7f, 0.8f, 1f, 1f) },
                RenderType = RenderType.Opaque
            });

            // ── Cap ───────────────────────────────────────────────────────
            var capBuilder = new MeshBuilder();

            // The cone starts at the top of the pole and points up along +Y.
            capBuilder.AddCone(new Vector3(x,poleH,z), new Vector3(0,1,0), 12,16, poleR, true, true, 24);

            root.AddChildNode(new MeshNode
            {
                Geometry   = capBuilder.ToMesh(),
                Material   = new DiffuseMaterialCore { DiffuseColor = new Color4(0f, 0.8f, 1f, 1f) },
                RenderType = RenderType.Opaque,
                // Store projectB as a tag so handlers can resolve back to it
                Tag = b
            });

            // ── Text Label ─────────────────────────────────────────────
            Vector3 labelPosition = new Vector3(x, poleH + poleR + capH, z);
            // Label height is 120 + 10 + 35 = 165 units, which places it above the cap.
            var textBill = CreateTextBillboardData(b, infoText, labelPosition, System.Drawing.Color.Green, System.Drawing.Color.White, false);
            root.AddChildNode(textBill);
        }

        /// <summary>
        /// Smooth normals: each triangle's unnormalized face normal is added to its three vertices,
        /// then each sum is normalized. A cross product's length is twice the triangle's area, so
        /// larger triangles weigh more. Any existing Normals are replaced, and the method does
        /// nothing if positions or indices are missing.
        /// </summary>
        public void ComputeMeshNormals(MeshGeometry3D mesh)
        {
            if (mesh.Positions == null || mesh.Indices == null) return;

            var vnormals = new Vector3Collection(Enumerable.Repeat(Vector3.Zero, mesh.Positions.Count));

            // Indices are read as a triangle list, three per triangle.
            for (int i = 0; i < mesh.Indices.Count; i += 3)
            {
                int i0 = mesh.Indices[i];
                int i1 = mesh.Indices[i + 1];
                int i2 = mesh.Indices[i + 2];

                var v0 = mesh.Positions[i0];
                var v1 = mesh.Positions[i1];
                var v2 = mesh.Positions[i2];

                var edge1 = v1 - v0;
                var edge2 = v2 - v0;
                // Winding order fixes the side the normal faces: counter-clockwise v0, v1, v2
                // points one way, clockwise the other.
                var normal = Vector3.Cross(edge1, edge2);

                vnormals[i0] += normal;
                vnormals[i1] += normal;
                vnormals[i2] += normal;
            }

            for (int i = 0; i < vnormals.Count; i++)
            {
                // A zero sum means the vertex belongs to no triangle, or only to degenerate ones,
                // so it gets straight up instead.
                if (vnormals[i] != Vector3.Zero)
                {
                    vnormals[i] = Vector3.Normalize(vnormals[i]);
                }
                else
                {
                    vnormals[i] = new Vector3(0, 1, 0); // Default normal
                }
            }

            mesh.Normals = vnormals;
        }

        /// <summary>
        /// Only buildings of type Project are linked. Each dependency in NodesThatIUse becomes one
        /// arc from the using project to the used one.
        /// </summary>
        public void DrawAllProjectDependencies(GroupNode root, List<BuildingData> allBuildings)
        {
            var projectBuildings = allBuildings
                .Where(b => b.BuildingType == CityNodeType.Project)
                .ToList();

            var arcBuilder  = new LineBuilder();
            var arrowBuilder = new LineBuilder();
            bool hasAnyLine = false;

            foreach (BuildingData source in projectBuildings)
            {
                NodeBase[] deps = source.NodeBase?.NodesThatIUse;
                if (deps == null) continue;

                foreach (NodeBase depNode in deps)
                {
                    // Matched by reference, with a linear scan over the project list. Dependencies
                    // on non-project nodes, and self-references, are skipped.
                    BuildingData target = projectBuildings.FirstOrDefault(b => (object)b.NodeBase == (object)depNode);
                    if (target == null || source == target) continue;
                    AddArcAndArrow(arcBuilder, arrowBuilder, source, target);
                    hasAnyLine = true;
                }
            }

            // No nodes are added when no arc was drawn.
            if (hasAnyLine)
            {
                // ---- Arc lines (cyan) ------------------------------------
                root.AddChildNode(new LineNode
                {
                    Geometry = arcBuilder.ToLineGeometry3D(false),
                    Material = new LineMaterialCore
                    {
                        LineColor = new Color4(0f, 0.8f, 1f, 0.5f),
                        Thickness = 2f
                    },
                    IsHitTestVisible = false
                });

                // ---- Arrow heads (thick blue) ----------------------------
                root.AddChildNode(new LineNode
                {
                    Geometry = arrowBuilder.ToLineGeometry3D(false),
                    Material = new LineMaterialCore
                    {
                        LineColor = (Color4)SharpDX.Color.Blue,
                        Thickness = 5f
                    },
                    IsHitTestVisible = false
                });
            }
        }

        /// <summary>
        /// Draws a quadratic Bezier arc from the source roof to the target roof in 15 straight
        /// segments, then a V-shaped arrowhead at the target end.
        /// </summary>
        private void AddArcAndArrow(
            LineBuilder arcBuilder,
            LineBuilder arrowBuilder,
            BuildingData source,
            BuildingData target)
        {
            // Endpoints sit at the center of each building's top face, 5 units above the roof.
            Vector3 s = new Vector3(source.X + source.Width / 2f, source.Height + 5f, source.Z + source.Depth / 2f);
            Vector3 t = new Vector3(target.X + target.Width  / 2f, target.Height + 5f, target.Z + target.Depth  / 2f);

            float distance = Vector3.Distance(s, t);
            // The control height grows with distance but never drops below 120: 200 units apart
            // gives 70, raised to 120; 1000 apart gives 350. The arc's peak rises only half that
            // high above the chord midpoint, because at u = 0.5 the curve is 0.25s + 0.5control +
            // 0.25t.
            float arcHeight = Math.Max(distance * 0.35f, 120f);

            Vector3 control = (s + t) / 2f;
            control.Y += arcHeight;

            int segments = 15;

            Vector3 prev = s;
            Vector3 arrivalDir = Vector3.Zero;

            // u runs from 1/15 to 1, so the last point equals t exactly. The direction of the last
            // segment is kept as the arrival direction.
            for (int i = 1; i <= segments; i++)
            {
                float u  = i / (float)segments;
                float mu = 1f - u;

                Vector3 pt = mu * mu * s + 2f * mu * u * control + u * u * t;

                arcBuilder.AddLine(prev, pt);

                if (i == segments)
                    arrivalDir = Vector3.Normalize(pt - prev);

                prev = pt;
            }

            // ---- Simple open arrow (V-shape), pointing toward target ------
            const float arrowLength = 40f;
            const float arrowWidth  = 20f;

            Vector3 up = Vector3.UnitY;

            // Side direction: perpendicular to both the arrival direction and world up
            Vector3 forward = Vector3.Normalize(Vector3.Cross(arrivalDir, up));

            // The arrowhead's base lies 40 units back along the arrival direction, with each wing
            // 20 units to either side horizontally.
            Vector3 baseCenter = t - arrivalDir * arrowLength;
            Vector3 leftWing   = baseCenter + forward * arrowWidth;
            Vector3 rightWing  = baseCenter - forward * arrowWidth;

            // Two lines from the tip at t form an open V, not a filled head.
            arrowBuilder.AddLine(t, leftWing);
            arrowBuilder.AddLine(t, rightWing);
        }
    }
}
