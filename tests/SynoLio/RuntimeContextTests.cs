/*
 * Checks the name tables of the runtime. Strings are interned ignoring case, literal strings get
 * variable names, and entity names turn into UIDs, including two-key names. RuntimeContext builds
 * its per-entity-type index maps from compiled entity type information.
 */
using System.Collections.Generic;
using System.Linq;
using SynoLio;
using Xunit;

namespace Tests.SynoLio
{
    public class RuntimeContextTests
    {
        [Fact]
        public void StringsAreInternedIgnoringCase()
        {
            var strings = new StringManager();

            int index = strings.GetStringIndex("Alpha");

            // ALPHA finds the index of Alpha, and the first spelling is kept as the user name.
            Assert.Equal(index, strings.GetStringIndex("ALPHA"));
            Assert.Equal("Alpha", strings.GetUserName(index));
            // Index 0 is kept for the empty string and has no user name.
            Assert.Equal(0, strings.GetStringIndex(""));
            Assert.Null(strings.GetUserName(0));
        }

        [Fact]
        public void StringTableGrowsPastItsFirstSize()
        {
            var strings = new StringManager();
            for (int i = 0; i < 1500; i++)
                strings.GetStringIndex("s" + i);

            // Because index 0 is the empty string, s0 gets 1 and s1400 gets 1401, and the 1500
            // names force the table to grow.
            Assert.Equal("s1400", strings.GetUserName(1401));
        }

        [Fact]
        public void LiteralStringsShareAnIndexWithTheirRuntimeForm()
        {
            var literals = new LiteralStringManager();

            int index = literals.GetStringIndex("Red");

            Assert.Equal(index, literals.GetStringIndex("Red"));
            Assert.Equal("Red", literals.GetUserName(index));
            // The dot becomes DOT and the name gets the Literal_ prefix.
            Assert.Equal("Literal_aDOTb", LiteralStringManager.GCVariableName("a.b"));
        }

        [Fact]
        public void EntityNamesTurnIntoUidsAndBack()
        {
            var uids = new RuntimeContext().RuntimeUIDManager;

            uint single = uids.GetUID("Bob");
            // A name with a bar is a two-key name and gets a UID at or above MULTIKEY_START.
            uint pair = uids.GetUID("Bob|Smith");

            Assert.True(pair >= UIDManager.MULTIKEY_START);
            Assert.Equal("Bob", uids.UIDName(single));
            Assert.Equal("Bob|Smith", uids.UIDName(pair));
            Assert.Equal(pair, uids.FindUID(new[] { "Bob", "Smith" }));
            // A negative first key finds the same UID as key 0.
            Assert.Equal(uids.FindUID(0, 7), uids.FindUID(-3, 7));
            // TwoKeyTuple splits a two-key UID into its parts, so GetUID("Smith") must return the
            // UID the pair already uses for its second key.
            Assert.Equal(System.Tuple.Create((int)single, (int)uids.GetUID("Smith")), uids.TwoKeyTuple(pair));
        }

        /// <summary>
        /// Implementations of the two interfaces that InitializeFromEntityTypeInformation reads,
        /// holding only settable values.
        /// </summary>
        private class EntityTypeInformation : IEntityTypeInformation
        {
            public string EntityTypeName { get; set; }
            public bool IsCollection { get; set; }
            public bool IsSingular { get; set; }
            public IEnumerable<KeyValuePair<string, int>> AllVariableIndexDictionary { get; set; } = new Dictionary<string, int>();
            public IEnumerable<KeyValuePair<string, int>> AttributeIndex { get; set; } = new Dictionary<string, int>();
            public IEnumerable<string> KeyAttributeNames { get; set; }
            public Dictionary<string, int> TableLookupIndexDictionary { get; set; }
        }

        private class RuntimeGlobals : IVentityRuntimeGlobals
        {
            public Dictionary<string, int> EntityTypeIndices { get; } = new Dictionary<string, int>();
            public Dictionary<string, IEntityTypeInformation> EntityTypeInfoDictionary { get; } = new Dictionary<string, IEntityTypeInformation>();
        }

        [Fact]
        public void IndexMapsComeFromTheCompiledEntityTypes()
        {
            var globals = new RuntimeGlobals();
            // Person is singular with two variables and a key attribute; People is a collection
            // with none.
            globals.EntityTypeInfoDictionary["Person"] = new EntityTypeInformation
            {
                EntityTypeName = "Person",
                IsSingular = true,
                AllVariableIndexDictionary = new Dictionary<string, int> { { "Age", 0 }, { "Income", 1 } },
                AttributeIndex = new Dictionary<string, int> { { "Id", 0 } },
                KeyAttributeNames = new[] { "Id" },
            };
            globals.EntityTypeInfoDictionary["People"] = new EntityTypeInformation { EntityTypeName = "People", IsCollection = true };
            var context = new RuntimeContext();

            context.InitializeFromEntityTypeInformation(globals);

            // The index maps are keyed by the normalized form of the entity type name, while
            // SingularEntityHashSet holds Person as given.
            string person = global::SynoLio.Naming.VarNameNormalizer.FromUserInputForm("Person", false);
            Assert.Equal(1, context.VariableIndexesByEntityType[person].Values.Last());
            Assert.Single(context.AttributeIndexesByEntityType[person]);
            Assert.Single(context.KeyAttributesByEntityType[person]);
            Assert.Contains("Person", context.SingularEntityHashSet);
            // Only Person has a variable map because the People collection adds none. With no
            // table lookups, the table function map is empty.
            Assert.Single(context.VariableIndexesByEntityType);
            Assert.Empty(context.TableFunctionsByEntityType);
        }
    }
}
