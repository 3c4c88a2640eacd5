/*
 * Checks that an action puts each attribute after the attributes its equation draws on.
 */
using System.Collections.Generic;
using GarveRo;
using Xunit;

namespace Tests.GarveRo
{
    public class ActionSequencingTests
    {
        [Fact]
        public void ActionAttributesAreSetAfterTheAttributesTheyUse()
        {
            var person = new EntityType("Person");
            var move = new VAction("Move", person.MyTag);
            var city = new VAttribute("City");
            var region = new VAttribute("Region");
            var note = new VAttribute("Note");
            // City's equation uses Region, so the input order city, region, note becomes region,
            // city, note, with Note, which uses nothing, left last.
            city.PrimaryEquationCauses.Add(new Cause(CausalType.Information, "", region));

            var order = move.SequencedActionAttributes(new List<VAttribute> { city, region, note });

            Assert.Equal(new[] { region, city, note }, order);
        }
    }
}
