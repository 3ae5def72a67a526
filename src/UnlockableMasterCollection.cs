/*
 * Builds localized working copies of every unlockable definition list found in the first
 * CollectionHolder resource, then answers lookups against them by asset name. The constructor
 * sorts four of the source collections, casts each entry to its concrete type, clones it, swaps
 * its text keys for strings in the current language and restores the original name. The query
 * methods scan the lists in order and return the first name match; when nothing matches they
 * return an empty string, null or UNDEFINED. CheckPlayerUnlocks compares the lists with a SaveData
 * to find items the save still marks locked whose own unlock test now passes.
 */
using RenvaTra.StoryTellers;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Cysatec.Core.Unlockables;
using Cysatec.Core.SaveSystem;

/// <summary>
/// Not derived from any Unity type, so it is created with new and keeps its lists for the life of
/// the instance.
/// </summary>
public class UnlockableMasterCollection {

    /// <summary>
    /// Each list holds clones rather than the loaded assets, so the localizing edits never touch
    /// the resource objects. Every lookup matches on name, which the constructor resets to the
    /// source asset name.
    /// </summary>
    public List<DecalDefinition> decalItems;
    public List<SkinDefinition> skinItems;
    public List<CallSignDefinition> callSignItems;
    public List<MissionDefinition> missionItems;
    /// <summary>
    /// Free-play missions are kept apart from story missions. FreePlayMenuState passes an item's
    /// index in this list on as the level index, so the order here matters.
    /// </summary>
    public List<MissionDefinition> freePlayMissionItems;
    public List<WingDecalDefinition> wingDecalItems;


    public UnlockableMasterCollection(LanguageSettings languageSettings) {
        // Loads every CollectionHolder in the Resources tree and keeps only the first. If none is
        // found, indexing element 0 of the empty list throws; if there are several, nothing here
        // controls which one comes first.
        CollectionHolder collectionHolder = Resources.LoadAll<CollectionHolder>(string.Empty).ToList()[0];
        // Only these four collections are sorted here; the story and free-play mission collections
        // keep their stored order.
        collectionHolder.CallSignCollection.SortCollection();
        collectionHolder.DecalCollection.SortCollection();
        collectionHolder.SkinCollection.SortCollection();
        collectionHolder.WingDecalCollection.SortCollection();
        // ConvertAll runs each base definition through a UDto helper that narrows it with as, so
        // an entry of another type becomes a null element rather than raising a cast exception.
        var decals = new List<DecalDefinition>(collectionHolder.DecalCollection.Unlockables.ConvertAll<DecalDefinition>(UDtoDD));
        var skins = new List<SkinDefinition>(collectionHolder.SkinCollection.Unlockables.ConvertAll<SkinDefinition>(UDtoSD));
        var callSigns = new List<CallSignDefinition>(collectionHolder.CallSignCollection.Unlockables.ConvertAll<CallSignDefinition>(UDtoCD));
        var missions = new List<MissionDefinition>(collectionHolder.MissionCollection.Unlockables.ConvertAll<MissionDefinition>(UDtoMD));
        var freePlayMissions = new List<MissionDefinition>(collectionHolder.FreePlayMissionCollection.Unlockables.ConvertAll<MissionDefinition>(UDtoMD));
        var wingDecals = new List<WingDecalDefinition>(collectionHolder.WingDecalCollection.Unlockables.ConvertAll<WingDecalDefinition>(UDtoWD));

        decalItems = new List<DecalDefinition>();
        for (int i = 0; i < decals.Count; i++) {
            // Instantiate clones the asset, so the translated strings below are written to the
            // copy. Indexing decalItems by i works because each pass adds exactly one item.
            decalItems.Add(UnityEngine.Object.Instantiate(decals[i]));
            // GetFirstMatch is given the stored Title as a key along with the current language,
            // and the key is replaced with the translated text.
            decalItems[i].Title = languageSettings.stringDatabase.GetFirstMatch(decals[i].Title, languageSettings.language);
            decalItems[i].UnlockReq = languageSettings.stringDatabase.GetFirstMatch(decals[i].UnlockReq, languageSettings.language);
            // Unity gives clones a "(Clone)" suffix, so the source name is copied back; every name
            // lookup in this class depends on it.
            decalItems[i].name = decals[i].name;
        }
        skinItems = new List<SkinDefinition>();
        for (int i = 0; i < skins.Count; i++) {
            skinItems.Add(UnityEngine.Object.Instantiate(skins[i]));
            skinItems[i].Title = languageSettings.stringDatabase.GetFirstMatch(skins[i].Title, languageSettings.language);
            skinItems[i].UnlockReq = languageSettings.stringDatabase.GetFirstMatch(skins[i].UnlockReq, languageSettings.language);
            skinItems[i].name = skins[i].name;
        }
        callSignItems = new List<CallSignDefinition>();
        for (int i = 0; i < callSigns.Count; i++) {
            callSignItems.Add(UnityEngine.Object.Instantiate(callSigns[i]));
            // Call sign titles are copied unchanged instead of being looked up in the string
            // database; only their unlock requirement text is translated.
            callSignItems[i].Title = callSigns[i].Title;
            callSignItems[i].UnlockReq = languageSettings.stringDatabase.GetFirstMatch(callSigns[i].UnlockReq, languageSettings.language);
            callSignItems[i].name = callSigns[i].name;
        }
        missionItems = new List<MissionDefinition>();
        for (int i = 0; i < missions.Count; i++) {
            // Besides Title and UnlockReq, missions translate three more text fields: climate
            // text, point type and description.
            missionItems.Add(UnityEngine.Object.Instantiate(missions[i]));
            missionItems[i].Title = languageSettings.stringDatabase.GetFirstMatch(missions[i].Title, languageSettings.language);
            missionItems[i].climateText = languageSettings.stringDatabase.GetFirstMatch(missions[i].climateText, languageSettings.language);
            missionItems[i].pointType = languageSettings.stringDatabase.GetFirstMatch(missions[i].pointType, languageSettings.language);
            missionItems[i].missionDesc = languageSettings.stringDatabase.GetFirstMatch(missions[i].missionDesc, languageSettings.language);
            missionItems[i].UnlockReq = languageSettings.stringDatabase.GetFirstMatch(missions[i].UnlockReq, languageSettings.language);
            missionItems[i].name = missions[i].name;
        }
        freePlayMissionItems = new List<MissionDefinition>();
        for (int i = 0; i < freePlayMissions.Count; i++) {
            freePlayMissionItems.Add(UnityEngine.Object.Instantiate(freePlayMissions[i]));
            // Free-play missions get the same translation as story missions.
            freePlayMissionItems[i].Title = languageSettings.stringDatabase.GetFirstMatch(freePlayMissions[i].Title, languageSettings.language);
            freePlayMissionItems[i].climateText = languageSettings.stringDatabase.GetFirstMatch(freePlayMissions[i].climateText, languageSettings.language);
            freePlayMissionItems[i].pointType = languageSettings.stringDatabase.GetFirstMatch(freePlayMissions[i].pointType, languageSettings.language);
            freePlayMissionItems[i].missionDesc = languageSettings.stringDatabase.GetFirstMatch(freePlayMissions[i].missionDesc, languageSettings.language);
            freePlayMissionItems[i].UnlockReq = languageSettings.stringDatabase.GetFirstMatch(freePlayMissions[i].UnlockReq, languageSettings.language);
            freePlayMissionItems[i].name = freePlayMissions[i].name;
        }
        wingDecalItems = new List<WingDecalDefinition>();
        for (int i = 0; i < wingDecals.Count; i++) {
            wingDecalItems.Add(UnityEngine.Object.Instantiate(wingDecals[i]));
            wingDecalItems[i].Title = languageSettings.stringDatabase.GetFirstMatch(wingDecals[i].Title, languageSettings.language);
            wingDecalItems[i].UnlockReq = languageSettings.stringDatabase.GetFirstMatch(wingDecals[i].UnlockReq, languageSettings.language);
            wingDecalItems[i].name = wingDecals[i].name;
        }
    }
    /// <summary>
    /// These helpers serve as ConvertAll's converter; each returns null for a definition of another
    /// concrete type.
    /// </summary>
    static DecalDefinition UDtoDD(UnlockableDefinition def) {
        return def as DecalDefinition;
    }
    static SkinDefinition UDtoSD(UnlockableDefinition def) {
        return def as SkinDefinition;
    }
    static CallSignDefinition UDtoCD(UnlockableDefinition def) {
        return def as CallSignDefinition;
    }
    static WingDecalDefinition UDtoWD(UnlockableDefinition def) {
        return def as WingDecalDefinition;
    }
    static MissionDefinition UDtoMD(UnlockableDefinition def) {
        return def as MissionDefinition;
    }
    //These methods are called to set gameplay dependant materials/names
    public string GetCallSignFromName(string callSignName) {
        // Returns the localized Title of the first call sign whose name matches, such as the save
        // name passed from CallSignSelectState; an unknown name gives an empty string.
        for (int i = 0; i < callSignItems.Count; i++) {
            if (callSignItems[i].name == callSignName) //if item matches the CallSign;
            {
                return callSignItems[i].Title; //return the string
            }
        }
        return string.Empty; //otherwise return empty string
    }
    public Material GetMaterialFromDecal(string decalName) {
        // Scans by asset name. DecalSelectState assigns the result straight to the tailfin mesh
        // material, so an unmatched name puts a null material there.
        for (int i = 0; i < decalItems.Count; i++) {
            if (decalItems[i].name == decalName) //if item matches the decal;
            {
                return decalItems[i].DecalMat; //return the material
            }
        }
        return null; //otherwise return null
    }
    public Material GetMaterialFromWingDecal(string wingDecalName) {
        // Wing decals follow the same pattern: the first name match wins, otherwise null.
        for (int i = 0; i < wingDecalItems.Count; i++) {
            if (wingDecalItems[i].name == wingDecalName) //if item matches the decal;
            {
                return wingDecalItems[i].WingDecalMat; //return the material
            }
        }
        return null; //otherwise return null
    }
    public Material GetMaterialFromSkin(string skinName) {
        // Skins follow the same pattern: the first name match wins, otherwise null.
        for (int i = 0; i < skinItems.Count; i++) {
            if (skinItems[i].name == skinName) //if item matches the skin;
            {
                return skinItems[i].SkinMat; //return the material
            }
        }
        return null; //otherwise return null
    }
    //returns the unlock reqs string
    public string GetUnlockDescriptionFromCollection(UnlockableDefinition[] collection, string name) {
        // Works on any definition array because GetUnlockDescription is called through the base
        // type. Returns an empty string when no entry has the name.
        for (int i = 0; i < collection.Length; i++) {
            if (collection[i].name == name) {
                return collection[i].GetUnlockDescription();
            }
        }
        return string.Empty;
    }
    //returns the unlock reqs string
    public string GetUnlockDescriptionFromName(UnlockType type, string name) {
        switch (type) {
            case UnlockType.DECAL:
                // Each case copies its list into a new array on every call; the lists themselves
                // are not changed.
                return GetUnlockDescriptionFromCollection(decalItems.ToArray(), name);
            case UnlockType.WINGDECAL:
                return GetUnlockDescriptionFromCollection(wingDecalItems.ToArray(), name);
            case UnlockType.SKIN:
                return GetUnlockDescriptionFromCollection(skinItems.ToArray(), name);
            case UnlockType.MISSION:
                // Story and free-play missions are searched as one array, story missions first, so
                // a name present in both returns the story mission's description.
                List<MissionDefinition> allMissions = new List<MissionDefinition>();
                allMissions.AddRange(missionItems);
                allMissions.AddRange(freePlayMissionItems);
                return GetUnlockDescriptionFromCollection(allMissions.ToArray(), name);
            case UnlockType.CALLSIGN:
                return GetUnlockDescriptionFromCollection(callSignItems.ToArray(), name);
            default:
                return string.Empty;
        }
    }

    public void GetUnlockPopUpInfo(string unlockName, out Sprite icon, out UnlockType type, out string name) {
        // All three outputs are set to defaults first, so an unknown name yields a null icon, the
        // UNDEFINED type and an empty name.
        icon = null;
        type = UnlockType.UNDEFINED;
        name = string.Empty;
        // The lists are searched in a fixed order: decals, skins, call signs, wing decals,
        // missions, then free-play missions. The first match returns at once.
        for (int i = 0; i < decalItems.Count; i++) {
            if (decalItems[i].name == unlockName) //if item matches the decal;
            {
                icon = decalItems[i].Icon;
                type = UnlockType.DECAL;
                name = decalItems[i].Title;
                return; //return the sprite
            }
        }
        for (int i = 0; i < skinItems.Count; i++) {
            if (skinItems[i].name == unlockName) //if item matches the skin;
            {
                icon = skinItems[i].Icon;
                type = UnlockType.SKIN;
                name = skinItems[i].Title;
                return; //return the sprite
            }
        }
        for (int i = 0; i < callSignItems.Count; i++) {
            if (callSignItems[i].name == unlockName) //if item matches the call sign;
            {
                icon = callSignItems[i].Icon;
                type = UnlockType.CALLSIGN;
                name = callSignItems[i].Title;
                return; //return the sprite
            }
        }
        for (int i = 0; i < wingDecalItems.Count; i++) {
            if (wingDecalItems[i].name == unlockName) //if item matches the wing decal;
            {
                icon = wingDecalItems[i].Icon;
                type = UnlockType.WINGDECAL;
                name = wingDecalItems[i].Title;
                return; //return the sprite
            }
        }
        for (int i = 0; i < missionItems.Count; i++) {
            if (missionItems[i].name == unlockName) //if item matches the mission;
            {
                icon = missionItems[i].Icon;
                type = UnlockType.MISSION;
                name = missionItems[i].Title;
                return; //return the sprite
            }
        }
        for (int i = 0; i < freePlayMissionItems.Count; i++) {
            if (freePlayMissionItems[i].name == unlockName) //if item matches the mission;
            {
                icon = freePlayMissionItems[i].Icon;
                // Free-play missions report the same MISSION type as story missions, so callers
                // cannot tell the two apart by type alone.
                type = UnlockType.MISSION;
                name = freePlayMissionItems[i].Title;
                return; //return the sprite
            }
        }
    }

    /// <summary>
    /// Returns the names of items the save still marks locked whose own ValidateUnlocked check
    /// passes for the player's level, the given context and the collectable count; the save itself
    /// is not changed. When the caller gives no values, 0 collectables and context "*" are used.
    /// </summary>
    public List<string> CheckPlayerUnlocks(SaveData data, int collectables = 0, string context = "*") {
        List<string> result = new List<string>();
        UnlockableDefinition definition;

        for (int i = 0; i < decalItems.Count; i++) {
            definition = decalItems[i];
            // IsLockedInSave is evaluated first, so the && skips validation for items the save
            // already shows as unlocked.
            if (IsLockedInSave(data, definition.name) && definition.ValidateUnlocked(data.playerLevel, context, collectables)) {
                result.Add(definition.name);
            }
        }
        for (int i = 0; i < skinItems.Count; i++) {
            definition = skinItems[i];
            if (IsLockedInSave(data, definition.name) && definition.ValidateUnlocked(data.playerLevel, context, collectables)) {
                result.Add(definition.name);
            }
        }
        for (int i = 0; i < callSignItems.Count; i++) {
            definition = callSignItems[i];
            if (IsLockedInSave(data, definition.name) && definition.ValidateUnlocked(data.playerLevel, context, collectables)) {
                result.Add(definition.name);
            }
        }
        // Result order follows the loops: decals, skins, call signs, missions, free-play missions,
        // wing decals. When no item qualifies, the list is empty rather than null.
        for (int i = 0; i < missionItems.Count; i++) {
            definition = missionItems[i];
            if (IsLockedInSave(data, definition.name) && definition.ValidateUnlocked(data.playerLevel, context, collectables)) {
                result.Add(definition.name);
            }
        }
        for (int i = 0; i < freePlayMissionItems.Count; i++) {
            definition = freePlayMissionItems[i];
            if (IsLockedInSave(data, definition.name) && definition.ValidateUnlocked(data.playerLevel, context, collectables)) {
                result.Add(definition.name);
            }
        }
        for (int i = 0; i < wingDecalItems.Count; i++) {
            definition = wingDecalItems[i];
            if (IsLockedInSave(data, definition.name) && definition.ValidateUnlocked(data.playerLevel, context, collectables)) {
                result.Add(definition.name);
            }
        }
        // Logs only the count; for example, "PlayerUnlocks: 2" when two items qualify.
        Debug.LogFormat("PlayerUnlocks: {0}", result.Count);
        return result;
    }
    /// <summary>
    /// Reads the isLocked flag of the save's entry for this name.
    /// </summary>
    bool IsLockedInSave(SaveData data, string name) {
        return data.GetUnlockDataFromName(name).isLocked;
    }
}
