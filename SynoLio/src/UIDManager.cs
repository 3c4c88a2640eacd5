/*
 * Maps tuples of one to four string indices to single uint UIDs and back again. A one-key UID is
 * the string index itself, while tuples of two, three or four keys get sequential UIDs from one
 * counter that starts at MULTIKEY_START, so generated UIDs sit at or above that value and no two
 * arities share one. Each arity has a nested dictionary for tuple to UID and a flat dictionary for
 * UID to tuple, and FindUID fills both in the same step. GetUID and the string overloads turn
 * names into indices through the string manager before calling FindUID, and UIDName rebuilds a
 * '|'-joined name from a UID.
 */
using System;
using System.Collections.Generic;

using System.Linq;

using SynoLio;

namespace SynoLio
{
    /// <summary>
    /// This class will manage the entity golden UIDs.  Given a tuple, it will produce a unique UID which is assigned to the tuple.  It also can reverse the mapping going from UID->tuple.
    /// </summary>
    [Serializable]
    public class UIDManager
    {

        /// <summary>
        /// Supplies both the string index for a name and the display text for an index.
        /// </summary>
        private StringManager MyStringManager;

        /// <summary>
        /// Boundary between plain string indices and generated multi-key UIDs; the constructor also
        /// uses it as the first UID to hand out.
        /// </summary>
        public static uint MULTIKEY_START = 1000000000;

        /// <summary>
        /// Next UID to assign; it is shared by all three arities and is only ever incremented.
        /// </summary>
        private uint nextUID;

        /// <summary>
        /// Forward lookups with one nesting level per key; the innermost dictionary holds the UID.
        /// </summary>
        private Dictionary<int, Dictionary<int, uint>> Key1_2 = new Dictionary<int, Dictionary<int, uint>>();
        private Dictionary<int, Dictionary<int, Dictionary<int, uint>>> Key1_3 = new Dictionary<int, Dictionary<int, Dictionary<int, uint>>>();
        private Dictionary<int, Dictionary<int, Dictionary<int, Dictionary<int, uint>>>> key1_4 = new Dictionary<int, Dictionary<int, Dictionary<int, Dictionary<int, uint>>>>();

        /// <summary>
        /// Reverse lookups from a generated UID to the keys that produced it.
        /// </summary>
        private Dictionary<uint, Tuple<int, int>> ComponentsTuple_2 = new Dictionary<uint, Tuple<int, int>>();
        private Dictionary<uint, Tuple<int, int, int>> ComponentsTuple_3 = new Dictionary<uint, Tuple<int, int, int>>();
        private Dictionary<uint, Tuple<int, int, int, int>> ComponentsTuple_4 = new Dictionary<uint, Tuple<int, int, int, int>>();

        /// <summary>
        /// Caches for UIDName and GetUID results, filled on the first request for each.
        /// </summary>
        private Dictionary<uint, String> UIDNames = new Dictionary<uint, string>();
        Dictionary<string, uint> UIDFromNames = new Dictionary<string, uint>();

        public UIDManager(RuntimeContext runtimeContext)
        {
            nextUID = MULTIKEY_START;
            // The manager reference is read once here, so a later replacement on the runtime
            // context is not seen.
            MyStringManager = runtimeContext.RuntimeStringManager;
        }

        /// <summary>
        /// One key needs no table: the index, cast to uint, is the UID, and nothing is recorded.
        /// </summary>
        public uint FindUID(int key1)
        {
            return (uint)key1;
        }

        public uint FindUID(uint key1)
        {
            return key1;
        }


        public uint FindUID(int key1, int key2)
        {

            Dictionary<int, uint> there_2;
            // Missing levels are created on the way down, so the first call for a tuple allocates
            // and later calls only read.
            if (!Key1_2.TryGetValue(key1, out there_2))
            {
                // A negative key is never stored, so it always misses here and is replaced by 0;
                // e.g. FindUID(-3, 7) returns FindUID(0, 7), and FindUID(-3, -4) goes through
                // FindUID(0, -4) to FindUID(0, 0).
                if (key1 < 0)
                {  // If it is a non-StringIndexed value as opposed to key1
                    return FindUID(0, key2);  // Type Erasure
                }
                else
                {
                    there_2 = new Dictionary<int, uint>();
                    Key1_2.Add(key1, there_2);
                }
            }

            uint value;
            if (!there_2.TryGetValue(key2, out value))
            {
                // A negative key2 is checked only after key1's level exists, so the retry reuses
                // that level.
                if (key2 < 0)
                {
                    return FindUID(key1, 0); // Type Erasure
                }

                // For a new tuple, take the next UID and record it in both directions so
                // TwoKeyTuple and UIDName can reverse it; e.g. the first tuple ever seen gets
                // 1000000000 and the next new tuple of any arity gets 1000000001.
                value = nextUID++;
                there_2.Add(key2, value);
                ComponentsTuple_2.Add(value, new Tuple<int, int>(key1, key2));
            }

            return value;

        }

        /// <summary>
        /// Same scheme as the two-key form with one more level; each negative key is swapped for 0
        /// one at a time, left to right, through a recursive call.
        /// </summary>
        public uint FindUID(int key1, int key2, int key3)
        {

            Dictionary<int, Dictionary<int, uint>> there_2;
            if (!Key1_3.TryGetValue(key1, out there_2))
            {
                if (key1 < 0)
                {
                    return FindUID(0, key2, key3);  // Type Erasure
                }
                else
                {
                    there_2 = new Dictionary<int, Dictionary<int, uint>>();
                    Key1_3.Add(key1, there_2);
                }
            }

            Dictionary<int, uint> there_3;
            if (!there_2.TryGetValue(key2, out there_3))
            {
                if (key2 < 0)
                {
                    return FindUID(key1, 0, key3);  // Type Erasure
                }
                else
                {
                    there_3 = new Dictionary<int, uint>();
                    there_2.Add(key2, there_3);
                }
            }

            uint value;
            if (!there_3.TryGetValue(key3, out value))
            {
                if (key3 < 0)
                {
                    return FindUID(key1, key2, 0);  // Type Erasure
                }

                // Draws from the same counter as the other arities, so a three-key UID never
                // equals a two- or four-key one.
                value = nextUID++;
                there_3.Add(key3, value);
                ComponentsTuple_3.Add(value, new Tuple<int, int, int>(key1, key2, key3));
            }

            return value;
        }

        /// <summary>
        /// Four-key form of the same scheme; its reverse entry goes to ComponentsTuple_4.
        /// </summary>
        public uint FindUID(int key1, int key2, int key3, int key4)
        {

            Dictionary<int, Dictionary<int, Dictionary<int, uint>>> there_2;
            if (!key1_4.TryGetValue(key1, out there_2))
            {
                if (key1 < 0)
                {
                    return FindUID(0, key2, key3, key4);  // Type Erasure
                }
                else
                {
                    there_2 = new Dictionary<int, Dictionary<int, Dictionary<int, uint>>>();
                    key1_4.Add(key1, there_2);
                }
            }

            Dictionary<int, Dictionary<int, uint>> there_3;
            if (!there_2.TryGetValue(key2, out there_3))
            {
                if (key2 < 0)
                {
                    return FindUID(key1, 0, key3, key4);  // Type Erasure
                }
                else
                {
                    there_3 = new Dictionary<int, Dictionary<int, uint>>();
                    there_2.Add(key2, there_3);
                }
            }

            Dictionary<int, uint> there_4;
            if (!there_3.TryGetValue(key3, out there_4))
            {
                if (key3 < 0)
                {
                    return FindUID(key1, key2, 0, key4);  // Type Erasure
                }
                else
                {
                    there_4 = new Dictionary<int, uint>();
                    there_3.Add(key3, there_4);
                }
            }

            uint value;
            if (!there_4.TryGetValue(key4, out value))
            {
                if (key4 < 0)
                {
                    return FindUID(key1, key2, key3, 0);  // Type Erasure
                }

                value = nextUID++;
                there_4.Add(key4, value);
                ComponentsTuple_4.Add(value, new Tuple<int, int, int, int>(key1, key2, key3, key4));
            }

            return value;
        }

        /// <summary>
        /// Dispatches on array length; an empty array or one with more than four keys yields 0.
        /// </summary>
        public uint FindUid(int[] keylist)
        {
            uint value = 0;

            switch (keylist.Length)
            {
                case 1:
                    return (uint)keylist[0];

                case 2:
                    return FindUID(keylist[0], keylist[1]);

                case 3:
                    return FindUID(keylist[0], keylist[1], keylist[2]);

                case 4:
                    return FindUID(keylist[0], keylist[1], keylist[2], keylist[3]);
            }

            return value;
        }


        /// <summary>
        /// Returns null when no two-key tuple was given this UID.
        /// </summary>
        public Tuple<int, int> TwoKeyTuple(uint UID)
        {
            Tuple<int, int> getTuple = null;
            ComponentsTuple_2.TryGetValue(UID, out getTuple);

            return getTuple;
        }

        public Tuple<int, int, int> ThreeKeyTuple(uint UID)
        {
            Tuple<int, int, int> getTuple = null;
            ComponentsTuple_3.TryGetValue(UID, out getTuple);

            return getTuple;

        }

        public Tuple<int, int, int, int> FourKeyTuple(uint UID)
        {
            Tuple<int, int, int, int> getTuple = null;
            ComponentsTuple_4.TryGetValue(UID, out getTuple);

            return getTuple;

        }

        /// <summary>
        /// Returns a text description of the UID. Currently very slow
        /// </summary>
        /// <param name="UID"></param>
        /// <returns></returns>
        public String UIDName(uint UID)
        {

            // Below MULTIKEY_START the UID is treated as a plain string index and its text is
            // returned directly, without caching.
            if (UID < MULTIKEY_START)
            {
                if (UID < 0 || UID >= nextUID) { return string.Empty; }
                return MyStringManager.UserVisibleText[(int)UID];
            }

            string word;
            // Multi-key names are built once and then served from the cache.
            if (UIDNames.TryGetValue(UID, out word))
            {
                return word;
            }

            // Don't see a need for lock since the result may be different, but still, as good as each other
            try
            {
                Tuple<int, int> tuple2;
                // Tries the two-, three- and four-key reverse tables in turn and joins the parts'
                // texts with '|'; e.g. a UID made from indices (4, 9) becomes the text of index 4,
                // then "|", then the text of index 9.
                if (ComponentsTuple_2.TryGetValue(UID, out tuple2))
                {
                    word = MyStringManager.UserVisibleText[tuple2.Item1] + "|" +
                            MyStringManager.UserVisibleText[tuple2.Item2];
                    UIDNames.Add(UID, word);
                }
                else
                {
                    Tuple<int, int, int> tuple3;
                    if (ComponentsTuple_3.TryGetValue(UID, out tuple3))
                    {
                        word = MyStringManager.UserVisibleText[tuple3.Item1] + "|" +
                                MyStringManager.UserVisibleText[tuple3.Item2] + "|" +
                                MyStringManager.UserVisibleText[tuple3.Item3];
                        UIDNames.Add(UID, word);
                    }
                    else
                    {
                        Tuple<int, int, int, int> tuple4;
                        if (ComponentsTuple_4.TryGetValue(UID, out tuple4))
                        {
                            word = MyStringManager.UserVisibleText[tuple4.Item1] + "|" +
                                   MyStringManager.UserVisibleText[tuple4.Item2] + "|" +
                                   MyStringManager.UserVisibleText[tuple4.Item3] + "|" +
                                   MyStringManager.UserVisibleText[tuple4.Item4];
                            UIDNames.Add(UID, word);
                        }
                    }

                }

                // If no table holds the UID, word is still null from the failed TryGetValue, so
                // null is returned.
                return word;

            }
            catch (Exception)
            {
                // Any exception while building the name, such as an index outside UserVisibleText,
                // yields an empty string instead.
                return string.Empty;
            }


        }
        /// <summary>
        /// Gets a UID from an entity name, delineated using |'s
        /// </summary>
        /// <param name="entityname"></param>
        public uint GetUID(string entityname)
        {
            uint uidfound = 0;
            // Names that were already resolved return the cached UID without touching the string
            // manager.
            if (UIDFromNames.TryGetValue(entityname, out uidfound))
            {
                return uidfound;
            }
            // The number of '|' parts picks the arity; e.g. "A|B" resolves A and B to indices and
            // calls the two-key FindUID, which creates a UID if the pair is new.
            var stringsFound = entityname.Split('|');

            switch (stringsFound.Length)
            {
                case 1:
                    // With no separator, the whole name's string index is the UID, matching the
                    // one-key FindUID.
                    uidfound = (uint)MyStringManager.GetStringIndex(entityname);
                    break;

                case 2:
                    uidfound = this.FindUID(MyStringManager.GetStringIndex(stringsFound[0]),
                        MyStringManager.GetStringIndex(stringsFound[1]));
                    break;

                case 3:
                    uidfound = this.FindUID(MyStringManager.GetStringIndex(stringsFound[0]),
                        MyStringManager.GetStringIndex(stringsFound[1]),
                        MyStringManager.GetStringIndex(stringsFound[2]));
                    break;

                case 4:
                    uidfound = this.FindUID(MyStringManager.GetStringIndex(stringsFound[0]),
                        MyStringManager.GetStringIndex(stringsFound[1]),
                        MyStringManager.GetStringIndex(stringsFound[2]),
                        MyStringManager.GetStringIndex(stringsFound[3]));
                    break;

                default:
                    // Five or more parts return 0 and are not cached, so the split repeats on
                    // every such call.
                    return uidfound;
            }
            // Only resolved names reach the cache, keyed by the exact input string.
            UIDFromNames.Add(entityname, uidfound);
            return uidfound;
        }

        /// <summary>
        /// Same resolution as GetUID but without the name cache; lengths other than one to four,
        /// including zero, give 0.
        /// </summary>
        public uint FindUID(string[] keyStrings)
        {
            uint uidfound = 0;
            switch (keyStrings.Length)
            {
                case 1:
                    uidfound = (uint)MyStringManager.GetStringIndex(keyStrings[0]);
                    break;

                case 2:
                    uidfound = this.FindUID(MyStringManager.GetStringIndex(keyStrings[0]),
                        MyStringManager.GetStringIndex(keyStrings[1]));
                    break;

                case 3:
                    uidfound = this.FindUID(MyStringManager.GetStringIndex(keyStrings[0]),
                        MyStringManager.GetStringIndex(keyStrings[1]),
                        MyStringManager.GetStringIndex(keyStrings[2]));
                    break;

                case 4:
                    uidfound = this.FindUID(MyStringManager.GetStringIndex(keyStrings[0]),
                        MyStringManager.GetStringIndex(keyStrings[1]),
                        MyStringManager.GetStringIndex(keyStrings[2]),
                        MyStringManager.GetStringIndex(keyStrings[3]));
                    break;
            }

            return uidfound;
        }

        /// <summary>
        /// List counterpart of the array overload, giving identical results for the same strings.
        /// </summary>
        public uint FindUID(List<string> keyStrings)
        {
            uint uidfound = 0;
            switch (keyStrings.Count)
            {
                case 1:
                    uidfound = (uint)MyStringManager.GetStringIndex(keyStrings[0]);
                    break;

                case 2:
                    uidfound = this.FindUID(MyStringManager.GetStringIndex(keyStrings[0]),
                        MyStringManager.GetStringIndex(keyStrings[1]));
                    break;

                case 3:
                    uidfound = this.FindUID(MyStringManager.GetStringIndex(keyStrings[0]),
                        MyStringManager.GetStringIndex(keyStrings[1]),
                        MyStringManager.GetStringIndex(keyStrings[2]));
                    break;

                case 4:
                    uidfound = this.FindUID(MyStringManager.GetStringIndex(keyStrings[0]),
                        MyStringManager.GetStringIndex(keyStrings[1]),
                        MyStringManager.GetStringIndex(keyStrings[2]),
                        MyStringManager.GetStringIndex(keyStrings[3]));
                    break;
            }

            return uidfound;
        }
    }
}
