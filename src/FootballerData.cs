/*
 * Holds one footballer card, either an owned card built from a server JSON node or a guide copy
 * built from a catalog record, and derives its display values, ratings and sort order. Both data
 * constructors keep the catalog record in serializableFootballerData, and the read-only catalog
 * properties return fixed defaults when it is null. Each stat is stored in four parts (base, Add,
 * Core, SuperTrain) that the total properties sum, and coefficientValue scales the non-stamina,
 * non-goalkeeper totals. The attack and defend ratings combine those totals by display position.
 * GetPositionLevelRegionID and GetCoefficientValue turn a pitch coordinate into a multiplier of
 * the kind the Estimate methods accept, and CompareTo orders cards by two sort keys read from
 * PlayerPrefs.
 */
using System;
using System.Collections.Generic;
using SimpleJSON;
using UnityEngine;

[System.Serializable]
public class FootballerData : InventoryItemData, System.IComparable<FootballerData>
{
    /// <summary>
    /// Both data constructors cast an integer key to this enum, so member order fixes the mapping:
    /// 0 is CENTER and 1 is SIDE.
    /// </summary>
    public enum AttackDirection
    {
        CENTER,
        SIDE
    }

    /// <summary>
    /// The numeric values matter. Sort case 4 subtracts them, so FW (1) sorts before MF (2), DF (3)
    /// and GK (4). NONE (-1) is what displayPosition returns without catalog data. GetItemType and
    /// GetFootballerPosition map these members to item kinds and text codes.
    /// </summary>
    public enum DisplayPosistion
    {
        NONE = -1,
        ALL,
        FW,
        MF,
        DF,
        GK,
        EVO,
        EXP,
        PARTS_A,
        PARTS_B,
        PARTS_C,
        PARTS_D,
        PARTS_E,
        EQUPEMENT,
    }

    /// <summary>
    /// Cast from an integer key without a range check, so 0 is DEFEND and an unlisted integer stays
    /// an unnamed enum value.
    /// </summary>
    public enum PlayingStyle
    {
        DEFEND,
        NORMAL,
        ATTACK
    }

    /// <summary>
    /// Cast the same way as PlayingStyle: 0 is LOW, 1 is MIDDLE and 2 is HIGH.
    /// </summary>
    public enum Teamwork
    {
        LOW,
        MIDDLE,
        HIGH
    }

    /// <summary>
    /// Starts at 1, so POW is 1, TEC is 2 and SPE is 3. Sort case 7 subtracts these values, and
    /// CompareTypeRestraint treats the three as a cycle.
    /// </summary>
    public enum Type
    {
        POW = 1,
        TEC,
        SPE
    }

    /// <summary>
    /// The default of 1 survives only in the parameterless constructor; the other two constructors
    /// overwrite it.
    /// </summary>
    public int level = 1;

    /// <summary>
    /// -1 means no core instance. The JSON constructor replaces it only when core_instance_id is
    /// present.
    /// </summary>
    public int core_instance_id = -1;

    public int footballerID;

    public int userID;

    /// <summary>
    /// These values are filled only by the JSON constructor. A guide copy keeps them at 0, except
    /// equippedId, which it sets itself.
    /// </summary>
    public int exp;
    public int expRequired;
    public int equippedId;
    public int trainPrice;
    public int sellPrice;

    /// <summary>
    /// Base part of each stat. GetJSONNode writes this part and GetAbilityWithKey returns it. The
    /// guide constructor fills it from the catalog maxima.
    /// </summary>
    public int stamina;
    public int power;
    public int shooting;
    public int dribbling;
    public int passing;
    public int blocking;
    public int speed;
    public int gkSaving;
    public int gkPKSaving;
    public int gkRespone;
    public int gkPass;

    /// <summary>
    /// Second stat part. Every total property adds base + Add + Core + SuperTrain.
    /// </summary>
    public int staminaAdd;
    public int powerAdd;
    public int shootingAdd;
    public int dribblingAdd;
    public int passingAdd;
    public int blockingAdd;
    public int speedAdd;
    public int gkSavingAdd;
    public int gkPKSavingAdd;
    public int gkResponeAdd;
    public int gkPassAdd;

    /// <summary>
    /// Maps a breakthrough index (1 to 5) to its value. It stays null when the JSON node had no
    /// breakthrough_data, and for guide copies.
    /// </summary>
    public Dictionary<int, int> breakThroughData;

    public PlayingStyle playingStyle;
    public Teamwork teamwork;
    public AttackDirection attackDirection;

    /// <summary>
    /// Third stat part, read from the "_core" keys and included in every total.
    /// </summary>
    public int staminaCore;
    public int powerCore;
    public int shootingCore;
    public int dribblingCore;
    public int passingCore;
    public int blockingCore;
    public int speedCore;
    public int gkSavingCore;
    public int gkPKSavingCore;
    public int gkResponeCore;
    public int gkPassCore;


    public int evolutionPrice;
    public int evolutionFootballerCost;

    /// <summary>
    /// Multiplier for the scaled totals (power, shooting, dribbling, passing, blocking, speed). At
    /// the default 1 each scaled total equals its basic total. Nothing in this class assigns it, so
    /// it stays 1 unless a caller sets it.
    /// </summary>
    public float coefficientValue = 1f;

    //is fotballer lock, do not allow to sell
    public bool isLock;

    // Dictionary stores user skill_id => SkillData relationship
    private Dictionary<int, SkillData> _skillDatas;

    private Dictionary<string, string> _chipsetData;

    /// <summary>
    /// Sort case 3 orders cards ascending by this value. Guide copies get -1, so they come before
    /// real cards in that sort.
    /// </summary>
    public int createdAt;

    /// <summary>
    /// Set to true only by the catalog constructor.
    /// </summary>
    public bool isFootballerGuide;
    /// <summary>
    /// Catalog record for footballerID. It is null only after the parameterless constructor, and
    /// every catalog-backed property checks it before use.
    /// </summary>
    public SerializableFootballerData serializableFootballerData;

    /// <summary>
    /// These super-train counters come only from the JSON node; guide copies keep them at 0.
    /// </summary>
    public int superTrainLimit;

    public int availabelTrainedTime;

    public int superTrainedTime;

    public int requireAppearances;

    public int currentAppearances;

    /// <summary>
    /// Committed super-train parts. They are added into the totals, unlike tempSuperTrainData,
    /// which no total reads.
    /// </summary>
    public int staminaSuperTrain;
    public int powerSuperTrain;
    public int shootingSuperTrain;
    public int dribblingSuperTrain;
    public int passingSuperTrain;
    public int blockingSuperTrain;
    public int speedSuperTrain;
    public int gkSavingSuperTrain;
    public int gkPKSavingSuperTrain;
    public int gkResponeSuperTrain;
    public int gkPassSuperTrain;
    /// <summary>
    /// True when the JSON node had no super_train_data; tempSuperTrainData is then all zeros.
    /// </summary>
    public bool isTempSuperTrainDataEmpty;
    /// <summary>
    /// Initial all-zero value. Both branches of the JSON constructor replace it.
    /// </summary>
    public TempSuperTrainData tempSuperTrainData = new TempSuperTrainData(0);

    /// <summary>
    /// Maps an evolution resource id to its amount, copied from the catalog record rather than from
    /// the JSON node.
    /// </summary>
    public Dictionary<int, int> evolutionResources;

    /// <summary>
    /// Leaves serializableFootballerData null, so every catalog property returns its fallback, for
    /// example displayID "00000" and name "NA".
    /// </summary>
    public FootballerData()
    {
        this.id = 1;
        this.footballerID = 1;
        this.serializableFootballerData = null;
    }

    /// <summary>
    /// Builds a preview copy from catalog data alone: the level and stats are set to the catalog
    /// maxima, and the card belongs to the current user.
    /// </summary>
    public FootballerData(SerializableFootballerData serializableData)
    {
        this.isFootballerGuide = true;

        this.serializableFootballerData = serializableData;
        // id, footballerID and instanceID all take the catalog footballerId, so a guide copy has
        // no instance id of its own.
        this.id = serializableFootballerData.footballerId;
        this.footballerID = serializableFootballerData.footballerId;
        this.instanceID = this.footballerID;

        // GameData.Instance.userData must be loaded before this constructor runs.
        this.userID = GameData.Instance.userData.userID;
        this.rarity = serializableFootballerData.rarity;
        this.itemType = serializableFootballerData.itemType;

        // An equipment card records its own footballerID as equippedId; every other card starts
        // unequipped at 0.
        if (serializableFootballerData.displayPosition == DisplayPosistion.EQUPEMENT)
        {
            this.equippedId = footballerID;
        }
        else
        {
            this.equippedId = 0;
        }

        this.level = serializableFootballerData.maxLevel;

        this.stamina = serializableFootballerData.maxStamina;
        this.power = serializableFootballerData.maxPower;
        this.shooting = serializableFootballerData.maxShooting;
        this.dribbling = serializableFootballerData.maxDribbling;
        this.passing = serializableFootballerData.maxPassing;
        this.blocking = serializableFootballerData.maxBlocking;
        this.speed = serializableFootballerData.maxSpeed;
        this.gkSaving = serializableFootballerData.maxGkSaving;
        this.gkPKSaving = serializableFootballerData.maxGkPKSaving;
        this.gkRespone = serializableFootballerData.maxGkRespone;
        this.gkPass = serializableFootballerData.maxGkPass;

        // Integer keys are cast without a range check.
        this.playingStyle = (PlayingStyle) serializableFootballerData.playingStyleKey;
        this.teamwork = (Teamwork) serializableFootballerData.teamworkKey;
        this.attackDirection = (AttackDirection) serializableFootballerData.atkDirectionKey;

        // -1 marks "no creation time" and sorts first under sort case 3.
        this.createdAt = -1;

        evolutionResources = new Dictionary<int, int>();
        // Only the first amount is kept for each resource id. For example, catalog entries (7, 2)
        // and (7, 5) give 7 → 2.
        foreach (EvolutionResources resource in serializableFootballerData.evolutionResources)
        {
            if (!this.evolutionResources.ContainsKey(resource.id))
            {
                this.evolutionResources.Add(resource.id, resource.amount);
            }
        }

        _skillDatas = new Dictionary<int, SkillData>();
        // Looks up the catalog skill by skillId. The skill is added only when the record found has
        // a positive id, so an id of 0 or below leaves the copy with no skills.
        SerializableSkillData serializableSkillData =
            SerializableSkillDataBase.Instance.dictSkillDatas[serializableFootballerData.skillId];
        if (serializableSkillData.id > 0)
        {
            _skillDatas.Add(serializableSkillData.id, new SkillData(serializableSkillData));
        }

        _chipsetData = new Dictionary<string, string>();
    }

    /// <summary>
    /// The base constructor reads its share of the node first; this constructor then fills the
    /// footballer fields.
    /// </summary>
    public FootballerData(JSONNode jsonNode) : base(jsonNode)
    {
        // The catalog itemType assigned a few lines below replaces this value.
        this.itemType = DataType.Footballer;

        this.id = jsonNode["footballer_id"].AsInt;
        this.footballerID = jsonNode["footballer_id"].AsInt;

        // When the node holds the JSON literal null, it reads back as the text "null", and
        // instanceID falls back to footballerID. Otherwise the value set by the base constructor
        // stays.
        string instance_Id = (string) jsonNode["instance_id"];
        
        if (instance_Id == "null")
        {
            instanceID = footballerID;
        }

        this.userID = jsonNode["user_id"].AsInt;

        // The catalog must resolve footballerID, because the next line dereferences the result.
        this.serializableFootballerData =
            SerializableFootballerDataBase.GetFootballerDataByFootballerId(footballerID);
        this.rarity = serializableFootballerData.rarity;
        this.itemType = serializableFootballerData.itemType;

        // For equipment cards the node's equipped_id is ignored and the card points at itself.
        if (serializableFootballerData.displayPosition == DisplayPosistion.EQUPEMENT)
        {
            this.equippedId = footballerID;
        }
        else
        {
            this.equippedId = jsonNode["equipped_id"].AsInt;
        }

        this.exp = jsonNode["exp"].AsInt;
        this.expRequired = jsonNode["required_exp_to_next_lv"].AsInt;

        this.level = jsonNode["level"].AsInt;
        this.trainPrice = jsonNode["train_price"].AsInt;

        this.stamina = jsonNode["sta"].AsInt;
        this.power = jsonNode["pow"].AsInt;
        this.shooting = jsonNode["sht"].AsInt;
        this.dribbling = jsonNode["dri"].AsInt;
        this.passing = jsonNode["pas"].AsInt;
        this.blocking = jsonNode["blk"].AsInt;
        this.speed = jsonNode["spd"].AsInt;
        this.gkSaving = jsonNode["gk_sav"].AsInt;
        this.gkPKSaving = jsonNode["gk_pk_sav"].AsInt;
        this.gkRespone = jsonNode["gk_rsd"].AsInt;
        this.gkPass = jsonNode["gk_pas"].AsInt;

        this.staminaAdd = jsonNode["sta_add"].AsInt;
        this.powerAdd = jsonNode["pow_add"].AsInt;
        this.shootingAdd = jsonNode["sht_add"].AsInt;
        this.dribblingAdd = jsonNode["dri_add"].AsInt;
        this.passingAdd = jsonNode["pas_add"].AsInt;
        this.blockingAdd = jsonNode["blk_add"].AsInt;
        this.speedAdd = jsonNode["spd_add"].AsInt;
        this.gkSavingAdd = jsonNode["gk_sav_add"].AsInt;
        this.gkPKSavingAdd = jsonNode["gk_pk_sav_add"].AsInt;
        this.gkResponeAdd = jsonNode["gk_rsd_add"].AsInt;
        this.gkPassAdd = jsonNode["gk_pas_add"].AsInt;

        // Reads only the keys "1" to "5" and skips any that are missing. For example,
        // {"1":3,"4":2} becomes {1:3, 4:2}, and a key "6" is ignored.
        if (jsonNode["breakthrough_data"] != null)
        {
            this.breakThroughData = new Dictionary<int, int>();
            for (int i = 1; i <= 5; ++i)
            {
                if (jsonNode["breakthrough_data"][i.ToString()] != null)
                {
                    this.breakThroughData.Add(i, jsonNode["breakthrough_data"][i.ToString()].AsInt);
                }
            }
        }

        // Core parts use the same short stat codes with a "_core" suffix.
        this.staminaCore = jsonNode["sta_core"].AsInt;
        this.powerCore = jsonNode["pow_core"].AsInt;
        this.shootingCore = jsonNode["sht_core"].AsInt;
        this.dribblingCore = jsonNode["dri_core"].AsInt;
        this.passingCore = jsonNode["pas_core"].AsInt;
        this.blockingCore = jsonNode["blk_core"].AsInt;
        this.speedCore = jsonNode["spd_core"].AsInt;
        this.gkSavingCore = jsonNode["gk_sav_core"].AsInt;
        this.gkPKSavingCore = jsonNode["gk_pk_sav_core"].AsInt;
        this.gkResponeCore = jsonNode["gk_rsd_core"].AsInt;
        this.gkPassCore = jsonNode["gk_pas_core"].AsInt;

        //super trained data
        this.superTrainLimit = jsonNode["train_limit"].AsInt;
        this.availabelTrainedTime = jsonNode["availabel_train_time"].AsInt;
        this.superTrainedTime = jsonNode["trained_time"].AsInt;
        this.requireAppearances = jsonNode["require_appearances"].AsInt;
        this.currentAppearances = jsonNode["current_appearances"].AsInt;

        // The "_trained" keys are the committed parts that enter the totals. The "_train" keys
        // inside super_train_data are read separately by TempSuperTrainData.
        this.staminaSuperTrain = jsonNode["sta_trained"].AsInt;
        this.powerSuperTrain = jsonNode["pow_trained"].AsInt;
        this.shootingSuperTrain = jsonNode["sht_trained"].AsInt;
        this.dribblingSuperTrain = jsonNode["dri_trained"].AsInt;
        this.passingSuperTrain = jsonNode["pas_trained"].AsInt;
        this.blockingSuperTrain = jsonNode["blk_trained"].AsInt;
        this.speedSuperTrain = jsonNode["spd_trained"].AsInt;
        this.gkSavingSuperTrain = jsonNode["gk_sav_trained"].AsInt;
        this.gkPKSavingSuperTrain = jsonNode["gk_pk_sav_trained"].AsInt;
        this.gkResponeSuperTrain = jsonNode["gk_rsd_trained"].AsInt;
        this.gkPassSuperTrain = jsonNode["gk_pas_trained"].AsInt;

        // A pending super-train result is parsed when present; the flag records whether one
        // exists.
        if (jsonNode["super_train_data"] != null)
        {
            tempSuperTrainData = new TempSuperTrainData(jsonNode["super_train_data"]);
            isTempSuperTrainDataEmpty = false;
        }
        else
        {
            tempSuperTrainData = new TempSuperTrainData(0);
            isTempSuperTrainDataEmpty = true;
        }

        // Integer keys are cast without a range check, as in the catalog constructor.
        this.playingStyle = (PlayingStyle) jsonNode["playing_style"].AsInt;
        this.teamwork = (Teamwork) jsonNode["teamwork"].AsInt;
        this.attackDirection = (AttackDirection) jsonNode["attack_direction"].AsInt;

        this.createdAt = jsonNode["created_at"].AsInt;

        this.sellPrice = jsonNode["sell_price"].AsInt;
        this.evolutionPrice = jsonNode["evolution_price"].AsInt;
        this.evolutionFootballerCost = jsonNode["evolution_footbaler_cost"].AsInt;

        // Any nonzero is_lock value marks the card as locked.
        this.isLock = jsonNode["is_lock"].AsInt == 0 ? false : true;

        // Evolution resources come from the catalog, not the node. The first amount per id is
        // kept.
        evolutionResources = new Dictionary<int, int>();
        foreach (EvolutionResources resource in serializableFootballerData.evolutionResources)
        {
            if (!this.evolutionResources.ContainsKey(resource.id))
            {
                this.evolutionResources.Add(resource.id, resource.amount);
            }
        }

        // core_instance_id keeps its default of -1 when the key is absent.
        if (jsonNode["core_instance_id"] != null)
        {
            core_instance_id = jsonNode["core_instance_id"].AsInt;
        }

        _skillDatas = new Dictionary<int, SkillData>();
        // Each skill entry becomes a SkillData whose level is then set from "lv". Dictionary.Add
        // throws if two entries share a skill id.
        foreach (JSONNode skillData in jsonNode["skill_data"].AsArray)
        {
            SkillData tempSkillData = new SkillData(skillData);
            tempSkillData.level = skillData["lv"].AsInt;
            _skillDatas.Add(tempSkillData.id, tempSkillData);
        }

        _chipsetData = new Dictionary<string, string>();
    }

    /// <summary>
    /// Shared by every instance and loaded on first use.
    /// </summary>
    private static K_LanguageData _languageData = null;

    /// <summary>
    /// The first access loads from Request.Instance.wwwAsset.assetBundle, so that bundle must be
    /// ready before any name or desc is read. If the load or cast yields null, the next access
    /// tries again.
    /// </summary>
    public static K_LanguageData languageData
    {
        get
        {
            if (_languageData == null)
            {
                _languageData =
                    Request.Instance.wwwAsset.assetBundle.LoadAsset("FootballerLanguageData", typeof(K_LanguageData))
                        as K_LanguageData;
            }

            return _languageData;
        }
    }


    /// <summary> display ID , default 00000 </summary>
    public string displayID
    {
        // Sort case 0 parses this string as digits. The "00000" fallback parses to area 0, number
        // 0.
        get
        {
            if (serializableFootballerData != null)
            {
                return serializableFootballerData.displayId;
            }
            else
            {
                return "00000";
            }
        }
    }

    /// <summary> relative selnenor team ID </summary>
    public int selnenorTeamID
    {
        // Sort case 6 orders by this value, highest first.
        get
        {
            if (serializableFootballerData != null)
            {
                return serializableFootballerData.ggoteamId;
            }
            else
            {
                return 0;
            }
        }
    }

    /// <summary> footballer name </summary>
    public string name
    {
        // Localized through languageData in the current K_Localization.language, so it triggers
        // the lazy asset load.
        get
        {
            if (serializableFootballerData != null)
            {
                return languageData.GetText(serializableFootballerData.nameKey, K_Localization.language);
            }
            else
            {
                return "NA";
            }
        }
    }

    /// <summary> desc of this footballer </summary>
    public string desc
    {
        get
        {
            if (serializableFootballerData != null)
            {
                return languageData.GetText(serializableFootballerData.descKey, K_Localization.language);
            }
            else
            {
                return "NA";
            }
        }
    }

    /// <summary> coin cost to buy this card </summary>
    public int cost
    {
        // Sort case 2 orders by this value, highest first. GetJSONNode also writes it as "cost".
        get
        {
            if (serializableFootballerData != null)
            {
                return serializableFootballerData.cost;
            }
            else
            {
                return 0;
            }
        }
    }

    /// <summary> type of this footballer </summary>
    public Type type
    {
        // Falls back to POW, which is also what GetFootballerType returns for null or unknown
        // text.
        get
        {
            if (serializableFootballerData != null)
            {
                return serializableFootballerData.type;
            }
            else
            {
                return Type.POW;
            }
        }
    }

    /// <summary> duplicate ID, use this to judge same footballers </summary>
    public int duplicateID
    {
        get
        {
            if (serializableFootballerData != null)
            {
                return serializableFootballerData.duplicateId;
            }
            else
            {
                return 0;
            }
        }
    }

    /// <summary> display position: FW, MF, DF, GK </summary>
    public DisplayPosistion displayPosition
    {
        // Without catalog data this is NONE. The attack and defend ratings then return 0, and
        // GetPartsAbility returns an empty map.
        get
        {
            if (serializableFootballerData != null)
            {
                return serializableFootballerData.displayPosition;
            }
            else
            {
                return DisplayPosistion.NONE;
            }
        }
    }

    /// <summary> max level of this footballer </summary>
    public int max_level
    {
        get
        {
            if (serializableFootballerData != null)
            {
                return serializableFootballerData.maxLevel;
            }
            else
            {
                return 0;
            }
        }
    }

    /// <summary> use this to find skill cutin resouce </summary>
    public int skillCutinID
    {
        get
        {
            if (serializableFootballerData != null)
            {
                return serializableFootballerData.skillCutinId;
            }
            else
            {
                return 0;
            }
        }
    }

    /// <summary>
    /// Falls back to 1, like hairID and skinID.
    /// </summary>
    public int model
    {
        get
        {
            if (serializableFootballerData != null)
            {
                return serializableFootballerData.model;
            }
            else
            {
                return 1;
            }
        }
    }

    /// <summary> hair ID </summary>
    public int hairID
    {
        get
        {
            if (serializableFootballerData != null)
            {
                return serializableFootballerData.hairId;
            }
            else
            {
                return 1;
            }
        }
    }

    /// <summary> skin ID </summary>
    public int skinID
    {
        get
        {
            if (serializableFootballerData != null)
            {
                return serializableFootballerData.skinId;
            }
            else
            {
                return 1;
            }
        }
    }

    /// <summary> default shirt number </summary>
    public int shirtNumber
    {
        get
        {
            if (serializableFootballerData != null)
            {
                return serializableFootballerData.defaultShirtNumber;
            }
            else
            {
                return 11;
            }
        }
    }

    /// <summary> position1 level </summary>
    public int position1Lv
    {
        // Each positionNLv is the level (0 to 3) for pitch region N. GetCoefficientValue, the
        // region tie-breaks and the level colors read these values. All fall back to 0.
        get
        {
            if (serializableFootballerData != null)
            {
                return serializableFootballerData.position1Lv;
            }
            else
            {
                return 0;
            }
        }
    }

    /// <summary> position2 level </summary>
    public int position2Lv
    {
        get
        {
            if (serializableFootballerData != null)
            {
                return serializableFootballerData.position2Lv;
            }
            else
            {
                return 0;
            }
        }
    }

    /// <summary> position3 level </summary>
    public int position3Lv
    {
        get
        {
            if (serializableFootballerData != null)
            {
                return serializableFootballerData.position3Lv;
            }
            else
            {
                return 0;
            }
        }
    }

    /// <summary> position4 level </summary>
    public int position4Lv
    {
        get
        {
            if (serializableFootballerData != null)
            {
                return serializableFootballerData.position4Lv;
            }
            else
            {
                return 0;
            }
        }
    }

    /// <summary> position5 level </summary>
    public int position5Lv
    {
        get
        {
            if (serializableFootballerData != null)
            {
                return serializableFootballerData.position5Lv;
            }
            else
            {
                return 0;
            }
        }
    }

    /// <summary> position6 level </summary>
    public int position6Lv
    {
        get
        {
            if (serializableFootballerData != null)
            {
                return serializableFootballerData.position6Lv;
            }
            else
            {
                return 0;
            }
        }
    }

    /// <summary> position7 level </summary>
    public int position7Lv
    {
        get
        {
            if (serializableFootballerData != null)
            {
                return serializableFootballerData.position7Lv;
            }
            else
            {
                return 0;
            }
        }
    }

    /// <summary>
    /// Falls back to 0 when no catalog record is attached.
    /// </summary>
    public int evolutionTo
    {
        get
        {
            if (serializableFootballerData != null)
            {
                return serializableFootballerData.evolutionTo;
            }
            else
            {
                return 0;
            }
        }
    }

    public int expValue
    {
        get
        {
            if (serializableFootballerData != null)
            {
                return serializableFootballerData.expValue;
            }
            else
            {
                return 0;
            }
        }
    }

    public List<int> listChemistryId
    {
        // Both chemistry properties delegate to GameData on every access; nothing is cached in
        // this class.
        get { return GameData.Instance.GetFootballerChimestryIDsFromFootballerID(this.footballerID); }
    }

    public List<ChemistryData> listChemistry
    {
        get { return GameData.Instance.GetFootballerChimestryFromFootballerID(this.footballerID); }
    }


    /// <summary>
    /// Attack rating from the coefficient-scaled totals, with a factor per display position. A
    /// goalkeeper uses only the unscaled totalGKPass, and any position other than FW, MF, DF or GK
    /// rates 0.
    /// </summary>
    public int totalAttack
    {
        get
        {
            if (displayPosition == DisplayPosistion.FW)
            {
                // Shooting weighs 1.5 times as much as the other two stats. Example: shooting 100,
                // passing 80, dribbling 70 → 1.5 × (150 + 80 + 70) / 3 = 150.
                return Mathf.RoundToInt(1.5f * (1.5f * this.totalShooting + this.totalPassing + this.totalDribbling) /
                                        3.0f);
            }
            else if (displayPosition == DisplayPosistion.MF)
            {
                // Plain average times the factor. Example: 60, 70 and 80 give 1.3235294 × 210 / 3
                // ≈ 92.65, which rounds to 93.
                return Mathf.RoundToInt(1.3235294f * (this.totalShooting + this.totalPassing + this.totalDribbling) /
                                        3.0f);
            }
            else if (displayPosition == DisplayPosistion.DF)
            {
                return Mathf.RoundToInt(1.0714285f * (this.totalShooting + this.totalPassing + this.totalDribbling) /
                                        3.0f);
            }
            else if (displayPosition == DisplayPosistion.GK)
            {
                // Example: totalGKPass 70 → 0.71428573 × 70 = 50.
                return Mathf.RoundToInt(0.71428573f * this.totalGKPass);
            }

            return 0;
        }
    }

    /// <summary>
    /// Same formulas as totalAttack, but on the basic totals, so coefficientValue has no effect.
    /// </summary>
    public int totalBasicAttack
    {
        get
        {
            if (displayPosition == DisplayPosistion.FW)
            {
                return Mathf.RoundToInt(1.5f *
                                        (1.5f * this.totalBasicShooting + this.totalBasicPassing +
                                         this.totalBasicDribbling) / 3.0f);
            }
            else if (displayPosition == DisplayPosistion.MF)
            {
                return Mathf.RoundToInt(1.3235294f *
                                        (this.totalBasicShooting + this.totalBasicPassing + this.totalBasicDribbling) /
                                        3.0f);
            }
            else if (displayPosition == DisplayPosistion.DF)
            {
                return Mathf.RoundToInt(1.0714285f *
                                        (this.totalBasicShooting + this.totalBasicPassing + this.totalBasicDribbling) /
                                        3.0f);
            }
            else if (displayPosition == DisplayPosistion.GK)
            {
                return Mathf.RoundToInt(0.71428573f * this.totalGKPass);
            }

            return 0;
        }
    }

    /// <summary>
    /// Previews the attack rating for a candidate coefficient without changing coefficientValue.
    /// The coefficient is applied before rounding, whereas totalAttack rounds each scaled stat
    /// first, so results can differ by one. The GK branch ignores the argument. Example for MF:
    /// basic stats summing to 210 at 0.85 → 1.3235294 × 210 × 0.85 / 3 ≈ 78.75 → 79.
    /// </summary>
    public int EstimateTotalAttack(float newCoefficientValue)
    {
        if (displayPosition == DisplayPosistion.FW)
        {
            return Mathf.RoundToInt(1.5f * (1.5f * (this.totalBasicShooting * newCoefficientValue) +
                                            ((this.totalBasicPassing + this.totalBasicDribbling) *
                                             newCoefficientValue)) / 3.0f);
        }
        else if (displayPosition == DisplayPosistion.MF)
        {
            return Mathf.RoundToInt(1.3235294f *
                                    (this.totalBasicShooting + this.totalBasicPassing + this.totalBasicDribbling) *
                                    newCoefficientValue / 3.0f);
        }
        else if (displayPosition == DisplayPosistion.DF)
        {
            return Mathf.RoundToInt(1.0714285f *
                                    (this.totalBasicShooting + this.totalBasicPassing + this.totalBasicDribbling) *
                                    newCoefficientValue / 3.0f);
        }
        else if (displayPosition == DisplayPosistion.GK)
        {
            return Mathf.RoundToInt(0.71428573f * this.totalGKPass);
        }

        return 0;
    }

    /// <summary>
    /// Outfield defence uses only scaled blocking times a factor per position. Goalkeepers use 1.5
    /// times the average of the three unscaled GK totals. Example: DF with totalBlocking 80 → 100;
    /// GK with 60, 70 and 50 → 1.5 × 180 / 3 = 90.
    /// </summary>
    public int totalDefend
    {
        get
        {
            if (displayPosition == DisplayPosistion.FW)
            {
                return Mathf.RoundToInt(0.71428573f * this.totalBlocking);
            }
            else if (displayPosition == DisplayPosistion.MF)
            {
                return Mathf.RoundToInt(1.0294118f * this.totalBlocking);
            }
            else if (displayPosition == DisplayPosistion.DF)
            {
                return Mathf.RoundToInt(1.25f * this.totalBlocking);
            }
            else if (displayPosition == DisplayPosistion.GK)
            {
                return Mathf.RoundToInt(1.5f * (this.totalGKRespone + this.totalGKSaving + this.totalGKPKSaving) /
                                        3.0f);
            }

            return 0;
        }
    }

    /// <summary>
    /// Same as totalDefend, but uses unscaled blocking; the GK branch is identical.
    /// </summary>
    public int totalBasicDefend
    {
        get
        {
            if (displayPosition == DisplayPosistion.FW)
            {
                return Mathf.RoundToInt(0.71428573f * this.totalBasicBlocking);
            }
            else if (displayPosition == DisplayPosistion.MF)
            {
                return Mathf.RoundToInt(1.0294118f * this.totalBasicBlocking);
            }
            else if (displayPosition == DisplayPosistion.DF)
            {
                return Mathf.RoundToInt(1.25f * this.totalBasicBlocking);
            }
            else if (displayPosition == DisplayPosistion.GK)
            {
                return Mathf.RoundToInt(1.5f *
                                        (this.totalGKRespone + this.totalGKSaving + this.totalGKPKSaving) / 3.0f);
            }

            return 0;
        }
    }

    /// <summary>
    /// Defence preview for a candidate coefficient that leaves coefficientValue untouched. Example
    /// for FW: basic blocking 70 at 0.7 → 0.71428573 × 70 × 0.7 ≈ 35. The GK branch ignores the
    /// argument.
    /// </summary>
    public int EstimateTotalDefend(float newCoefficientValue)
    {
        if (displayPosition == DisplayPosistion.FW)
        {
            return Mathf.RoundToInt(0.71428573f * totalBasicBlocking * newCoefficientValue);
        }
        else if (displayPosition == DisplayPosistion.MF)
        {
            return Mathf.RoundToInt(1.0294118f * totalBasicBlocking * newCoefficientValue);
        }
        else if (displayPosition == DisplayPosistion.DF)
        {
            return Mathf.RoundToInt(1.25f * totalBasicBlocking * newCoefficientValue);
        }
        else if (displayPosition == DisplayPosistion.GK)
        {
            return Mathf.RoundToInt(1.5f * (totalGKRespone + totalGKSaving + totalGKPKSaving) / 3.0f);
        }

        return 0;
    }

    /// <summary>
    /// Stamina is never multiplied by coefficientValue.
    /// </summary>
    public int totalStamina
    {
        get { return this.stamina + this.staminaAdd + this.staminaCore + this.staminaSuperTrain; }
    }

    /// <summary>
    /// Sum of the four parts. Example: 50 base + 5 add + 10 core + 3 super-train = 68.
    /// </summary>
    public int totalBasicPower
    {
        get { return this.power + this.powerAdd + this.powerCore + this.powerSuperTrain; }
    }

    /// <summary>
    /// Continuing the example: 68 × 0.85 = 57.8, which rounds to 58.
    /// </summary>
    public int totalPower
    {
        get { return Mathf.RoundToInt(this.totalBasicPower * this.coefficientValue); }
    }

    public int totalBasicShooting
    {
        get { return this.shooting + this.shootingAdd + this.shootingCore + this.shootingSuperTrain; }
    }

    public int totalShooting
    {
        get { return Mathf.RoundToInt(this.totalBasicShooting * this.coefficientValue); }
    }

    public int totalBasicDribbling
    {
        get { return this.dribbling + this.dribblingAdd + this.dribblingCore + this.dribblingSuperTrain; }
    }

    public int totalDribbling
    {
        get { return Mathf.RoundToInt(this.totalBasicDribbling * this.coefficientValue); }
    }

    public int totalBasicPassing
    {
        get { return this.passing + this.passingAdd + this.passingCore + this.passingSuperTrain; }
    }

    public int totalPassing
    {
        get { return Mathf.RoundToInt(this.totalBasicPassing * this.coefficientValue); }
    }

    public int totalBasicBlocking
    {
        get { return this.blocking + this.blockingAdd + this.blockingCore + this.blockingSuperTrain; }
    }

    public int totalBlocking
    {
        get { return Mathf.RoundToInt(this.totalBasicBlocking * this.coefficientValue); }
    }

    public int totalBasicSpeed
    {
        get { return this.speed + this.speedAdd + this.speedCore + this.speedSuperTrain; }
    }

    public int totalSpeed
    {
        get { return Mathf.RoundToInt(this.totalBasicSpeed * this.coefficientValue); }
    }

    /// <summary>
    /// The four goalkeeper totals are unscaled sums of their parts.
    /// </summary>
    public int totalGKSaving
    {
        get { return this.gkSaving + this.gkSavingAdd + this.gkSavingCore + this.gkSavingSuperTrain; }
    }

    public int totalGKPKSaving
    {
        get { return this.gkPKSaving + this.gkPKSavingAdd + this.gkPKSavingCore + this.gkPKSavingSuperTrain; }
    }

    public int totalGKRespone
    {
        get { return this.gkRespone + this.gkResponeAdd + this.gkResponeCore + this.gkResponeSuperTrain; }
    }

    public int totalGKPass
    {
        get { return this.gkPass + this.gkPassAdd + this.gkPassCore + this.gkPassSuperTrain; }
    }

    /// <summary>
    /// Writes display values from the catalog plus only the base stat parts. The Add, Core and
    /// SuperTrain parts and the totals are not written.
    /// </summary>
    public override JSONNode GetJSONNode()
    {
        // The base node comes first; the footballer keys are added to it or overwrite it.
        JSONNode data = base.GetJSONNode();
        data["user_id"].AsInt = this.userID;
        data["name"] = this.name;
        data["rarity"].AsInt = this.rarity;
        data["cost"].AsInt = this.cost;
        data["type"].AsInt = (int) this.type;
        data["display_position"].AsInt = (int) this.displayPosition;
        data["exp"].AsInt = this.exp;
        data["level"].AsInt = this.level;
        data["skill_cutin_id"].AsInt = this.skillCutinID;
        data["hair_id"].AsInt = this.hairID;
        data["skin_id"].AsInt = this.skinID;
        data["shirt_number"].AsInt = this.shirtNumber;
        data["sta"].AsInt = this.stamina;
        data["pow"].AsInt = this.power;
        data["sht"].AsInt = this.shooting;
        data["dri"].AsInt = this.dribbling;
        data["pas"].AsInt = this.passing;
        data["blk"].AsInt = this.blocking;
        data["spd"].AsInt = this.speed;
        data["gk_sav"].AsInt = this.gkSaving;
        data["gk_pk_sav"].AsInt = this.gkPKSaving;
        data["gk_rsd"].AsInt = this.gkRespone;
        data["gk_pas"].AsInt = this.gkPass;

        return data;
    }

    /// <summary>
    /// Matching is exact and case-sensitive. null and any unknown text, such as "tec", return POW.
    /// </summary>
    public static Type GetFootballerType(string typeStr)
    {
        if (typeStr == null)
        {
            return Type.POW;
        }

        if (typeStr.Equals("POW"))
        {
            return Type.POW;
        }
        else if (typeStr.Equals("TEC"))
        {
            return Type.TEC;
        }
        else if (typeStr.Equals("SPE"))
        {
            return Type.SPE;
        }
        else
        {
            return Type.POW;
        }
    }

    /// <summary>
    /// ALL and NONE match no case and return DataType.none.
    /// </summary>
    public static DataType GetItemType(DisplayPosistion displayPos)
    {
        switch (displayPos)
        {
            case DisplayPosistion.FW:
            case DisplayPosistion.MF:
            case DisplayPosistion.DF:
            case DisplayPosistion.GK:
                return DataType.Footballer;
            case DisplayPosistion.EXP:
                return DataType.Expitem;
            case DisplayPosistion.EVO:
                return DataType.EvoItem;
            case DisplayPosistion.PARTS_A:
            case DisplayPosistion.PARTS_B:
            case DisplayPosistion.PARTS_C:
            case DisplayPosistion.PARTS_D:
            case DisplayPosistion.PARTS_E:
                return DataType.Parts;
            case DisplayPosistion.EQUPEMENT:
                return DataType.Equpement;
        }

        return DataType.none;
    }

    /// <summary>
    /// null gives FW, but any unmatched text gives EXP. "SKIN_PARTS" is the only code that maps to
    /// EQUPEMENT.
    /// </summary>
    public static DisplayPosistion GetFootballerPosition(string fPosStr)
    {
        if (fPosStr == null)
        {
            return DisplayPosistion.FW;
        }

        switch (fPosStr)
        {
            case "FW":
                return DisplayPosistion.FW;
            case "MF":
                return DisplayPosistion.MF;
            case "DF":
                return DisplayPosistion.DF;
            case "GK":
                return DisplayPosistion.GK;
            case "EVO":
                return DisplayPosistion.EVO;
            case "PARTS_A":
                return DisplayPosistion.PARTS_A;
            case "PARTS_B":
                return DisplayPosistion.PARTS_B;
            case "PARTS_C":
                return DisplayPosistion.PARTS_C;
            case "PARTS_D":
                return DisplayPosistion.PARTS_D;
            case "PARTS_E":
                return DisplayPosistion.PARTS_E;
            case "SKIN_PARTS":
                return DisplayPosistion.EQUPEMENT;
            default:
                return DisplayPosistion.EXP;
        }
    }

    /// <summary>
    /// Levels 1 to 3 get distinct translucent tints; any other level, including 0, is fully
    /// transparent.
    /// </summary>
    public Color GetPositionLevelColor(int level)
    {
        switch (level)
        {
            case 1:
                return new Color(1f, 1f, 0f, 0.50196078f);
            case 2:
                return new Color(1f, 0.68235296f, 0f, 0.50196078f);
            case 3:
                return new Color(1f, 0f, 0f, 0.50196078f);
            default:
                return Color.clear;
        }
    }

    /// <summary>
    /// Same hues as GetPositionLevelColor, but with alpha 1.
    /// </summary>
    public Color GetDetailPositionLevelColor(int level)
    {
        switch (level)
        {
            case 1:
                return new Color(1f, 1f, 0f, 1f);
            case 2:
                return new Color(1f, 0.68235296f, 0f, 1f);
            case 3:
                return new Color(1f, 0f, 0f, 1f);
            default:
                return Color.clear;
        }
    }

    /// <summary>
    /// Index i holds the color for region i + 1, so the list always has seven entries.
    /// </summary>
    public List<Color> GetPositionLevelColors()
    {
        List<Color> colors = new List<Color>();

        colors.Add(GetPositionLevelColor(this.position1Lv));
        colors.Add(GetPositionLevelColor(this.position2Lv));
        colors.Add(GetPositionLevelColor(this.position3Lv));
        colors.Add(GetPositionLevelColor(this.position4Lv));
        colors.Add(GetPositionLevelColor(this.position5Lv));
        colors.Add(GetPositionLevelColor(this.position6Lv));
        colors.Add(GetPositionLevelColor(this.position7Lv));

        return colors;
    }

    /// <summary>
    /// Counts skills in the map filled by the data constructors.
    /// </summary>
    public int GetSkillCount()
    {
        return _skillDatas.Count;
    }

    /// <summary>
    /// Returns null when the footballer has no skill with this id.
    /// </summary>
    public SkillData GetSkillData(int skillID)
    {
        if (_skillDatas.ContainsKey(skillID))
        {
            return _skillDatas[skillID];
        }

        return null;
    }

    /// <summary>
    /// Returns the internal map itself, so changes made through it alter this footballer's skills.
    /// </summary>
    public Dictionary<int, SkillData> GetAllSkillData()
    {
        return _skillDatas;
    }

    /// <summary>
    /// Builds a new list on each call. Its order follows the map's enumeration.
    /// </summary>
    public List<SkillData> GetSkillData(SkillData.Type skillType)
    {
        List<SkillData> datas = new List<SkillData>();

        foreach (SkillData tempData in _skillDatas.Values)
        {
            if (tempData.type == skillType)
            {
                datas.Add(tempData);
            }
        }

        return datas;
    }

    /// <summary>
    /// Groups the effects of all skills of one type by effect id. Example: two skills that both
    /// have effect id 3 give key 3 → a list of two effects.
    /// </summary>
    public Dictionary<int, List<SkillData.SkillEffectData>> GetSkillEffectData(SkillData.Type skillType)
    {
        Dictionary<int, List<SkillData.SkillEffectData>> datas =
            new Dictionary<int, List<SkillData.SkillEffectData>>();
        List<SkillData> tempSkillDatas = GetSkillData(skillType);

        foreach (SkillData skillData in tempSkillDatas)
        {
            foreach (SkillData.SkillEffectData effectData in skillData.skillEffectList)
            {
                if (!datas.ContainsKey(effectData.id))
                {
                    datas.Add(effectData.id, new List<SkillData.SkillEffectData>());
                }

                datas[effectData.id].Add(effectData);
            }
        }

        return datas;
    }

    /// <summary>
    /// Returns on the first match; false when there are no skills.
    /// </summary>
    public bool ContainSkillType(SkillData.Type skillType)
    {
        foreach (SkillData data in _skillDatas.Values)
        {
            if (data.type == skillType)
            {
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// Only parts cards (PARTS_A to PARTS_E) produce entries, and only for stats above zero. Keys
    /// reuse the JSON stat codes. Power, speed, blocking, dribbling, passing and shooting are
    /// coefficient-scaled; stamina and the GK stats are not.
    /// </summary>
    public Dictionary<string, int> GetPartsAbility()
    {
        Dictionary<string, int> dict = new Dictionary<string, int>();

        if (displayPosition == DisplayPosistion.PARTS_A || displayPosition == DisplayPosistion.PARTS_B ||
            displayPosition == DisplayPosistion.PARTS_C || displayPosition == DisplayPosistion.PARTS_D ||
            displayPosition == DisplayPosistion.PARTS_E)
        {
            if (totalStamina > 0)
            {
                dict.Add("sta", totalStamina);
            }

            if (totalPower > 0)
            {
                dict.Add("pow", totalPower);
            }

            if (totalSpeed > 0)
            {
                dict.Add("spd", totalSpeed);
            }

            if (totalBlocking > 0)
            {
                dict.Add("blk", totalBlocking);
            }

            if (totalDribbling > 0)
            {
                dict.Add("dri", totalDribbling);
            }

            if (totalPassing > 0)
            {
                dict.Add("pas", totalPassing);
            }

            if (totalShooting > 0)
            {
                dict.Add("sht", totalShooting);
            }

            if (totalGKPKSaving > 0)
            {
                dict.Add("gk_pk_sav", totalGKPKSaving);
            }

            if (totalGKSaving > 0)
            {
                dict.Add("gk_sav", totalGKSaving);
            }

            if (totalGKPass > 0)
            {
                dict.Add("gk_pas", totalGKPass);
            }

            if (totalGKRespone > 0)
            {
                dict.Add("gk_rsd", totalGKRespone);
            }
        }

        return dict;
    }

    /// <summary>
    /// Returns only the base part for a JSON stat code, not the total. Unknown keys return 0.
    /// </summary>
    public int GetAbilityWithKey(string key)
    {
        switch (key)
        {
            case "sta":
                return stamina;
            case "pow":
                return power;
            case "sht":
                return shooting;
            case "dri":
                return dribbling;
            case "pas":
                return passing;
            case "blk":
                return blocking;
            case "spd":
                return speed;
            case "gk_sav":
                return gkSaving;
            case "gk_pk_sav":
                return gkPKSaving;
            case "gk_rsd":
                return gkRespone;
            case "gk_pas":
                return gkPass;
            default:
                return 0;
        }
    }

    /// <Returns>
    ///  1 - more attack to other
    ///  0 - normal attack
    /// -1 - more defence to other
    /// </Returns>
    public int CompareTypeRestraint(FootballerData footballerData)
    {
        // POW beats SPE, TEC beats POW and SPE beats TEC. Returns 1 when this card beats the
        // other, -1 when the other beats this card, and 0 for the same type. Example: POW against
        // SPE gives 1, and SPE against POW gives -1.
        if ((type == Type.POW && footballerData.type == Type.SPE)
            || (type == Type.TEC && footballerData.type == Type.POW)
            || (type == Type.SPE && footballerData.type == Type.TEC))
        {
            return 1;
        }
        else if ((footballerData.type == Type.POW && type == Type.SPE)
                 || (footballerData.type == Type.TEC && type == Type.POW)
                 || (footballerData.type == Type.SPE && type == Type.TEC))
        {
            return -1;
        }

        return 0;
    }

    /// <summary>
    /// sortReqType 0 orders by display ID, and 1 to 7 by level, cost, creation time, position,
    /// rarity, team ID and type. Any other value returns 0.
    /// </summary>
    private int CompareToBySortRequrment(FootballerData other, int sortReqType)
    {
        int condition = 0;
        switch (sortReqType)
        {
            case 0:
            {
                int area_1 = 0, num_1 = 0;

                // An ID of five or more characters is split into an area (all but the last four
                // characters) and a number (the last four). Example: "20012" → area 2, number 12.
                // Shorter IDs are all number, with area 0.
                if (displayID.Length >= 5)
                {
                    // Int32.Parse throws on non-digit text, so display IDs must be numeric.
                    area_1 = Int32.Parse(displayID.Substring(0, displayID.Length - 4));
                    num_1 = Int32.Parse(displayID.Substring(displayID.Length - 4));
                }
                else
                {
                    num_1 = Int32.Parse(displayID);
                }

                int area_2 = 0, num_2 = 0;
                if (other.displayID.Length >= 5)
                {
                    area_2 = Int32.Parse(other.displayID.Substring(0, other.displayID.Length - 4));
                    num_2 = Int32.Parse(other.displayID.Substring(other.displayID.Length - 4));
                }
                else
                {
                    num_2 = Int32.Parse(other.displayID);
                }

                //compare area
                if (area_1 < 6)
                {
                    if (area_2 < 6)
                    {
                        if (num_1 == num_2)
                        {
                            condition = area_1 - area_2;
                        }
                        else
                        {
                            condition = num_1 - num_2;
                        }
                    }
                    else
                    {
                        condition = -1;
                    }
                }
                else
                {
                    if (area_1 == area_2)
                    {
                        condition = num_1 - num_2;
                    }
                    else
                    {
                        condition = area_1 - area_2;
                    }
                }

                break;
            }
            case 1:
            {
                // Higher level first.
                condition = other.level - level;
                break;
            }
            case 2:
            {
                // Higher cost first.
                condition = other.cost - cost;
                break;
            }
            case 3:
            {
                // Older (smaller) creation time first.
                condition = createdAt - other.createdAt;
                break;
            }
            case 4:
            {
                // Ascending enum value: FW, MF, DF, GK, then the item positions.
                condition = displayPosition - other.displayPosition;
                break;
            }
            case 5:
            {
                // Higher rarity first.
                condition = other.rarity - rarity;
                break;
            }
            case 6:
            {
                // Higher team ID first.
                condition = other.selnenorTeamID - selnenorTeamID;
                break;
            }
            case 7:
            {
                // POW, then TEC, then SPE.
                condition = type - other.type;
                break;
            }
        }

        return condition;
    }

    public int CompareTo(FootballerData other)
    {
        // A null argument counts as equal.
        if (other == null)
        {
            return 0;
        }

        int condition = 0;

        // PlayerPrefs.GetInt returns 0 for a missing key, so with nothing saved the primary sort
        // is by display ID. A stored -1 disables that key.
        int oneTimeSortReq = PlayerPrefs.GetInt("FootballerSortReq1");
        int twoTimeSortReq = PlayerPrefs.GetInt("FootballerSortReq2");

        //first sort
        if (oneTimeSortReq > -1)
        {
            condition = CompareToBySortRequrment(other, oneTimeSortReq);
        }

        // The secondary key is consulted only when the primary key ties.
        if (condition == 0 && twoTimeSortReq > -1)
        {
            condition = CompareToBySortRequrment(other, twoTimeSortReq);

            // For secondary keys 4 to 7 a remaining tie is broken by display ID; for keys 0 to 3
            // the tie stays 0.
            switch (twoTimeSortReq)
            {
                case 4:
                case 5:
                case 6:
                case 7:
                    if (condition == 0)
                    {
                        condition = CompareToBySortRequrment(other, 0);
                    }

                    break;
            }
        }

        return condition;
    }

    /// <summary>
    /// Maps a pitch position to a multiplier via the footballer's level in that region.
    /// </summary>
    public float GetCoefficientValue(Vector2 position, bool isGkPos = false)
    {
        float myCoefficient = 1f;

        // isGkPos skips the coordinate lookup and uses region 7.
        int posLevelRegionID = isGkPos ? 7 : GetPositionLevelRegionID(position);

        int myPosLv = 0;
        switch (posLevelRegionID)
        {
            case 1:
                myPosLv = this.position1Lv;
                break;
            case 2:
                myPosLv = this.position2Lv;
                break;
            case 3:
                myPosLv = this.position3Lv;
                break;
            case 4:
                myPosLv = this.position4Lv;
                break;
            case 5:
                myPosLv = this.position5Lv;
                break;
            case 6:
                myPosLv = this.position6Lv;
                break;
            case 7:
                myPosLv = this.position7Lv;
                break;
        }

        // Level 1 → 0.70, 2 → 0.85, 3 → 1. Any other level, including 0, gives 0.55. Example:
        // region 6 with position6Lv 2 → 0.85.
        switch (myPosLv)
        {
            case 1:
                myCoefficient = 0.70f;
                break;
            case 2:
                myCoefficient = 0.85f;
                break;
            case 3:
                myCoefficient = 1f;
                break;
            default://0
                myCoefficient = 0.55f;
                break;
        }

        return myCoefficient;
    }

    /// <summary>
    /// Splits the pitch at y = -140, -20 and 100 and at x = ±80. Exact boundary coordinates pick
    /// whichever neighbouring region has the higher level for this footballer. On equal levels the
    /// second region named in the comparison wins.
    /// </summary>
    public int GetPositionLevelRegionID(Vector2 position)
    {
        float posX = position.x;
        float posY = position.y;

        // Example: (0, -200) → region 6.
        if (posY < -140f)
        {
            return 6;
        }
        else if (posY == -140f)
        {
            if (posX <= -80f)
            {
                return (this.position1Lv > this.position6Lv) ? 1 : 6;
            }
            else if (posX >= 80f)
            {
                return (this.position3Lv > this.position6Lv) ? 3 : 6;
            }
            else
            {
                return (this.position5Lv > this.position6Lv) ? 5 : 6;
            }
        }
        else
        {
            if (posX >= -80f && posX <= 80f)
            {
                // On y = -20 region 4 competes with region 5.
                if (posY == -20f)
                {
                    return (this.position4Lv > this.position5Lv) ? 4 : 5;
                }
                else if (posY < -20f)
                {
                    // Below y = -20 the central band is region 5; its exact ±80 edges compete with
                    // regions 1 and 3.
                    if (posX == -80f)
                    {
                        return (this.position1Lv > this.position5Lv) ? 1 : 5;
                    }
                    else if (posX == 80f)
                    {
                        return (this.position3Lv > this.position5Lv) ? 3 : 5;
                    }
                    else
                    {
                        return 5;
                    }
                }
                else
                {
                    // On y = 100 region 2 competes with region 4.
                    if (posY == 100f)
                    {
                        return (this.position2Lv > this.position4Lv) ? 2 : 4;
                    }
                    else if (posY > 100f)
                    {
                        // Above y = 100 the central band is region 2, with the same edge rule.
                        if (posX == -80f)
                        {
                            return (this.position1Lv > this.position2Lv) ? 1 : 2;
                        }
                        else if (posX == 80f)
                        {
                            return (this.position3Lv > this.position2Lv) ? 3 : 2;
                        }
                        else
                        {
                            return 2;
                        }
                    }
                    else
                    {
                        // Between y = -20 and 100 the central band is region 4. Example: (0, 50) →
                        // 4.
                        if (posX == -80f)
                        {
                            return (this.position1Lv > this.position4Lv) ? 1 : 4;
                        }
                        else if (posX == 80f)
                        {
                            return (this.position3Lv > this.position4Lv) ? 3 : 4;
                        }
                        else
                        {
                            return 4;
                        }
                    }
                }
            }
            else if (posX < -80f)
            {
                // Anywhere left of x = -80 above the -140 line is region 1; right of 80 is region
                // 3.
                return 1;
            }
            else if (posX > 80f)
            {
                return 3;
            }
        }

        // Fallback when no comparison above holds, for example when x is NaN.
        return 1;
    }

    /// <summary>
    /// Pending super-train gains, kept apart from the committed SuperTrain fields and not added
    /// into any total.
    /// </summary>
    [System.Serializable]
    public struct TempSuperTrainData
    {
        public int stamina;
        public int power;
        public int shooting;
        public int dribbling;
        public int passing;
        public int blocking;
        public int speed;
        public int gkSaving;
        public int gkPKSaving;
        public int gkRespone;
        public int gkPass;

        /// <summary>
        /// Sets all eleven stats to one value; 0 gives the empty state.
        /// </summary>
        public TempSuperTrainData(int defualtValue)
        {
            this.stamina = defualtValue;
            this.power = defualtValue;
            this.shooting = defualtValue;
            this.dribbling = defualtValue;
            this.passing = defualtValue;
            this.blocking = defualtValue;
            this.speed = defualtValue;
            this.gkSaving = defualtValue;
            this.gkPKSaving = defualtValue;
            this.gkRespone = defualtValue;
            this.gkPass = defualtValue;
        }

        /// <summary>
        /// Reads the "_train" keys, which differ from the "_trained" keys the JSON constructor uses
        /// for the committed parts.
        /// </summary>
        public TempSuperTrainData(JSONNode jsonNode)
        {
            this.stamina = jsonNode["sta_train"].AsInt;
            this.power = jsonNode["pow_train"].AsInt;
            this.shooting = jsonNode["sht_train"].AsInt;
            this.dribbling = jsonNode["dri_train"].AsInt;
            this.passing = jsonNode["pas_train"].AsInt;
            this.blocking = jsonNode["blk_train"].AsInt;
            this.speed = jsonNode["spd_train"].AsInt;
            this.gkSaving = jsonNode["gk_sav_train"].AsInt;
            this.gkPKSaving = jsonNode["gk_pk_sav_train"].AsInt;
            this.gkRespone = jsonNode["gk_rsd_train"].AsInt;
            this.gkPass = jsonNode["gk_pas_train"].AsInt;
        }
    }
}
