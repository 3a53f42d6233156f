/*
 * Turns one footballer's master data from a SimpleJSON node into flat serializable fields, or
 * copies another instance field by field. The JSON constructor maps snake_case server keys to
 * fields, derives the item type from the display position, and expands the evolution_resources
 * object into EvolutionResources pairs. The copy constructor carries every field across but shares
 * the evolution list with its source. EvolutionResources is a plain id and amount pair that is
 * serialized along with the class.
 */
using UnityEngine;
using System.Collections.Generic;

using SimpleJSON;

/// <summary>
/// Holds public fields only and has no logic beyond its two constructors, so every value stays
/// exactly as it was read from JSON or copied.
/// </summary>
[System.Serializable]
public class SerializableFootballerData {
#region ATTRIBUTES
    public int              footballerId;
    public string           displayId;
    public int              duplicateId;
    /// <summary>
    /// Filled from the JSON key selnenor_team_id, not from a key named after the field.
    /// </summary>
    public int              ggoteamId;
    /// <summary>
    /// Not read from JSON; FootballerData.GetItemType derives it from displayPosition.
    /// </summary>
    public InventoryItemData.DataType   itemType;
    public FootballerData.DisplayPosistion displayPosition;
    public FootballerData.Type type;
    public int              rarity;
    public int              cost;
    public int              expValue;
    public int              defaultShirtNumber;
    public int              model;
    public int              hairId;
    public int              skinId;
    public string           nameKey;
    public string           descKey;

    /// <summary>
    /// Seven per-position levels, read in order from position_1_lv through position_7_lv.
    /// </summary>
    public int              position1Lv;
    public int              position2Lv;
    public int              position3Lv;
    public int              position4Lv;
    public int              position5Lv;
    public int              position6Lv;
    public int              position7Lv;

    public int              playingStyleKey;
    public int              teamworkKey;
    public int              atkDirectionKey;
    public int              evolutionTo;
    /// <summary>
    /// Holds item id and amount pairs; the JSON constructor creates it empty before filling it, so
    /// it is non-null after that constructor.
    /// </summary>
    [SerializeField]
    public List<EvolutionResources> evolutionResources;
    public int              maxLevel;
    public int              skillId;
    public int              skillCutinId;

    /// <summary>
    /// Stat ceilings read from abbreviated keys such as max_sht; the four max_gk fields below come
    /// from the max_gk_ keys.
    /// </summary>
    public int              maxShooting;
    public int              maxPassing;
    public int              maxDribbling;
    public int              maxBlocking;
    public int              maxPower;
    public int              maxSpeed;
    public int              maxStamina;

    public int              maxGkSaving;
    public int              maxGkPKSaving;
    public int              maxGkRespone;
    public int              maxGkPass;
#endregion // ATTRIBUTES

#region CONSTRUCTOR
    /// <summary>
    /// Shallow copy: value fields and string references are carried over, but evolutionResources is
    /// the same List object, so adding to or removing from one instance's list changes the other's.
    /// </summary>
    public SerializableFootballerData(SerializableFootballerData instantiateFrom) {
        footballerId = instantiateFrom.footballerId;
        displayId   = instantiateFrom.displayId;
        duplicateId = instantiateFrom.duplicateId;
        ggoteamId = instantiateFrom.ggoteamId;
        displayPosition = instantiateFrom.displayPosition;
        itemType = instantiateFrom.itemType;
        type = instantiateFrom.type;
        rarity = instantiateFrom.rarity;
        cost = instantiateFrom.cost;
        expValue = instantiateFrom.expValue;
        defaultShirtNumber = instantiateFrom.defaultShirtNumber;
        model = instantiateFrom.model;
        hairId = instantiateFrom.hairId;
        skinId = instantiateFrom.skinId;
        nameKey = instantiateFrom.nameKey;
        descKey = instantiateFrom.descKey;
        position1Lv = instantiateFrom.position1Lv;
        position2Lv = instantiateFrom.position2Lv;
        position3Lv = instantiateFrom.position3Lv;
        position4Lv = instantiateFrom.position4Lv;
        position5Lv = instantiateFrom.position5Lv;
        position6Lv = instantiateFrom.position6Lv;
        position7Lv = instantiateFrom.position7Lv;
        playingStyleKey = instantiateFrom.playingStyleKey;
        teamworkKey = instantiateFrom.teamworkKey;
        atkDirectionKey = instantiateFrom.atkDirectionKey;
        evolutionTo = instantiateFrom.evolutionTo;
        evolutionResources = instantiateFrom.evolutionResources;
        maxLevel = instantiateFrom.maxLevel;
        skillId = instantiateFrom.skillId;
        skillCutinId = instantiateFrom.skillCutinId;
        maxShooting = instantiateFrom.maxShooting;
        maxPassing = instantiateFrom.maxPassing;
        maxDribbling = instantiateFrom.maxDribbling;
        maxBlocking = instantiateFrom.maxBlocking;
        maxPower = instantiateFrom.maxPower;
        maxSpeed = instantiateFrom.maxSpeed;
        maxStamina = instantiateFrom.maxStamina;
        maxGkSaving = instantiateFrom.maxGkSaving;
        maxGkPKSaving = instantiateFrom.maxGkPKSaving;
        maxGkRespone = instantiateFrom.maxGkRespone;
        maxGkPass = instantiateFrom.maxGkPass;
    }

    /// <summary>
    /// Each numeric field goes through SimpleJSON's AsInt, which yields 0 when a key is missing or
    /// its text is not an integer, so absent data reads as zero rather than failing.
    /// </summary>
    public SerializableFootballerData(JSONNode jsonNode) {
        footballerId = jsonNode["footballer_id"].AsInt;
        displayId   = (string) jsonNode["display_id"];
        duplicateId = jsonNode["duplicate_id"].AsInt;
        ggoteamId = jsonNode["selnenor_team_id"].AsInt;
        // displayPosition must be set before the next line, which derives itemType from it.
        displayPosition     = FootballerData.GetFootballerPosition((string) jsonNode["display_position"]);
        itemType = FootballerData.GetItemType(displayPosition);
        type                = FootballerData.GetFootballerType((string) jsonNode["type"]);
        rarity              = jsonNode["rarity"].AsInt;
        cost                = jsonNode["cost"].AsInt;
        expValue            = jsonNode["exp_value"].AsInt;
        defaultShirtNumber  = jsonNode["default_shirt_number"].AsInt;
        model               = jsonNode["model"].AsInt;
        hairId              = jsonNode["hair_id"].AsInt;
        skinId              = jsonNode["skin_id"].AsInt;
        nameKey             = (string) jsonNode["key_name"];
        descKey             = (string) jsonNode["key_desc"];
        position1Lv         = jsonNode["position_1_lv"].AsInt;
        position2Lv         = jsonNode["position_2_lv"].AsInt;
        position3Lv         = jsonNode["position_3_lv"].AsInt;
        position4Lv         = jsonNode["position_4_lv"].AsInt;
        position5Lv         = jsonNode["position_5_lv"].AsInt;
        position6Lv         = jsonNode["position_6_lv"].AsInt;
        position7Lv         = jsonNode["position_7_lv"].AsInt;
        playingStyleKey     = jsonNode["playing_style"].AsInt;
        teamworkKey         = jsonNode["teamwork"].AsInt;
        atkDirectionKey     = jsonNode["attack_direction"].AsInt;
        evolutionTo         = jsonNode["evolution_to"].AsInt;
        // Starts empty so the field is non-null even when the node has no evolution_resources
        // object.
        evolutionResources  = new List<EvolutionResources>();
        // AsObject gives null unless the node is a JSON object, and the check below then leaves
        // the list empty.
        JSONClass temp      = jsonNode["evolution_resources"].AsObject;
        if(temp != null) { 
            // Each key is an item id and its value is the amount; for example {"101": "3", "205":
            // "1"} becomes (101, 3) and (205, 1). int.Parse throws FormatException on a
            // non-numeric key or value, which aborts the whole constructor.
            foreach(string value in temp.GetKeys()) {
                evolutionResources.Add(new EvolutionResources(int.Parse(value), int.Parse(temp[value])));
            }
        }
        maxLevel            = jsonNode["max_level"].AsInt;
        skillId             = jsonNode["skill_id"].AsInt;
        skillCutinId        = jsonNode["skill_cutin_id"].AsInt;

        maxShooting         = jsonNode["max_sht"].AsInt;
        maxPassing          = jsonNode["max_pas"].AsInt;
        maxDribbling        = jsonNode["max_dri"].AsInt;
        maxBlocking         = jsonNode["max_blk"].AsInt;
        maxPower            = jsonNode["max_pow"].AsInt;
        maxSpeed            = jsonNode["max_spd"].AsInt;
        maxStamina          = jsonNode["max_sta"].AsInt;
        maxGkSaving         = jsonNode["max_gk_sav"].AsInt;
        maxGkPKSaving       = jsonNode["max_gk_pk_sav"].AsInt;
        maxGkRespone        = jsonNode["max_gk_rsd"].AsInt;
        maxGkPass           = jsonNode["max_gk_pas"].AsInt;
    }
#endregion // CONSTRUCTOR
}

/// <summary>
/// Value-type pair of an item id and an amount, built from one entry of evolution_resources;
/// assigning it copies both numbers.
/// </summary>
[System.Serializable]
public struct EvolutionResources {
    public int              id;
    public int              amount;

    public EvolutionResources(int itemId, int itemAmount) {
        id = itemId;
        amount = itemAmount;
    }
}
