/*
 * Supplies symbol odds for spins: built-in defaults are loaded from machine settings at
 * construction, and pollOdds can replace them with server tables keyed by odds type or by an
 * additional-odds identifier. getCurrentOdds picks one table per spin, in this order: overriding
 * odds while their spin budget lasts, then a single side-experience identifier, then free-spin
 * odds, then regular odds. Registered side-experience parsers both shape the poll request and
 * receive their own parsed data. Any failure while parsing the response sends every table back to
 * the defaults.
 */
using MelriRia;
using System.Collections.Generic;
using System;
using UnityEngine;

public class OddService : IOddsService
{

    /// <summary>
    /// The table returned by getCurrentOdds and read by IncrementSpin and getSackOdds; it starts as
    /// the default regular odds.
    /// </summary>
    private OddsTypeData currentOddsData;

    /// <summary>
    /// Returned by getOddsId; set to DEFAULT_ODDS_ID by loadDefaultOdds and replaced only when a
    /// response carries odds_id.
    /// </summary>
    private string odds_id;
    private readonly string DEFAULT_ODDS_ID = "DEFAULT";

    bool hasJackpot;
    bool hasBonus;
    MelriRia.MachineTableType tableType;
    MelriRia.MachineType machineType;
    private MelriRia.HeightConfiguration heightConfiguration;
    private bool isTallWilds;
    private bool isSticky;
    private string machineTag;
    private MelriRia.MachineSettings machineSettings;

    /// <summary>
    /// Registered parsers: their unique names are sent in the poll request, matching response
    /// entries are parsed into them, and their odds identifiers select additional odds.
    /// </summary>
    private List<MelriRia.ISideExperienceOdds> sideExperienceOddsList = new List<MelriRia.ISideExperienceOdds>();

    /// <summary>
    /// Regular, free-spin and overriding tables keyed by type; pollOdds replaces the whole
    /// dictionary when the response has oddsInfo.
    /// </summary>
    private Dictionary<OddsType, OddsTypeData> _oddTypesDictionary = new Dictionary<OddsType, OddsTypeData>();
    /// <summary>
    /// AdditionalOdds tables keyed by their string identifier, filled from defaults by
    /// loadAdditionalOdds or from the server.
    /// </summary>
    private Dictionary<string, OddsTypeData> _additioanlOddTypesDictionary = new Dictionary<string, OddsTypeData>();

    /// <summary>
    /// Builds a fresh MachineSettings from the flags and then follows the same Construct path as
    /// the settings constructor.
    /// </summary>
    public OddService(bool hasBonus, bool hasJackpot, MelriRia.MachineTableType tableType, MelriRia.MachineType machineType, bool isTallWilds, bool isSticky,
            MelriRia.HeightConfiguration heightConfiguration , string machineTag)
    {
        MelriRia.MachineSettings machineSettings = new MelriRia.MachineSettings();
        machineSettings.data = new MachineSettingsData();
        machineSettings.data.bonusConfiguration.hasBonus = hasBonus;
        machineSettings.data.jackpotConfiguration.hasJackpot = hasJackpot;
        machineSettings.data.machineTableType = tableType;
        machineSettings.data.machineType = machineType;
        machineSettings.data.enableStickyWilds = isSticky;
        machineSettings.data.heightConfiguration = heightConfiguration;
        machineSettings.data.flyingSackOdds = new FlyingSackOdds();
        Construct(machineSettings);
    }

    public OddService(MelriRia.MachineSettings settings)
    {
        Construct(settings);
    }
    /// <summary>
    /// Copies the flags from settings, then loads default odds, so tables exist before any server
    /// poll.
    /// </summary>
    private void Construct(MelriRia.MachineSettings settings)
    {
        machineSettings = settings;
        machineTag = settings.MACHINE_TAG;
        hasBonus = settings.BONUS_CONFIGURATION.hasBonus;
        hasJackpot = settings.JACKPOT_CONFIGURATION.hasJackpot;
        tableType = settings.MACHINE_TABLE_TYPE;
        machineType = settings.MACHINE_TYPE;
        isTallWilds = settings.IsTallWilds();
        isSticky = settings.ENABLE_STICKY_WILDS;
        heightConfiguration = settings.HEIGHT_CONFIGURATION;
        
        loadDefaultOdds();
    }

    /// <summary>
    /// Null parsers are ignored; registration order sets the order of names in the request.
    /// </summary>
    public void addSideExperienceParser(MelriRia.ISideExperienceOdds sideExperienceOddsToAdd)
    {
        if (sideExperienceOddsToAdd != null)
        {
            sideExperienceOddsList.Add(sideExperienceOddsToAdd);
        }
    }

    /// <summary>
    /// Stores regular odds every time and free-spin odds only when the symbol odds table is
    /// enabled, then adds the additional tables. Keys are overwritten, so repeated calls replace
    /// entries without throwing.
    /// </summary>
    public void loadDefaultOdds()
    {
        currentOddsData = MelriRia.DefaultOddsData.getDefaultOdds(machineSettings);
        odds_id = DEFAULT_ODDS_ID;
        _oddTypesDictionary[OddsType.RegularSpinsOdds] = currentOddsData;
        if (machineSettings.freeSpinSymbolOddsTable.useSymbolOddsTable)
        {
            _oddTypesDictionary[OddsType.FreeSpinsOdds] = MelriRia.DefaultOddsData.getFreeSpinOdds(machineSettings);
        }
        loadAdditionalOdds();
    }

    /// <summary>
    /// Joins the parsers' unique names with commas, so parsers named A and B give "A,B" and an
    /// empty list gives an empty string.
    /// </summary>
    string getSideExperiencePhpArray(List<MelriRia.ISideExperienceOdds> list)
    {
        string returnSTr = string.Empty;
        if (list.Count > 0)
        {
            returnSTr += list[0].getOddsUniqueName();
        }

        for (int i = 1; i < list.Count; i++)
        {
            returnSTr += "," + list[i].getOddsUniqueName();
        }
        return returnSTr;
    }

    /// <summary>
    /// The response is handled later in the callback, and current odds stay unchanged until it
    /// arrives.
    /// </summary>
    public virtual void pollOdds(MelriRia.IPlayer player, int lines)
    {
        ServerRequest request = MelriRia.Reporter.getStandardServerRequest(player);
        request.addFields(MelriRia.Reporter.makeStandardReport(player));
        request.addField("lines", lines);
        request.addField("machineType", machineType.ToString());
        request.addField("machineTableType", tableType.ToString());
        request.addField("istallwilds", isTallWilds.ToString());
        request.addField("hasBonus", hasBonus.ToString());
        request.addField("isstickywilds", isSticky.ToString());
        string sideExperiencePhpArray = getSideExperiencePhpArray(sideExperienceOddsList);
        request.addField("sideExperiences", sideExperiencePhpArray);
        request.sendRequest("getgameconstants.php", delegate (ServerResponse www)
        {
            MelriRia.LogManager.sharedManager.Log("gameConstants:" + www.text);
            try
            {
                JSONObject response = new JSONObject(www.text, false);

                // An explicit false override leaves all odds and odds_id untouched; a missing or
                // non-boolean override lets parsing go on.
                if (response.hasFieldOfType("override", JSONObject.Type.BOOL))
                {
                    if (response.GetField("override").b == false)
                    {
                        return;
                    }
                }

                JSONObject oddsInfo = response.GetField("oddsInfo");
                JSONObject sideExperiences = response.GetField("sideExperiences");
                // Both dictionaries are replaced wholesale, so default free-spin and additional
                // tables are lost unless the response supplies them again.
                if (oddsInfo)
                {
                    _oddTypesDictionary = new Dictionary<OddsType, OddsTypeData>();
                    _additioanlOddTypesDictionary = new Dictionary<string, OddsTypeData>();

                    JSONObject spinsOddsList = oddsInfo.GetField("spinsOddsList") ;
                    JSONObject additionalSpinsOddsList = null;
    
                    if (oddsInfo.HasField("additionalSpinsOddsList")){
                        additionalSpinsOddsList = oddsInfo.GetField("additionalSpinsOddsList");
                    }

                    // Regular entries come first, then additional ones, and both go through the
                    // same parsing below.
                    var oddDataTypesList = new List<JSONObject>();
                    for (int i = 0; i < spinsOddsList.Count; i++)
                    {
                        var spinOdds = spinsOddsList[i];
                        oddDataTypesList.Add(spinOdds);
                    }

                    if (additionalSpinsOddsList != null && additionalSpinsOddsList.Count > 0)
                    {
                        for (int i = 0; i < additionalSpinsOddsList.Count; i++)
                        {
                            var spinOdds = additionalSpinsOddsList[i];
                            oddDataTypesList.Add(spinOdds);
                        }
                    }

                    for (int k=0; k<oddDataTypesList.Count; k++)
                    {
                        var spinOdds = oddDataTypesList[k];
                        JSONObject spinSymbolProbabilitiesJSON = spinOdds.GetField("probabilitiesArray");
                        // Enum.Parse matches the string to an OddsType name; an unknown name
                        // throws, and the outer catch then restores the defaults.
                        OddsType type = (OddsType)(int)(Enum.Parse(typeof(OddsType), spinOdds.GetField("oddsType").str));
                        int maxSpinsDuration = (int)spinOdds.GetField("maxSpinsDuration").f;
                        // addedsymbols is read from the top level of the response and indexed by
                        // the same i as the probability arrays, so entry i adds per-item odds to
                        // OddsData i.
                        JSONObject symbols = response.GetField("addedsymbols");
                        List<OddsData> currentOdds = new List<OddsData>();
                        OddsTypeData oddsTypeData = new OddsTypeData(machineSettings.data.flyingSackOdds);
                        FlyingSackData sackData = new FlyingSackData(machineSettings.data.flyingSackOdds);
                        oddsTypeData.Type = type;
                        oddsTypeData.Odds = currentOdds;
                        oddsTypeData.MaxSpinsDuration = maxSpinsDuration;
                        oddsTypeData.FlyingSackOdds = sackData;
                        // Dictionary.Add throws on a duplicate key, so a repeated type or
                        // identifier sends control to the outer catch and back to the defaults.
                        if (type == OddsType.AdditionalOdds) {
                            var _identifier = spinOdds.GetField("oddsIdentifier").str;
                            _additioanlOddTypesDictionary.Add(_identifier, oddsTypeData);
                        }
                        else
                        {
                            _oddTypesDictionary.Add(type, oddsTypeData);
                        }
                        Debug.Log($"oddsType={type}, maxSpinsDuration={maxSpinsDuration}");
                        // One OddsData per probabilities entry, with indexes 0–7 for NORMAL_1..8,
                        // 8 for SCATTER, 9 for BONUS, 10 for WILD and 11 for JACKPOT.
                        for (int i = 0; i < spinSymbolProbabilitiesJSON.Count; i++)
                        {
                            JSONObject eachSpinSymbolProbabilities = spinSymbolProbabilitiesJSON[i];

                            OddsData data = new OddsData();
                            data.setOddForSymbol(OddsData.SYMBOLS.NORMAL_1, (int)eachSpinSymbolProbabilities[0].f);
                            data.setOddForSymbol(OddsData.SYMBOLS.NORMAL_2, (int)eachSpinSymbolProbabilities[1].f);
                            data.setOddForSymbol(OddsData.SYMBOLS.NORMAL_3, (int)eachSpinSymbolProbabilities[2].f);
                            data.setOddForSymbol(OddsData.SYMBOLS.NORMAL_4, (int)eachSpinSymbolProbabilities[3].f);
                            data.setOddForSymbol(OddsData.SYMBOLS.NORMAL_5, (int)eachSpinSymbolProbabilities[4].f);
                            data.setOddForSymbol(OddsData.SYMBOLS.NORMAL_6, (int)eachSpinSymbolProbabilities[5].f);
                            data.setOddForSymbol(OddsData.SYMBOLS.NORMAL_7, (int)eachSpinSymbolProbabilities[6].f);
                            data.setOddForSymbol(OddsData.SYMBOLS.NORMAL_8, (int)eachSpinSymbolProbabilities[7].f);
                            data.setOddForSymbol(OddsData.SYMBOLS.SCATTER, (int)eachSpinSymbolProbabilities[8].f);
                            data.setOddForSymbol(OddsData.SYMBOLS.BONUS, (int)eachSpinSymbolProbabilities[9].f);
                            data.setOddForSymbol(OddsData.SYMBOLS.WILD, (int)eachSpinSymbolProbabilities[10].f);
                            // Index 11 is read only when the machine has a jackpot; otherwise
                            // jackpot odds are forced to 0.
                            if (hasJackpot)
                                data.setOddForSymbol(OddsData.SYMBOLS.JACKPOT, (int)eachSpinSymbolProbabilities[11].f);
                            else
                                data.setOddForSymbol(OddsData.SYMBOLS.JACKPOT, 0);

                            if (symbols != null && symbols[i] != null)
                            {
                                var jo = symbols[i];
                                if (jo.keys != null)
                                {
                                    foreach (string key in jo.keys)
                                    {
                                        // Only keys the height configuration knows are added, each
                                        // under its own symbol type with the item key.
                                        if (heightConfiguration.hasItemID(key))
                                        {
                                            MelriRia.SymbolDimensions identifierToAdd = heightConfiguration.getSymbolDimensionByItemId(key);
                                            int value = (int)jo[key].f;
                                            data.setOddsForSymbol(identifierToAdd.symbolIdentifier, key, value);
                                        }
                                    }
                                }
                            }



                            currentOdds.Add(data);
                        }

                        //When table is 4x4x4x3x2 we need to disable wild on 4rd and 5th reel
                        if (tableType == MachineTableType.TABLE_4X4X4X3X2)
                        {
                            // Assumes the probabilities array produced at least five entries.
                            currentOdds[3].setOddForSymbol(OddsData.SYMBOLS.WILD, 0);
                            currentOdds[4].setOddForSymbol(OddsData.SYMBOLS.WILD, 0);
                        }

                        // parse flying sack
                        JSONObject flying_sack = spinOdds.GetField("sackprob");
                        // sackData is already held by oddsTypeData, so filling it here updates the
                        // stored table.
                        if (flying_sack)
                        {
                            try
                            {
                                sackData.probability = (int)flying_sack.GetField("prob").f;
                                sackData.minIntervalBetweenSacks = (int)flying_sack.GetField("interval").f;
                                sackData.minWinAmount = (int)flying_sack.GetField("minwin").f;
                                sackData.maxWinAmount = (int)flying_sack.GetField("maxwin").f;
                                sackData.diamond_probability = (int)flying_sack.GetField("diamond_prob").f;
                                sackData.diamond_minIntervalBetweenSacks = (int)flying_sack.GetField("diamond_interval").f;
                                sackData.diamond_minWinAmount = (int)flying_sack.GetField("diamond_minwin").f;
                                sackData.diamond_maxWinAmount = (int)flying_sack.GetField("diamond_maxwin").f;
                            }
                            catch (Exception)
                            {
                            // Any missing field throws, and LoadDefaults then replaces every sack
                            // value, including fields already read.
                            MelriRia.LogManager.sharedManager.LogError("flying sack failed getting odds");
                                sackData.LoadDefaults();
                            }
                        }
                        else
                        {
                            MelriRia.LogManager.sharedManager.LogError("No Sack Dict Found!");
                        }
                    }

                    // Each entry goes to every parser whose unique name equals its string "type"
                    // field; entries without one are skipped.
                    if (sideExperiences && sideExperiences.IsArray)
                    {
                        foreach (var seJsonObject in sideExperiences.list)
                        {
                            foreach (var seOdds in sideExperienceOddsList)
                            {
                                if (seJsonObject.hasFieldOfType("type", JSONObject.Type.STRING) && string.Equals(seJsonObject.GetField("type").str, seOdds.getOddsUniqueName()))
                                {
                                    seOdds.Parse(seJsonObject);
                                }
                            }
                        }
                    }

                    // Throws when the response had no RegularSpinsOdds, which the outer catch
                    // handles by restoring the defaults.
                    currentOddsData = _oddTypesDictionary[OddsType.RegularSpinsOdds];
                }
                else
                {
                    MelriRia.LogManager.sharedManager.LogError("failed getting contants!");
                }

                // Applied even when oddsInfo was missing, as long as override was not false.
                JSONObject jsonOdds_id = response.GetField("odds_id");
                if (jsonOdds_id)
                {
                    odds_id = jsonOdds_id.str;
                }
            }
            catch (Exception e)
            {
                // Any parsing failure empties both dictionaries and reloads the defaults, which
                // also sets odds_id back to DEFAULT.
                Debug.Log(e.StackTrace);
                MelriRia.LogManager.sharedManager.LogError("failed getting contants!");
                _oddTypesDictionary = new Dictionary<OddsType, OddsTypeData>();
                _additioanlOddTypesDictionary = new Dictionary<string, OddsTypeData>();
                loadDefaultOdds();
            }
        });
    }

    public string getOddsId()
    {
        return odds_id;
    }

    /// <summary>
    /// Counts spins only while the overriding table is current; shouldUseOverridingOddsData
    /// compares this count with the table's duration.
    /// </summary>
    public void IncrementSpin()
    {
        if (currentOddsData.Type == OddsType.OverridingOdds)
        {
            currentOddsData.CurrentSpinCount++;
        }   
    }

    
    /// <summary>
    /// Collects non-empty identifiers from all parsers first. A single identifier must be a key in
    /// the additional dictionary; two or more are logged as a collision and regular odds are used.
    /// </summary>
    public OddsTypeData getCurrentOdds(SpinCounters spinCounters, bool inFreeSpins)
    {
        List<string> identifiers = new List<string>();
        foreach(var sideExperience in sideExperienceOddsList)
        {
            string identifier = sideExperience.getOddsIdentifier();
            if(identifier != null && identifier != string.Empty)
            {
                identifiers.Add(identifier);
            }
        }

        if (shouldUseOverridingOddsData(spinCounters))
        {
            currentOddsData = _oddTypesDictionary[OddsType.OverridingOdds];
        }
        //additional odds
        else if(identifiers.Count > 0)
        {
            if(identifiers.Count == 1)
            {
                currentOddsData = _additioanlOddTypesDictionary[identifiers[0]];
            } else
            {
                string msg = string.Empty;
                foreach(var indetifier in identifiers)
                {
                    msg += indetifier + ",";
                }

                MelriRia.LogManager.instance.LogError("There is Symbol odds colision between: " + msg);
                currentOddsData = _oddTypesDictionary[OddsType.RegularSpinsOdds];
            }
            
        }
        //regular odds
        else if (shouldUseFreeSpinsOdds(inFreeSpins))
        {
            currentOddsData = _oddTypesDictionary[OddsType.FreeSpinsOdds];
        }
        else if (shouldUseRegularSpinsOdds(spinCounters))
        {
            currentOddsData = _oddTypesDictionary[OddsType.RegularSpinsOdds];
        }

        // When no branch matches, the table chosen on the previous call is returned again.
        return currentOddsData;
    }

    /// <summary>
    /// With MaxSpinsDuration 10, overriding odds apply until IncrementSpin has counted 10 spins; a
    /// duration of 0 never applies.
    /// </summary>
    private bool shouldUseOverridingOddsData(SpinCounters spinCounters)
    {
        bool shouldOverrideData = false;
        if (_oddTypesDictionary.ContainsKey(OddsType.OverridingOdds))
        {
            var overridingOdds = _oddTypesDictionary[OddsType.OverridingOdds];
            shouldOverrideData = overridingOdds.MaxSpinsDuration != 0 && overridingOdds.CurrentSpinCount != overridingOdds.MaxSpinsDuration;
        }

        return shouldOverrideData;
    }

    /// <summary>
    /// inFreeSpins has no effect unless a free-spin table was loaded.
    /// </summary>
    private bool shouldUseFreeSpinsOdds(bool inFreeSpins)
    {
        bool shouldUseFreeSpinsOdds = false;
        if(_oddTypesDictionary.ContainsKey(OddsType.FreeSpinsOdds))
        {
            shouldUseFreeSpinsOdds = inFreeSpins;
        }
        return shouldUseFreeSpinsOdds;
    }

    private bool shouldUseRegularSpinsOdds(SpinCounters spinCounters)
    {
        bool shouldUseRegularSpinsOdds = false;
        if (_oddTypesDictionary.ContainsKey(OddsType.RegularSpinsOdds))
        {
            shouldUseRegularSpinsOdds = true;
        }
        return shouldUseRegularSpinsOdds;
    }

    /// <summary>
    /// Follows whichever table getCurrentOdds selected last, so call that first.
    /// </summary>
    public FlyingSackData getSackOdds()
    {
        return currentOddsData.FlyingSackOdds;
    }

    void Start()
    {
    }

    void Update()
    {
    }

    /// <summary>
    /// Looks up each configured symbol odds table by identifier and stores only non-null results,
    /// overwriting any entry with the same identifier.
    /// </summary>
    void loadAdditionalOdds()
    {
        if (machineSettings.symbolOddsTables != null)
        {
            foreach (MelriRia.SymbolOddsTableData _data in machineSettings.symbolOddsTables)
            {
                var oddsData = MelriRia.DefaultOddsData.getOddsByIdentifier(machineSettings, _data.symbolOddsIdentifier);
                if (oddsData != null)
                {
                    _additioanlOddTypesDictionary[_data.symbolOddsIdentifier] = MelriRia.DefaultOddsData.getOddsByIdentifier(machineSettings, _data.symbolOddsIdentifier);

                }
            }
        }
    }
}
