/*
 * Models a document action as a causal element whose full cause list is a new list built from the
 * values of Causes.
 */
using SynoLio;
using System.Collections.Generic;
using System.Linq;

namespace GarveRo;

public class ActionCausalNode : VCausalElement
{
    public ActionCausalNode (string name) : base(name, ModelTreeNodeType.DocumentAction) { Name = name; }

    public override List<Cause> AllCauses { get { return Causes.Values.ToList(); } }
}
