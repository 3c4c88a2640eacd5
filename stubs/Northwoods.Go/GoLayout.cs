// Stand-in for Northwoods.Go.Layout's GoLayoutForceDirected: a plain force-directed layout
// (springs along links, repulsion between nodes) over a network built from the document or a
// collection. Written from this program's callers; own code.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;

namespace Northwoods.Go.Layout
{
    /// <summary>
    /// PerformLayout builds the network from the document when none was set. It then runs a fixed
    /// number of cooling iterations in which only the network's nodes move, while every other
    /// document node pushes and pulls as a fixed anchor. Finally, the moved nodes are shifted back
    /// to their old centre of mass and their links are rerouted.
    /// </summary>
    public class GoLayoutForceDirectedNetwork
    {
        internal readonly List<GoObject> Nodes = new List<GoObject>();
        internal readonly List<IGoLink> Links = new List<IGoLink>();
        public void AddNodesAndLinksFromCollection(IEnumerable<GoObject> coll, bool onlyTopLevel)
        {
            foreach (var o in coll)
                if (o is IGoLink l) { if (!Links.Contains(l)) Links.Add(l); }
                else if (o is IGoNode && !Nodes.Contains(o)) Nodes.Add(o);
        }
    }

    public class GoLayoutForceDirected
    {
        public GoDocument Document { get; set; }
        public GoLayoutForceDirectedNetwork Network { get; set; }
        public int MaxIterations { get; set; } = 200;
        public float SpringLength { get; set; } = 120;
        public GoLayoutForceDirectedNetwork CreateNetwork() => new GoLayoutForceDirectedNetwork();

        /// <summary>Moves the network's nodes (the whole document's when no network was given);
        /// other nodes take part as fixed obstacles and anchors.</summary>
        public virtual void PerformLayout()
        {
            if (Network == null) { Network = CreateNetwork(); Network.AddNodesAndLinksFromCollection(Document, true); }
            var movable = Network.Nodes;
            if (movable.Count == 0) return;
            var all = Document == null ? movable : Document.Where(o => o is IGoNode).Union(movable).ToList();
            var pos = all.ToDictionary(o => o, o => o.Center);
            var links = Document == null ? Network.Links : Document.OfType<IGoLink>().Union(Network.Links).ToList();
            var rnd = new Random(1);
            for (int it = 0; it < MaxIterations; it++)
            {
                float temp = SpringLength * (1 - (float)it / MaxIterations) / 4 + 0.5f;
                foreach (var n in movable)
                {
                    float fx = 0, fy = 0; var p = pos[n];
                    foreach (var m in all)
                    {
                        if (m == n) continue;
                        var q = pos[m];
                        float dx = p.X - q.X, dy = p.Y - q.Y, d2 = dx * dx + dy * dy;
                        if (d2 < 0.01f) { dx = (float)rnd.NextDouble() - 0.5f; dy = (float)rnd.NextDouble() - 0.5f; d2 = 0.01f; }
                        if (d2 > 4 * SpringLength * SpringLength) continue;   // far nodes no longer push
                        float rep = SpringLength * SpringLength / d2;
                        fx += dx * rep; fy += dy * rep;
                    }
                    foreach (var l in links)
                    {
                        var other = l.FromNode?.GoObject == n ? l.ToNode?.GoObject : l.ToNode?.GoObject == n ? l.FromNode?.GoObject : null;
                        if (other == null || other == n || !pos.ContainsKey(other)) continue;
                        var q = pos[other];
                        float dx = q.X - p.X, dy = q.Y - p.Y, d = (float)Math.Sqrt(dx * dx + dy * dy) + 0.01f;
                        float k = (d - SpringLength) / d;
                        fx += dx * k; fy += dy * k;
                    }
                    float f = (float)Math.Sqrt(fx * fx + fy * fy);
                    if (f > temp) { fx *= temp / f; fy *= temp / f; }
                    pos[n] = new PointF(p.X + fx, p.Y + fy);
                }
            }
            // keep the moved nodes' centre of mass where it was
            float cx = movable.Average(n => pos[n].X - n.Center.X), cy = movable.Average(n => pos[n].Y - n.Center.Y);
            foreach (var n in movable) n.Center = new PointF(pos[n].X - cx, pos[n].Y - cy);
            foreach (var l in links.OfType<GoLink>()) l.CalculateStroke();
        }
    }
}
