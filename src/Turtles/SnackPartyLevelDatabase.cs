/*
 * A ScriptableObject service holding level configurations: fixed chunks of two or three levels,
 * plus easy, medium and hard pools for random play. GUID lookups search the chunks first, then the
 * easy, medium and hard pools in that order. The timer lookup follows the same split: a chunk
 * supplies its own timer and a pool level gets the shared random timer. GetRandomLevels builds a
 * new chunk from one level per pool, skipping excluded GUIDs, and GetAllLevels merges everything
 * without duplicates or nulls.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Telrotra.Utils.Services;
using UnityEngine;
using UnityEngine.Serialization;
using Random = UnityEngine.Random;

namespace Turtles
{
    public class SnackPartyLevelDatabase : ScriptableObject, IService
    {
        /// <summary>
        /// The format arguments are the pool's field name and this asset's name.
        /// </summary>
        private const string ERR_NOT_ENOUGH_LEVELS = "{0} levels in {1} has less than 1 level, this is not allowed. Make sure there is at least 1 level inside of the configuration.";

        [SerializeField]
        private List<LevelsChunk> nufLevels = null;

        /// <summary>
        /// Data serialized under the name randomLevels loads into this field.
        /// </summary>
        [FormerlySerializedAs("randomLevels")]
        [SerializeField]
        private List<SnackPartyLevelConfiguration> easyRandomLevels = null;

        [SerializeField]
        private List<SnackPartyLevelConfiguration> mediumRandomLevels = null;

        [SerializeField]
        private List<SnackPartyLevelConfiguration> hardRandomLevels = null;

        /// <summary>
        /// Timer for every pool level and for every chunk built by GetRandomLevels.
        /// </summary>
        [SerializeField, Space]
        private int randomLevelsTimerSeconds = 300;

        public List<LevelsChunk> NufLevels => nufLevels;

        /// <summary>
        /// All or nothing: a single unknown id makes the whole result null instead of a shorter
        /// array. An empty ids array gives an empty array.
        /// </summary>
        public SnackPartyLevelConfiguration[] GetLevels(Guid[] ids)
        {
            var levels = new List<SnackPartyLevelConfiguration>();

            foreach (var id in ids)
            {
                var level = GetLevel(id);
                if (level == null) return null;
                levels.Add(level);
            }

            return levels.ToArray();
        }

        /// <summary>
        /// Returns the first match, so a GUID found both in a chunk and in a pool resolves to the
        /// chunk's level. Returns null when nothing matches.
        /// </summary>
        public SnackPartyLevelConfiguration GetLevel(Guid id)
        {
            SnackPartyLevelConfiguration level;

            foreach (var levels in nufLevels)
            {
                if (levels.TryGetLevel(id, out level))
                {
                    return level;
                }
            }

            level = SearchLevelsForGuid(id, easyRandomLevels);
            if (level != null) return level;

            level = SearchLevelsForGuid(id, mediumRandomLevels);
            if (level != null) return level;

            level = SearchLevelsForGuid(id, hardRandomLevels);
            if (level != null) return level;

            return null;
        }

        public bool IsNUFLevel(Guid id)
        {
            foreach (var levels in nufLevels)
            {
                if (levels.TryGetLevel(id, out var _))
                {
                    return true;
                }
            }

            return false;
        }
        /// <summary>
        /// Requires nufLevels to contain at least one chunk; otherwise the indexing throws.
        /// </summary>
        public bool IsNUFFirstLevel(Guid id) => nufLevels[0].LevelIds[0] == id;
        /// <summary>
        /// The value is returned and also written to the out parameter. A result of -1, with an
        /// error logged, means the id is in no chunk or pool. The chunk loop does not stop at a
        /// match, so if an id appears in several chunks, the last one's timer wins.
        /// </summary>
        public int GetTimerTimeSeconds(Guid id, out int seconds)
        {
            seconds = -1;

            foreach (var levels in nufLevels)
            {
                if (levels.TryGetLevel(id, out var _))
                {
                    seconds = levels.TimerTimeSeconds;
                }
            }

            if (seconds < 0)
            {
                // All three pools are searched even after a hit, because only whether any of them
                // matched is used.
                var levels1 = SearchLevelsForGuid(id, easyRandomLevels);
                var levels2 = SearchLevelsForGuid(id, mediumRandomLevels);
                var levels3 = SearchLevelsForGuid(id, hardRandomLevels);
                if (levels1 != null || levels2 != null || levels3 != null)
                {
                    seconds = randomLevelsTimerSeconds;
                }
            }

            if (seconds < 0)
            {
                Debug.LogError("Could not find the timer's time for the level with id " + id);
            }

            return seconds;
        }

        /// <summary>
        /// One random level per difficulty, in the order easy, medium, hard, grouped with the
        /// shared random timer.
        /// </summary>
        public LevelsChunk GetRandomLevels(Guid[] exclude)
        {
            return new LevelsChunk(
                GetLevelFrom(exclude, easyRandomLevels, nameof(easyRandomLevels)),
                GetLevelFrom(exclude, mediumRandomLevels, nameof(mediumRandomLevels)),
                GetLevelFrom(exclude, hardRandomLevels, nameof(hardRandomLevels)),
                randomLevelsTimerSeconds
            );
        }

        public SnackPartyLevelConfiguration[] GetAllLevels()
        {
            List<SnackPartyLevelConfiguration> levels = new List<SnackPartyLevelConfiguration>();

            foreach (var chunk in nufLevels)
            {
                // Each chunk yields two or three entries. Nulls and levels repeated across chunks
                // are skipped.
                foreach (var level in chunk.Levels)
                {
                    if(levels.Contains(level) == false && level != null)
                        levels.Add(level);
                }
            }
            
            AggregateUniquely(ref levels, easyRandomLevels);
            AggregateUniquely(ref levels, mediumRandomLevels);
            AggregateUniquely(ref levels, hardRandomLevels);

            return levels.ToArray();
        }

        /// <summary>
        /// Throws when filtering leaves nothing, for example a two-level pool whose GUIDs are both
        /// in exclude.
        /// </summary>
        private SnackPartyLevelConfiguration GetLevelFrom(Guid[] exclude, List<SnackPartyLevelConfiguration> levels, string listName)
        {
            var filtearedLevels = FilterLevels(exclude, levels);

            if (filtearedLevels.Count < 1)
            {
                throw new Exception(string.Format(ERR_NOT_ENOUGH_LEVELS, listName, name));
            }

            return PickRandomLevel(filtearedLevels);
        }

        private List<SnackPartyLevelConfiguration> FilterLevels(Guid[] exclude, List<SnackPartyLevelConfiguration> levelsToFilter)
        {
            var filteredLevels = new List<SnackPartyLevelConfiguration>(levelsToFilter);

            // After a Remove the index steps back, so the element that moved into slot i is
            // checked next. Removing B from [A,B,C] moves C to index 1, and i-- followed by ++i
            // revisits it.
            for  (var i = 0; i < filteredLevels.Count; ++i)
            {
                var level = filteredLevels[i];

                if(GuidArrayContainsLevel(exclude, level))
                {
                    filteredLevels.Remove(level);
                    i--;
                }
            }

            return filteredLevels;
        }

        private SnackPartyLevelConfiguration PickRandomLevel(List<SnackPartyLevelConfiguration> levels)
        {
            // The int overload of Random.Range excludes its maximum, so the index falls in
            // 0..Count-1.
            var index = Random.Range(0, levels.Count);

            return levels[index];
        }

        private SnackPartyLevelConfiguration SearchLevelsForGuid(Guid guid, List<SnackPartyLevelConfiguration> levels)
        {
            foreach (var level in levels)
            {
                if (level.GUID == guid)
                {
                    return level;
                }
            }

            return null;
        }

        private void AggregateUniquely(ref List<SnackPartyLevelConfiguration> addTo, List<SnackPartyLevelConfiguration> addFrom)
        {
            foreach (var level in addFrom)
            {
                if (addTo.Contains(level) == false && level != null)
                    addTo.Add(level);
            }
        }

        private bool GuidArrayContainsLevel(Guid[] guids, SnackPartyLevelConfiguration snackPartyLevel)
        {
            for (int i = 0; i < guids.Length; ++i)
            {
                if (guids[i] == snackPartyLevel.GUID)
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Two or three levels sharing one timer. A null level3 makes a two-level chunk, while
        /// level1 and level2 must be set because their GUIDs are read without a null check.
        /// </summary>
        [Serializable]
        public class LevelsChunk
        {
            [SerializeField]
            private SnackPartyLevelConfiguration level1 = null;
            [SerializeField]
            private SnackPartyLevelConfiguration level2 = null;
            [SerializeField]
            private SnackPartyLevelConfiguration level3 = null;
            [SerializeField]
            private int timerTimeSeconds = 300;

            public IEnumerable<SnackPartyLevelConfiguration> Levels
            {
                get
                {
                    if (level3 == null) return new List<SnackPartyLevelConfiguration>(new SnackPartyLevelConfiguration[] { level1, level2 });

                    return new List<SnackPartyLevelConfiguration>(new SnackPartyLevelConfiguration[] { level1, level2, level3 });
                }
            }

            public Guid[] LevelIds
            {
                get
                {
                    if (level3 == null) return new Guid[] { level1.GUID, level2.GUID };
                    return new Guid[] { level1.GUID, level2.GUID, level3.GUID };
                }
            }

            public bool TryGetLevel(Guid guid, out SnackPartyLevelConfiguration level)
            {
                if (level1.GUID == guid)
                {
                    level = level1;
                    return true;
                }

                if (level2.GUID == guid)
                {
                    level = level2;
                    return true;
                }

                if (level3 != null && level3.GUID == guid)
                {
                    level = level3;
                    return true;
                }

                level = null;
                return false;
            }

            public int TimerTimeSeconds => timerTimeSeconds;

            public LevelsChunk(SnackPartyLevelConfiguration level1, SnackPartyLevelConfiguration level2, SnackPartyLevelConfiguration level3, int timerTimeSeconds)
            {
                Debug.Log("made new random chunk");
                this.level1 = level1;
                this.level2 = level2;
                this.level3 = level3;
                this.timerTimeSeconds = timerTimeSeconds;
            }
        }
    }
}
