/*
 * Holds serializable slot-machine configuration: sprite name lists per symbol, stop sounds and
 * particle prefabs, symbol sizes, and plain settings objects for effects, bonuses, scatters, win
 * screens and flying-sack odds. SymbolSpritesDefinitions and SymbolsStopDefinitions scan their
 * lists with List.Find, matching on an OddsData.SYMBOLS value or an item identifier string, and
 * the first matching entry wins. HeightConfiguration answers its lookups from a dictionary keyed
 * by item identifier, which is rebuilt from its fields by the constructor, setHasJackpot,
 * setMachineType and Refreash. Until one of those runs, edits to fields such as addedSymbols or
 * hasMysteryBox are not seen by its lookups. Sounds and prefabs are loaded through
 * ResourceManager.sharedManager under a caller-given request tag, and the stop particle prefabs
 * are cached after their first load.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using MelriRia;

namespace MelriRia
{
	/// <summary>
	/// Maps symbols and item identifiers to sprite name lists. Every lookup is a linear scan, so if
	/// two entries share a key the earlier one in symbolsList is used.
	/// </summary>
	[Serializable]
	public class SymbolSpritesDefinitions
	{
		/// <summary>
		/// Has no initializer, unlike the lists in the other classes here, so it must be assigned
		/// by serialization or by the caller before any lookup runs.
		/// </summary>
		public List<SymbolSpriteNames> symbolsList;
		
		public SymbolSpritesDefinitions()
		{
		}
		
		/// <summary>
		/// Matches on symbol only, so when several entries share a symbol but differ by
		/// itemIdentifier, the first one in the list is used. Logs an error when nothing matches.
		/// </summary>
		public List<string> GetSymbolSpriteNames(OddsData.SYMBOLS symbol)
		{				
			SymbolSpriteNames definition = symbolsList.Find(delegate(SymbolSpriteNames x)
													{
														return x.symbol == symbol;
													});
			
            if (definition == null)
            {
				LogManager.sharedManager.LogError("Could not find sprite name for:" + symbol);
    		}
			
			return definition.spriteNames;
		}

        /// <summary>
        /// Looks for an exact itemIdentifier match first and falls back to the symbol only when no
        /// entry has that identifier. Example: with no entry whose identifier is "NORMAL_1" but one
        /// whose symbol is NORMAL_1, that entry's spriteNames are returned.
        /// </summary>
        public List<string> GetSymbolSpriteNames(OddsData.SYMBOLS symbol, string itemIdentifier)
        {
            SymbolSpriteNames definition = symbolsList.Find(delegate(SymbolSpriteNames x)
            {
                return x.itemIdentifier == itemIdentifier;
            });
            if (definition == null)
            {
                definition = symbolsList.Find(delegate(SymbolSpriteNames x)
                {
                    return x.symbol == symbol;
                });

                if (definition == null)
                {
                    LogManager.sharedManager.LogError("Could not find sprite name for:" + symbol);
                }
            }
            return definition.spriteNames;
        }
		/// <summary>
		/// Returns a new list, so callers can change it without altering the definition. It holds
		/// spriteNames followed by tallSpriteNames when those exist and are non-empty. Example:
		/// spriteNames [a, b] and tallSpriteNames [c] give [a, b, c]. Logs an error and returns
		/// null when no entry has the identifier.
		/// </summary>
		public List<string> GetSymbolSpriteNames(string itemIdentifier)
        {
            SymbolSpriteNames definition = symbolsList.Find(delegate(SymbolSpriteNames x)
            {
                return x.itemIdentifier == itemIdentifier;
            }); 
						if(definition!= null)
						{
							List<string> backing = new List<string>(definition.spriteNames);
							if(definition.tallSpriteNames != null && definition.tallSpriteNames.Count > 0)
							{
								backing.AddRange(definition.tallSpriteNames);
							}
							return backing;
						}
						else
						{
            	LogManager.sharedManager.LogError("Could not find sprite name for:" + itemIdentifier);
            }
            return null;
        }

		/// <summary>
		/// Matches on symbol only and logs nothing; the result is the entry's tallSpriteNames as
		/// stored, which may be null.
		/// </summary>
		public List<string> GetTallSymbolSpriteNames(OddsData.SYMBOLS symbol)
		{		
			SymbolSpriteNames definition = symbolsList.Find(delegate(SymbolSpriteNames x)
													{
														return x.symbol == symbol;
													});
			
			return definition.tallSpriteNames;
		}

		/// <summary>
		/// Returns null when no entry has the identifier, and that null is the signal the
		/// SymbolDimensions overload uses to fall back to the symbol type.
		/// </summary>
		public List<string> GetTallSymbolSpriteNames(string itemIdentifier)
		{		
			SymbolSpriteNames definition = symbolsList.Find(delegate(SymbolSpriteNames x)
													{
														return x.itemIdentifier == itemIdentifier;
													});
			
			if (definition == null) 
			{
				return null;
			}
			
			return definition.tallSpriteNames;
		}

		/// <summary>
		/// Tries the item identifier first, then the primary symbol type. The fallback also runs
		/// when a matching entry exists but its tallSpriteNames is null, not only when no entry
		/// matches.
		/// </summary>
		public List<string> GetTallSymbolSpriteNames(SymbolDimensions symbolDimensions)
		{		
			List<string> names = GetTallSymbolSpriteNames(symbolDimensions.itemIdentifier);
			if(names == null)
			{
				names = GetTallSymbolSpriteNames(symbolDimensions.symbolIdentifier);
			}
			
			return names;
		}
		/// <summary>
		/// Uses the same itemIdentifier-then-symbol lookup, and returns tallSpriteNames.
		/// </summary>
		public List<string> GetTallSymbolSpriteNames(OddsData.SYMBOLS symbol, string itemIdentifier)
        {
            // Unlike the SymbolDimensions overload, the symbol fallback here runs only when no
            // entry has the identifier; a matching entry with null tallSpriteNames returns null.
            SymbolSpriteNames definition = symbolsList.Find(delegate(SymbolSpriteNames x)
            {
                return x.itemIdentifier == itemIdentifier;
            });
            if (definition == null)
            {
                definition = symbolsList.Find(delegate(SymbolSpriteNames x)
                {
                    return x.symbol == symbol;
                });

                if (definition == null)
                {
                    LogManager.sharedManager.LogError("Could not find sprite name for:" + symbol);
                }
            }
            return definition.tallSpriteNames;
        }

		/// <summary>
		/// Returns false when no entry has the symbol, so absent symbols are treated as
		/// non-animated.
		/// </summary>
		public bool SymbolHasSpriteAnimation(OddsData.SYMBOLS symbol)
        {
            SymbolSpriteNames definition = symbolsList.Find(delegate(SymbolSpriteNames x)
            {
                return x.symbol == symbol;
            });

            if (definition != null)
            {
                return definition.hasSpriteAnimation;
            }         

            return false;
        }

		/// <summary>
		/// Same as the symbol overload but keyed by itemIdentifier; false when no entry matches.
		/// </summary>
		public bool SymbolHasSpriteAnimation(string itemIdentifier)
        {
            SymbolSpriteNames definition = symbolsList.Find(delegate(SymbolSpriteNames x)
            {
                return x.itemIdentifier == itemIdentifier;
            });

            if (definition != null)
            {
                return definition.hasSpriteAnimation;
            }

            return false;
        }
	}
	
	/// <summary>
	/// Holds item identifiers with their generated prefab graphic names; the list starts empty, so
	/// an unset configuration yields no entries rather than null.
	/// </summary>
	[Serializable]
	public class SymbolGeneratedGraphicPrefabDefinitions
	{
		public List<SymbolGeneratedGraphicPrefabNames> symbolsList = new List<SymbolGeneratedGraphicPrefabNames>();

		public SymbolGeneratedGraphicPrefabDefinitions()
		{
		}
	}
	
	/// <summary>
	/// Per-symbol settings for what happens when a symbol stops on a reel: stop sounds, particle
	/// prefabs, win thresholds and reel restrictions.
	/// </summary>
	[Serializable]
	public class SymbolsStopDefinitions
	{					
		public List<SymbolStopDefinition> symbolsList = new List<SymbolStopDefinition>();
		public bool useSecondarySymbolTypes;
			
		/// <summary>
		/// These private caches are not serialized by Unity's default serializer. Each is filled on
		/// first request and then reused, so the resourceRequestTag from that first call is the one
		/// the prefab was loaded under.
		/// </summary>
		private GameObject bonus_stopped_particle_prefab;
		private GameObject scatter_stopped_particle_prefab;
        private GameObject normal_9_stopped_particle_prefab;
        private GameObject normal_1_stopped_particle_prefab;
        private GameObject normal_2_stopped_particle_prefab;
        private GameObject jackpot_stopped_particle_prefab;
        private GameObject wild_stopped_particle_prefab;

		public SymbolsStopDefinitions()
		{
		}
		
		/// <summary>
		/// Builds the sound key from the lowercased symbol name and a count capped at
		/// numberOfStopSounds. Example: SCATTER with stopCount 5 and numberOfStopSounds 3 gives
		/// "scatter_stopped_sound_3", while stopCount 2 gives "scatter_stopped_sound_2".
		/// </summary>
		public AudioClip GetSymbolStoppedSound(OddsData.SYMBOLS symbol, int stopCount, string resourceRequestTag)
		{						
			SymbolStopDefinition definition = symbolsList.Find(delegate(SymbolStopDefinition x)
													{
														return x.symbol == symbol;
													});
			
			if (definition == null)
			{
				LogManager.sharedManager.LogError("Could not find sprite name for:" + symbol);
			}
			
			// The cap reuses the last sound for every stop past numberOfStopSounds instead of
			// asking for a key beyond it.
			int soundsToFind = Mathf.Min(stopCount, definition.numberOfStopSounds);
			string soundKey = string.Format("{0}_stopped_sound_{1}", symbol.ToString().ToLower(), soundsToFind);
			
			return ResourceManager.sharedManager.LoadSound(soundKey, resourceRequestTag);
		}
		
		/// <summary>
		/// Has one hard-coded branch per supported symbol, each loading
		/// "&lt;symbol&gt;_stopped_particle" once into its own cache field. Supporting another
		/// symbol needs a new field and a new branch; symbols without a branch get a warning and
		/// null.
		/// </summary>
		public GameObject GetSymbolParticleEffect(OddsData.SYMBOLS symbol, string resourceRequestTag)
		{	
			if (symbol.Equals(OddsData.SYMBOLS.BONUS)) 
			{
				if(bonus_stopped_particle_prefab == null)
				{
					bonus_stopped_particle_prefab = ResourceManager.sharedManager.LoadPrefab("bonus_stopped_particle", resourceRequestTag);
				}
				return bonus_stopped_particle_prefab;
			} 
			if (symbol.Equals(OddsData.SYMBOLS.SCATTER)) 
			{
				if(scatter_stopped_particle_prefab == null)
				{
					scatter_stopped_particle_prefab = ResourceManager.sharedManager.LoadPrefab("scatter_stopped_particle", resourceRequestTag);
				}
				return scatter_stopped_particle_prefab;
			}

            if (symbol.Equals(OddsData.SYMBOLS.NORMAL_9))
            {
                if (normal_9_stopped_particle_prefab == null)
                {
                    normal_9_stopped_particle_prefab = ResourceManager.sharedManager.LoadPrefab("normal_9_stopped_particle", resourceRequestTag);
                }
                return normal_9_stopped_particle_prefab;
            }

            if (symbol.Equals(OddsData.SYMBOLS.NORMAL_1))
            {
                if (normal_1_stopped_particle_prefab == null)
                {
                    normal_1_stopped_particle_prefab = ResourceManager.sharedManager.LoadPrefab("normal_1_stopped_particle", resourceRequestTag);
                }
                return normal_1_stopped_particle_prefab;
            }

            if (symbol.Equals(OddsData.SYMBOLS.NORMAL_2))
            {
                if (normal_2_stopped_particle_prefab == null)
                {
                    normal_2_stopped_particle_prefab = ResourceManager.sharedManager.LoadPrefab("normal_2_stopped_particle", resourceRequestTag);
                }
                return normal_2_stopped_particle_prefab;
            }
            
            if (symbol.Equals(OddsData.SYMBOLS.JACKPOT))
            {
                if (jackpot_stopped_particle_prefab == null)
                {
                    jackpot_stopped_particle_prefab = ResourceManager.sharedManager.LoadPrefab("jackpot_stopped_particle", resourceRequestTag);
                }
                return jackpot_stopped_particle_prefab;
            }

			if (symbol.Equals(OddsData.SYMBOLS.WILD)) 
			{
				if(wild_stopped_particle_prefab == null)
				{
					wild_stopped_particle_prefab = ResourceManager.sharedManager.LoadPrefab("wild_stopped_particle", resourceRequestTag);
				}
				return wild_stopped_particle_prefab;
			}

			// Reached for any symbol without a branch above, for example NORMAL_3, whatever its
			// SymbolStopDefinition says.
			LogManager.sharedManager.LogWarnning("requested stopped particle effect is unknown");
			
			return null;
		}
		
		/// <summary>
		/// Returns false when no entry exists for the symbol.
		/// </summary>
		public bool SymbolHasStoppedSound(OddsData.SYMBOLS symbol)
        {
            SymbolStopDefinition definition = symbolsList.Find(delegate(SymbolStopDefinition x)
            {
                return x.symbol == symbol;
            });

            if (definition != null)
            {
                return definition.hasSymbolStoppedSound;
            }

            return false;
        }
		
		/// <summary>
		/// Returns false when no entry exists; callers can check this before calling
		/// GetSymbolParticleEffect.
		/// </summary>
		public bool SymbolHasStoppedParticle(OddsData.SYMBOLS symbol)
        {
            SymbolStopDefinition definition = symbolsList.Find(delegate(SymbolStopDefinition x)
            {
                return x.symbol == symbol;
            });

            if (definition != null)
            {
                return definition.hasParticleEffect;
            }

            return false;
        }
		
		/// <summary>
		/// Returns 0 when the symbol has no entry, while an entry that never set the field keeps
		/// its default of 3.
		/// </summary>
		public int GetRequiredNumOfAppearanceToWin(OddsData.SYMBOLS symbol)
        {
            SymbolStopDefinition definition = symbolsList.Find(delegate(SymbolStopDefinition x)
            {
                return x.symbol == symbol;
            });

            if (definition != null)
            {
                return definition.numOfAppearanceToWin;
            }

            return 0;
        }

        /// <summary>
        /// Counts how many listed reels have an index greater than reelIndex. Example:
        /// specificReels [0, 2, 4] with reelIndex 2 gives 1, because only 4 exceeds 2. A duplicated
        /// reel number counts twice. success is true only when the symbol has an entry with a
        /// non-empty specificReels; otherwise the result is 0 with success false.
        /// </summary>
        public int GetReelsLeft(int reelIndex, OddsData.SYMBOLS symbol, out bool success) {
            SymbolStopDefinition definition = symbolsList.Find(delegate(SymbolStopDefinition x)
                {
                    return x.symbol == symbol;
                });
            int soFar = 0;
            success = false;
            if (definition != null && definition.specificReels != null && 0 < definition.specificReels.Count) {
                success = true;
                for (int i = 0; i < definition.specificReels.Count; i++) {
                    if (reelIndex < definition.specificReels[i]) {
                        soFar++;
                    }
                }
            }

            return soFar;
        }
	}
	
	/// <summary>
	/// One sprite entry. Lookups match it by itemIdentifier or by symbol, depending on the method
	/// used.
	/// </summary>
	[Serializable]
	public class SymbolSpriteNames 
	{
		public string itemIdentifier;
		public OddsData.SYMBOLS symbol;
		public List<string> spriteNames;
		/// <summary>
		/// May be null or empty; GetSymbolSpriteNames(string) appends it only when it has items.
		/// </summary>
		public List<string> tallSpriteNames;
		public bool hasSpriteAnimation;
	}
	
	[Serializable]
	public class SymbolGeneratedGraphicPrefabNames
	{
		public string itemIdentifier;
		public List<string> GeneratedSymbolPrefabGraphicNames;
	}
	
	/// <summary>
	/// Stop settings for one symbol, found by its symbol field in
	/// SymbolsStopDefinitions.symbolsList.
	/// </summary>
	[Serializable]
	public class SymbolStopDefinition
	{
		public OddsData.SYMBOLS symbol;
		public bool hasSymbolStoppedSound;
		/// <summary>
		/// Upper bound on the numeric suffix of stop sound keys in GetSymbolStoppedSound.
		/// </summary>
		public int numberOfStopSounds = 3;
		public float intervalBetweenSound = 0.35f;
		
		public bool hasParticleEffect;
		
		public OddsData.SYMBOLS[] spriteSymmbols;
		
		/// <summary>
		/// Returned by GetRequiredNumOfAppearanceToWin for this symbol.
		/// </summary>
		public int numOfAppearanceToWin = 3; 
		
		public float EffectDestroyDelay = 2f;

		/// <summary>
		/// Reel indices read by GetReelsLeft; leaving it empty makes that method report success as
		/// false.
		/// </summary>
		public List<int> specificReels = new List<int>();

	}


    /// <summary>
    /// Describes the size and set of every symbol on the machine. The public fields are the
    /// editable source, and symbolDimensionDictionary is the derived index that lookups read.
    /// </summary>
    [Serializable]
    public class HeightConfiguration
    {
        public bool useTallWilds;

        /// <summary>
        /// These can only be changed through their setters, and each setter rebuilds the dictionary
        /// at once.
        /// </summary>
        private MachineType machineType;
        private bool hasJackpot;

        /// <summary>
        /// getSizesInArray writes these into slots 0 to 7 and then fixed slots 8 to 11, so this
        /// array must hold no more than eight entries.
        /// </summary>
        public SymbolDimensions[] regularSymbols = new SymbolDimensions[]
        {
            new SymbolDimensions("NORMAL_1", 1, 1, OddsData.SYMBOLS.NORMAL_1),
            new SymbolDimensions("NORMAL_2", 1, 1, OddsData.SYMBOLS.NORMAL_2),
            new SymbolDimensions("NORMAL_3", 1, 1, OddsData.SYMBOLS.NORMAL_3),
            new SymbolDimensions("NORMAL_4", 1, 1, OddsData.SYMBOLS.NORMAL_4),
            new SymbolDimensions("NORMAL_5", 1, 1, OddsData.SYMBOLS.NORMAL_5),
            new SymbolDimensions("NORMAL_6", 1, 1, OddsData.SYMBOLS.NORMAL_6),
            new SymbolDimensions("NORMAL_7", 1, 1, OddsData.SYMBOLS.NORMAL_7),
            new SymbolDimensions("NORMAL_8", 1, 1, OddsData.SYMBOLS.NORMAL_8),
        };
        /// <summary>
        /// Always included in the dictionary, whatever the machine type.
        /// </summary>
        public SymbolDimensions wildDimensions = new SymbolDimensions("WILD", 1, 1, OddsData.SYMBOLS.WILD);
        /// <summary>
        /// Added after wild during the rebuild. An entry whose identifier is already present is
        /// logged and skipped. Regular symbols are inserted afterwards with Dictionary.Add, so an
        /// added entry that reuses a regular identifier makes the rebuild throw.
        /// </summary>
        public List<SymbolDimensions> addedSymbols = new List<SymbolDimensions>();

        /// <summary>
        /// Read only during a rebuild, so changing it needs a call to Refreash to take effect.
        /// </summary>
        public bool hasMysteryBox = false;

        /// <summary>
        /// Tag used when setMysteryBoxSprite loads its helper prefab; set it with setResourceTag
        /// before the first such call.
        /// </summary>
        private string resourceTag = string.Empty;

        /// <summary>
        /// Filled on the first successful load in setMysteryBoxSprite and reused afterwards.
        /// </summary>
        tk2dSpriteCollectionData mysteryBoxSpriteCollectionData;

        public SymbolDimensions scatterDimensions = new SymbolDimensions("SCATTER", 1, 1, OddsData.SYMBOLS.SCATTER);
        public SymbolDimensions bonusDimensions = new SymbolDimensions("BONUS", 1, 1, OddsData.SYMBOLS.BONUS);
        private SymbolDimensions jackpotDimensions = new SymbolDimensions("JACKPOT", 1, 1, OddsData.SYMBOLS.JACKPOT);
        private SymbolDimensions mysteryBoxtDimensions = new SymbolDimensions("MYSTERY_BOX", 1, 1, OddsData.SYMBOLS.MYSTERY_BOX);

        /// <summary>
        /// Keyed by itemIdentifier. Each rebuild replaces it with a new instance, so a reference
        /// from getFullSymbolDimensionList taken before a rebuild keeps the old contents.
        /// </summary>
        private Dictionary<string, SymbolDimensions> symbolDimensionDictionary = new Dictionary<string, SymbolDimensions>();
        /// <summary>
        /// Builds the dictionary from the field defaults, with hasJackpot false and machineType at
        /// its enum default.
        /// </summary>
        public HeightConfiguration()
        {
            makeSymbolsDimensionsDictionary();
        }

        /// <summary>
        /// Rebuilds immediately, so the jackpot entry appears or disappears from lookups right
        /// away.
        /// </summary>
        public void setHasJackpot(bool hasJackpot)
        {
            this.hasJackpot = hasJackpot;
            makeSymbolsDimensionsDictionary();
        }
        /// <summary>
        /// Rebuilds immediately, since the machine type decides whether scatter and bonus are
        /// indexed.
        /// </summary>
        public void setMachineType(MachineType machineType)
        {
            this.machineType = machineType;
            makeSymbolsDimensionsDictionary();
        }
        /// <summary>
        /// Uses IsOfType, so secondary identifiers count too. Only indexed entries are returned, so
        /// scatter on a CLASSIC machine is never included.
        /// </summary>
        public List<SymbolDimensions> getAllSymbolsWithType(OddsData.SYMBOLS type)
        {
            List<SymbolDimensions> specific = new List<SymbolDimensions>();
            foreach (SymbolDimensions item in symbolDimensionDictionary.Values)
            {
                if (item.IsOfType(type))
                {
                    specific.Add(item);
                }
            }
            return specific;
        }
        public void setResourceTag(string resourceTag)
        {
            this.resourceTag = resourceTag;
        }

        /// <summary>
        /// Call this after editing public fields such as addedSymbols, regularSymbols or
        /// hasMysteryBox so that lookups reflect the change.
        /// </summary>
        public void Refreash()
        {
            makeSymbolsDimensionsDictionary();
        }

        /// <summary>
        /// Checks only the indexed identifiers, so a symbol left out by the rebuild reports false
        /// even though its field exists.
        /// </summary>
        public bool hasItemID(string itemID)
        {
            return symbolDimensionDictionary.ContainsKey(itemID) ? true : false;
        }

        /// <summary>
        /// True only when every regular symbol is taller than 1. One symbol of height 1 makes it
        /// false, and an empty array gives true.
        /// </summary>
        public bool isStackedSymbols()
        {
            bool isStack = true;
            foreach (var symbol in regularSymbols)
            {
                if (symbol.height <= 1)
                {
                    isStack = false;
                }
            }
            return isStack;
        }

        /// <summary>
        /// Clamps regular and wild heights to at least 1; for example 0 or -2 becomes 1. Scatter,
        /// bonus and the other fields are left unchanged.
        /// </summary>
        public void makeSureSizeIsPositive()
        {
            for (int i = 0; i < regularSymbols.Length; i++)
            {
                regularSymbols[i].height = Mathf.Max(1, regularSymbols[i].height);
            }
            wildDimensions.height = Mathf.Max(1, wildDimensions.height);
        }


        /// <summary>
        /// The layout is fixed: regular heights first, then scatter at 8, bonus at 9, wild at 10
        /// and jackpot at 11. Any unused regular slot stays 0.
        /// </summary>
        public int[] getSizesInArray()
        {
            int[] heights = new int[12];
            for (int i = 0; i < regularSymbols.Length; i++)
            {
                heights[i] = regularSymbols[i].height;
            }
            heights[8] = scatterDimensions.height;
            heights[9] = bonusDimensions.height;
            heights[10] = wildDimensions.height;
			heights[11] = jackpotDimensions.height;
            return heights;
        }

        /// <summary>
        /// True when any regular symbol or the wild is taller than 1 without being marked isStack.
        /// Scatter, bonus and added symbols are not checked.
        /// </summary>
        public bool hasTallNotStack()
        {
            for (int i = 0; i < regularSymbols.Length; i++)
            {
                if (regularSymbols[i].height > 1 && !regularSymbols[i].isStack)
                {
                    return true;
                }
            }
            if (wildDimensions.height > 1 && !wildDimensions.isStack)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Insertion order is jackpot (if enabled), scatter and bonus (non-CLASSIC), mystery box
        /// (if enabled), wild, added symbols, then regular symbols.
        /// </summary>
        void makeSymbolsDimensionsDictionary()
        {
            symbolDimensionDictionary = new Dictionary<string, SymbolDimensions>();

            if (hasJackpot)
                symbolDimensionDictionary.Add(jackpotDimensions.itemIdentifier, jackpotDimensions);

            // CLASSIC machines leave scatter and bonus out, so lookups and height scans never see
            // them.
            if (machineType != MachineType.CLASSIC)
            {
                symbolDimensionDictionary.Add(scatterDimensions.itemIdentifier, scatterDimensions);
                symbolDimensionDictionary.Add(bonusDimensions.itemIdentifier, bonusDimensions);
            }

            if (hasMysteryBox)
            {
                symbolDimensionDictionary.Add(mysteryBoxtDimensions.itemIdentifier, mysteryBoxtDimensions);
            }

            symbolDimensionDictionary.Add(wildDimensions.itemIdentifier, wildDimensions);

            if (addedSymbols != null)
            {
                foreach(SymbolDimensions symbol in addedSymbols)
                {
                    if(symbolDimensionDictionary.ContainsKey(symbol.itemIdentifier))
                    {
                        Debug.LogError("symbolDimensionDictionary already contains value by key:" + symbol.itemIdentifier);
                    }
                    else
                    {
			             symbolDimensionDictionary.Add(symbol.itemIdentifier, symbol);
                    }
                }
            }

            // Plain Add with no duplicate check, unlike the addedSymbols loop above.
            foreach (SymbolDimensions dimension in regularSymbols)
            {
                symbolDimensionDictionary.Add(dimension.itemIdentifier, dimension);
            }
        }

        public Dictionary<string, SymbolDimensions> getFullSymbolDimensionList()
        {
            return symbolDimensionDictionary;
        }

        /// <summary>
        /// Returns null after a debug log when the identifier is not indexed.
        /// </summary>
        public SymbolDimensions getSymbolDimensionByItemId(string itemId)
        {
            if (symbolDimensionDictionary.ContainsKey(itemId))
            {
                return symbolDimensionDictionary[itemId];
            }
            else
            {
                Debug.Log("Didn't find : " + itemId);
            }
            return null;
        }

        /// <summary>
        /// Compares only the primary symbolIdentifier, not secondaryIdentifiers, and returns the
        /// first match in dictionary enumeration order, or null when none matches.
        /// </summary>
        public string getDefaultIdentifierForType(OddsData.SYMBOLS type)
        {
            foreach (SymbolDimensions dim in getFullSymbolDimensionList().Values)
            {
                if (dim.symbolIdentifier == type)
                {
                    return dim.itemIdentifier;
                }
            }

            return null;
        }

        /// <summary>
        /// Takes the largest height among indexed entries only, so a tall scatter on a CLASSIC
        /// machine is not counted. Returns 0 only if the dictionary is empty.
        /// </summary>
        public int getMaxSymbolHeight()
        {
            int maxHeight = 0;

            foreach (SymbolDimensions symbol in getFullSymbolDimensionList().Values)
            {
                if (maxHeight < symbol.height)
                {
                    maxHeight = symbol.height;
                }
            }

            return maxHeight;
        }

        /// <summary>
        /// Loads the sprite collection lazily from the helper prefab's tk2dSprite. If the prefab is
        /// missing, the cache stays null, an error is logged, and the load is tried again on the
        /// next call.
        /// </summary>
        public void setMysteryBoxSprite(tk2dSprite sprite, string spriteName)
        {
            if (mysteryBoxSpriteCollectionData == null)
            {
                GameObject spriteCollectionDataHelperPrefab = ResourceManager.sharedManager.LoadPrefab("mysteryBoxSpritePrefab", resourceTag);
                if (spriteCollectionDataHelperPrefab != null)
                {
                    mysteryBoxSpriteCollectionData = spriteCollectionDataHelperPrefab.GetComponent<tk2dSprite>().Collection;
                }
            }

            if (mysteryBoxSpriteCollectionData != null)
            {
                sprite.SetSprite(mysteryBoxSpriteCollectionData, spriteName);
            }
            else
            {
                LogManager.instance.LogError("Couldn't find mysteryBox SpriteCollectionData");
            }
        }
    }

    /// <summary>
    /// Size and identity of one symbol kind. itemIdentifier is the dictionary key, and
    /// symbolIdentifier with secondaryIdentifiers gives its types.
    /// </summary>
    [Serializable]
    public class SymbolDimensions
    {
        public string itemIdentifier;
        public OddsData.SYMBOLS symbolIdentifier;
        public bool isStack = false;
        /// <summary>
        /// Extra types the symbol also counts as in IsOfType and getAllSymbolsWithType.
        /// </summary>
        public List<OddsData.SYMBOLS> secondaryIdentifiers = new List<OddsData.SYMBOLS>(); 

		public int height = 1;
		public int width = 1;

        public int odds = 1;

        /// <summary>
        /// DefaultValue from System.ComponentModel is metadata only and does not set a value; the
        /// initializer supplies the empty list.
        /// </summary>
        [DefaultValue(0)]
        public List<int> addedStackedSymbols = new List<int>();

        [DefaultValue(0)]
        public List<int> specificReelsList = new List<int>();

        public SymbolDimensions()
        {

        }
        /// <summary>
        /// Copies each list into a new list, so editing the copy's lists leaves the source
        /// unchanged.
        /// </summary>
        public SymbolDimensions(SymbolDimensions otherSymbolDimensions)
        {
            Construct(otherSymbolDimensions.itemIdentifier, otherSymbolDimensions.width, otherSymbolDimensions.height, otherSymbolDimensions.symbolIdentifier);
            this.odds = otherSymbolDimensions.odds;
            this.isStack = otherSymbolDimensions.isStack;
            this.addedStackedSymbols = new List<int>(otherSymbolDimensions.addedStackedSymbols);
            this.specificReelsList = new List<int>(otherSymbolDimensions.specificReelsList);
            this.secondaryIdentifiers = new List<OddsData.SYMBOLS>(otherSymbolDimensions.secondaryIdentifiers);
        }
        /// <summary>
        /// Takes width before height, which matches the Construct order.
        /// </summary>
        public SymbolDimensions(string itemIdentifier, int width, int height, OddsData.SYMBOLS symbolIdentifier)
        {
            Construct(itemIdentifier, width, height, symbolIdentifier);
        }

        public bool IsOfType(OddsData.SYMBOLS symbolType)
        {
            if (symbolIdentifier == symbolType)
                return true;
            if (secondaryIdentifiers.Contains(symbolType))
                return true;
            return false;
        }

        /// <summary>
        /// Shared by both value constructors; it sets only identity and size and leaves the other
        /// fields at their initializers.
        /// </summary>
        void Construct(string itemIdentifier, int width, int height, OddsData.SYMBOLS symbolIdentifier)
        {
            this.itemIdentifier = itemIdentifier;
            this.symbolIdentifier = symbolIdentifier;
            this.height = height;
            this.width = width;
        }

        /// <summary>
        /// True when at least one reel index is listed.
        /// </summary>
        public bool isLimitedToSpecificReels
        {
            get
            {
                return specificReelsList.Count > 0;
            }
        }
    }
    
	/// <summary>
	/// Flags and tunings for win and spin presentation. The nested settings objects are created
	/// with defaults so a new instance has all of them set.
	/// </summary>
	[Serializable]
	public class SpecialEffectsConfiguration
	{
		public enum LineAnimatorType
		{
			DEFAULT,
			VEGAS
		}

        public bool disableBetUpHighlight = false;

        public bool animateSymbolsOnWin = false;
        public float animateSymbolsOnWinTargetSize = 0.8f;
        public bool symbolsSpriteAnimationOnWin;

        public bool hasExperienceGainAnimation = false;

        public bool showLineWinAmount;
        
        public LineAnimatorType lineAnimatorType = LineAnimatorType.DEFAULT;
        public float distanceBetweenLineWins = 2.5f;
        public bool animateSymbolsBeforeLines = false;
        public bool animateWinLinesTwice = false;
        public bool quickAutoSpinLineShow;

        public bool drawWinningSquaresBySymbolBounds = false;
        public bool drawWinningLineIn3DLayer;

        public bool hasCustomSpinAnimator = false;

        public bool hasResultPatternSymbolAnimations = false;

        public bool scatterTorches = true;
        public float stopSpinSoundFadeDuration = 2f;


        public ReelAnimationSettings reelAnimationSettings = new ReelAnimationSettings(); 
        public ReelPopulationOverrideValues reelPopulationOverrideValues = new ReelPopulationOverrideValues();
        public WinningSquaresDrawSettings winningSquaresDrawSettings = new WinningSquaresDrawSettings();

        public ResultPatternSymbolAnimationSetting resultPatternSymbolAnimationSetting = new ResultPatternSymbolAnimationSetting();
	}

   /// <summary>
   /// Average win amounts grouped under a single switch that defaults to off.
   /// </summary>
   [Serializable]
	public class WinThresholdConfiguration
	{
       public bool shouldUseThresholdConfiguration = false;

       public double averageLineWin;

       public long averageSideExperienceWin; 

       public double averageBonusWin;

       public long averageFlyingSackWin;
	}

    [Serializable]
    public class ResultPatternSymbolAnimationSetting
    {
        public float timeToWait = 2f;
        /// <summary>
        /// Starts as an empty array rather than null.
        /// </summary>
        public ResultPatternSymbolAnimationDefinition[] resultPatternSymbolAnimationDefinitions = new ResultPatternSymbolAnimationDefinition[0];
    }
	[Serializable]
    public class ResultPatternSymbolAnimationDefinition
    {
        public string symbol;
        public int height;
        public int width;

        /// <summary>
        /// Puts width before height in the name. Example: symbol "WILD", width 1, height 3 gives
        /// "result_pattern_WILD_1x3".
        /// </summary>
        public string getPrefabName()
        {
            return string.Format("result_pattern_{0}_{1}x{2}", symbol, width, height);
        }
    }

	/// <summary>
	/// Tween timings for the shake applied when reels stop, off by default.
	/// </summary>
	[Serializable]
	public class ShakeReelsOnStopConfiguration
	{
        public bool shakeReelsOnStop = false;
        public float downTweenDuration = 0.05f;
        public float downTweenSymbolLength = 0.05f;

        public float upTweenDuration = 0.05f;
        public float upTweenSymbolLength = 0.02f;
	}
	
	[Serializable]
	public class OverSizedSymbolsConfig
	{
		public bool overSizedSymbolsPopInResult;
		/// <summary>
		/// Starts empty, so no symbol pops until entries are configured.
		/// </summary>
		public OddsData.SYMBOLS[] overSizedSymbolsIdentifiers = new OddsData.SYMBOLS[0];
		public float overSizedSymbolsPopDistance = 3f;
	}

    [Serializable]
    public class WinningSquaresDrawSettings
    {
        /// <summary>
        /// Switch with a fixed width and height of 100 each by default.
        /// </summary>
        public bool drawWinningSquaresByAbsuloteSize;
        public float width = 100f;
        public float height = 100f;
    }

    [Serializable]
    public class ReelAnimationSettings
    {
        public ShakeReelsOnStopConfiguration shakeReelsConfiguration = new ShakeReelsOnStopConfiguration();

		public float reelStopTweenPositionDownDuration = 0.1f;
		public float reelStopTweenPositionUpDuration = 0.22f;

		public float tweenDownSymbolLength = 0.5f;
		public float tweenUpSymbolLength = 0.5f;

        public OverSizedSymbolsConfig overSizedSymbolsConfig = new OverSizedSymbolsConfig();
    }
	
	[Serializable]
	public class ReelPopulationOverrideValues
	{
		public bool hasPopulationOverride = false;
		/// <summary>
		/// Null by default; it only means something alongside hasPopulationOverride.
		/// </summary>
		public int[] reelsNumberOfSymbols;
	}

    [Serializable]
	public class BonusConfiguration
	{	
		public bool fixedOptionBonus = false;
		public FixedOptionBonusType fixedOptionBonusType = FixedOptionBonusType.NONE;

        public bool hasBonus = true;
        /// <summary>
        /// The default bonus range runs from 75 to 625.
        /// </summary>
        public int minBonusValue = 75;
        public int maxBonusValue = 625;
	}
	
	[Serializable]
	public class CascadeAnimationSettings
	{
		/// <summary>
		/// With zero column delay and 0.2 row delay, cascade timing by default varies by row only.
		/// </summary>
		public float delayPerColumn = 0;
		public float delayPerRow = 0.2f;
		public int numberOfCascadeHitSounds = 1;
	}
	
	[Serializable]
	public class ScatterConfiguration
	{
        public bool hasRetrigger = false;

        public int maxRetriggers;
		public int freeSpinsRetrigger;
        
        public bool hasScatterSummaryScreen = false;
        

		/// <summary>
		/// Default scene and screen names used for the scatter win, with a 2 second showDelay.
		/// </summary>
		public string scatterScreenName = "WinScatterScreen";
		public string scatterSceneName = "SceneWinScatter";
		public float showDelay = 2f;

		public bool addExperienceDuringFreeSpins = true;
	}

    [Serializable]
    public class ScatterBuildupConfiguration
    {
        /// <summary>
        /// Static, so it is shared by all instances and is not part of Unity serialization.
        /// </summary>
        public static readonly string AnticipationStartSoundName = "anticipation_start_sound";

        public bool hasBuildUpSound;
        public bool hasAnticipationStartSound;
        /// <summary>
        /// By default buildup can show on reels 0 through 4 once 2 of buildUpSymbol have landed.
        /// </summary>
        public List<int> reelsToShowScatterBuildupOn = new List<int> { 0, 1, 2, 3, 4 };
        public OddsData.SYMBOLS buildUpSymbol = OddsData.SYMBOLS.SCATTER;
        public int scattersNeededForBuildup = 2;
        public int numberOfSounds = 3;

    }

	[Serializable]
	public class WinScreensDefinitions
	{
		/// <summary>
		/// All three tiers default to the same prefab and sound names, so the tiers look alike
		/// unless overridden.
		/// </summary>
		public WinScreenPrefabNames bigWinScreen = new WinScreenPrefabNames
		{
			mainPrefab = "WinBigScreen",
			soundPrefab = "bigwin_sound"
		};
		public WinScreenPrefabNames megaWinScreen = new WinScreenPrefabNames
        {
            mainPrefab = "WinBigScreen",
            soundPrefab = "bigwin_sound"
        };
		public WinScreenPrefabNames ultraWinScreen = new WinScreenPrefabNames
        {
            mainPrefab = "WinBigScreen",
            soundPrefab = "bigwin_sound"
        };
	}

    /// <summary>
    /// Exposes its public serialized fields through the read-only IFlyingSackOdds properties, so
    /// the values can be edited in configuration while interface users only read them.
    /// </summary>
    [Serializable]
    public class FlyingSackOdds : IFlyingSackOdds
    {
        public int _DEFAULT_ODDS_FLYING_SACK = 120;
        public int _DEFAULT_SPINS_BETWEEEN_FLYING_SACK = 40;
        public int _DEFAULT_FLYING_SACK_MIN_WIN = 4;
        public int _DEFAULT_FLYING_SACK_MAX_WIN = 8;

        public int _DEFAULT_ODDS_DIAMOND = 1200;
        public int _DEFAULT_SPINS_BETWEEEN_DIAMOND = 40;
        public int _DEFAULT_DIAMOND_MIN_WIN = 30;
        public int _DEFAULT_DIAMOND_MAX_WIN = 60;

        public int DEFAULT_ODDS_FLYING_SACK
        {
            get { return _DEFAULT_ODDS_FLYING_SACK; }
        }
        public int DEFAULT_SPINS_BETWEEEN_FLYING_SACK
        {
            get { return _DEFAULT_SPINS_BETWEEEN_FLYING_SACK; }
        }
        public int DEFAULT_FLYING_SACK_MIN_WIN
        {
            get { return _DEFAULT_FLYING_SACK_MIN_WIN; }
        }
        public int DEFAULT_FLYING_SACK_MAX_WIN
        {
            get { return _DEFAULT_FLYING_SACK_MAX_WIN; }
        }
        public int DEFAULT_ODDS_DIAMOND
        {
            get { return _DEFAULT_ODDS_DIAMOND; }
        }
        public int DEFAULT_SPINS_BETWEEEN_DIAMOND
        {
            get { return _DEFAULT_SPINS_BETWEEEN_DIAMOND; }
        }
        public int DEFAULT_DIAMOND_MIN_WIN
        {
            get { return _DEFAULT_DIAMOND_MIN_WIN; }
        }
        public int DEFAULT_DIAMOND_MAX_WIN
        {
            get { return _DEFAULT_DIAMOND_MAX_WIN; }
        }
    }
}
