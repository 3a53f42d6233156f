/*
 * Resolves contested football actions (dribble against tackle, pass, goal kick, corner kick and
 * shot) into a BattleData.Result through static methods, most of which build a success probability
 * and test it against Random.Range draws. The probabilities mix weighted footballer stats, the
 * stamina ratio, team attack and defence values from the match info, and skill effects. Skill
 * effects are fetched only when isTriggerSkill is set and are scaled down by the opponent's
 * chemistry effect 15. All state is static and shared across calls: a cached match info plus
 * per-side dribble and pass streak counters. Compare1v1 and ComparePass read those streaks as
 * penalties and update them from each result. CompareShoot clears the shooter's side, and the
 * set-piece methods clear both sides through ResetAllMatchProperties.
 */
using System.Collections.Generic;
using UnityEngine;

public class Formula {
    /// <summary>
    /// Cached from the attacker of the first Compare call and only assigned while null; nothing
    /// here clears it, so later calls keep reading goal positions and match flags from that same
    /// object.
    /// </summary>
    static MatchInfo _matchInfo = null;

    /// <summary>
    /// Distance bands: below 26 is the closest, 26 to 40 the middle, 40 to 57 the far band, beyond
    /// 57 the farthest; CompareShoot uses all three radii, Compare1v1 only the 40 mark.
    /// </summary>
    private const float kZoneRadius1 = 26.0f;
    private const float kZoneRadius2 = 40f;
    private const float kZoneRadius3 = 57f;

    /// <summary>
    /// Per-side run of dribble wins; Compare1v1 subtracts 0.05 per count from that side's margin,
    /// so three straight wins cost 0.15. It can go negative when the other side loses a far
    /// dribble, and then it raises the margin instead.
    /// </summary>
    private static int playerDribbleCounter = 0;
    private static int oppoDribbleCounter = 0;

    /// <summary>
    /// Per-side run of completed passes; ComparePass subtracts 0.03 per count from that side's pass
    /// chance.
    /// </summary>
    private static int playerPassCombo = 0;
    private static int oppoPassCombo = 0;

    public Formula() {
    }

    /// <summary>
    /// Goal kicks and corner kicks call this after resolving, so both sides leave a set piece with
    /// no streak penalty.
    /// </summary>
    public static void ResetAllMatchProperties() {
        ResetPlayerMatchProperties();
        ResetOppoMatchProperties();
    }

    public static BattleData.Result Compare1v1(FootballerBase attack, FootballerBase defence, float dist) {
        if(_matchInfo == null) {
            _matchInfo = attack.matchInfo;
        }
        // Chooses which side's streak counters are read and updated below; the test is an exact
        // runtime type match.
        bool isPlayer = IsPlayerFootballer(attack);

        BattleData.Result result = BattleData.Result.NO_RESULT;

        Dictionary<int, List<SkillData.SkillEffectData>> attackSkillEffect = null;
        Dictionary<int, List<SkillData.SkillEffectData>> defenceSkillEffect = null;
        // When isTriggerSkill is false the dictionary stays null and every skill bonus below is
        // skipped for that footballer.
        if (attack.isTriggerSkill) {
            attackSkillEffect = attack.footballerData.GetSkillEffectData(SkillData.Type.kDribble);
        }
        if (defence.isTriggerSkill) {
            defenceSkillEffect = defence.footballerData.GetSkillEffectData(SkillData.Type.kTackle);
        }

        // break iron wall
        float ironWallProp = 1.0f;
        // ironWallProp scales the attacker's skill bonuses and defIronWallProp the defender's;
        // each starts at 1 and is multiplied by (1 - value) for every chemistry effect 15 the
        // opposing footballer holds, so two effects of 0.2 give 0.64 and a 0.1 skill bonus adds
        // only 0.064.
        float defIronWallProp = 1.0f;
        // The empty branch means an attacker in fever mode with chemistry effect 8 ignores the
        // defender's effect 15, leaving ironWallProp at 1.
        if (attack.isFeverMode && attack.ContainChemistryEffect(8)) {
        } else if (defence.ContainChemistryEffect(15)) {
            foreach (ChemistryData.ChemistryEffectData ironEffect in defence.GetChemistryEffect(15)) {
                ironWallProp *= (1.0f - ironEffect.value);
            }
        }

        // Mirrored rule: a defender in fever mode with effect 8 keeps its own skill bonuses
        // unreduced.
        if (defence.isFeverMode && defence.ContainChemistryEffect(8)) {
        } else if (attack.ContainChemistryEffect(15)) {
            foreach (ChemistryData.ChemistryEffectData ironEffect in attack.GetChemistryEffect(15)) {
                defIronWallProp *= (1.0f - ironEffect.value);
            }
        }

        // Calculate successful probability
        float baseProb = 0.35f;
        // FootballerPlayer attackers start from 0.5 instead of 0.35.
        if (attack.GetType() == typeof(FootballerPlayer)) {
            baseProb += 0.15f;
        }

        // Team values come from the match's team data for the footballer's side, not from the
        // footballer itself.
        int attackValue = attack.GetType() == typeof(FootballerPlayer) ? attack.matchInfo.teamDataPlayer.GetAttackValue() : attack.matchInfo.teamDataOppo.GetAttackValue();
        int defenceValue = defence.GetType() == typeof(FootballerPlayer) ? defence.matchInfo.teamDataPlayer.GetDefenceValue() : defence.matchInfo.teamDataOppo.GetDefenceValue();

        // Attacking side's share of the combined team value; attack 800 and defence 200 give 0.8,
        // which adds 0.3 to the dribble chance, while the mirrored check on 1 - 0.8 = 0.2 adds
        // nothing to the block chance.
        float buffAttackProp = (float)attackValue / ((float)attackValue + (float)defenceValue);
        // No floor here, so an attacker at zero stamina gets no stat-based dribble chance, only
        // base, team and skill bonuses.
        float attackStaminaProp = attack.stamina / attack.totalStamina;
        float defStaminaProp = defence.stamina / defence.totalStamina;

        float feilderDribblingProb = attack.totalDribbling * (0.1f);
        float feilderSpeedProb = attack.totalSpeed * (0.025f);
        float feilderPowerProb = attack.totalPower * (0.025f);
        
        // Stats become a percentage: dribbling 80, speed 60, power 40 give 8 + 1.5 + 1 = 10.5, so
        // 0.105 at full stamina.
        float dribbleSuccsessProb = (feilderDribblingProb + feilderSpeedProb + feilderPowerProb) / 100.0f * attackStaminaProp;
        if (buffAttackProp >= 0.7f) {
            dribbleSuccsessProb += 0.3f;
        } else if (buffAttackProp > 0.6f) {
            dribbleSuccsessProb += 0.15f;
        }

        // use skill
        if (attackSkillEffect != null && attackSkillEffect.ContainsKey((int)SkillData.EffectId.kAllFeeler)) {
            foreach (SkillData.SkillEffectData effect in attackSkillEffect[(int)SkillData.EffectId.kAllFeeler]) {
                dribbleSuccsessProb += effect.value * ironWallProp;
            }
        }

        if (attackSkillEffect != null && defence.footballerData.type == FootballerData.Type.POW
            && attackSkillEffect.ContainsKey((int)SkillData.EffectId.kPowFeeler)) {
            foreach (SkillData.SkillEffectData effect in attackSkillEffect[(int)SkillData.EffectId.kPowFeeler]) {
                dribbleSuccsessProb += effect.value * ironWallProp;
            }
        }

        if (attackSkillEffect != null && defence.footballerData.type == FootballerData.Type.SPE
            && attackSkillEffect.ContainsKey((int)SkillData.EffectId.kSpeFeeler)) {
            foreach (SkillData.SkillEffectData effect in attackSkillEffect[(int)SkillData.EffectId.kSpeFeeler]) {
                dribbleSuccsessProb += effect.value * ironWallProp;
            }
        }

        if (attackSkillEffect != null && defence.footballerData.type == FootballerData.Type.TEC
            && attackSkillEffect.ContainsKey((int)SkillData.EffectId.kTecFeeler)) {
            foreach (SkillData.SkillEffectData effect in attackSkillEffect[(int)SkillData.EffectId.kTecFeeler]) {
                dribbleSuccsessProb += effect.value * ironWallProp;
            }
        }

        float defenceBlockingProb = defence.totalBlocking * (0.04f);
        float defenceSpeedProb = defence.totalSpeed * (0.03f);
        float defencePowerProb = defence.totalPower * (0.02f);

        // Defender stats: blocking 70, speed 50, power 40 give 2.8 + 1.5 + 0.8 = 5.1, so 0.051 at
        // full stamina.
        float dribbleBlockProb = (defenceBlockingProb + defenceSpeedProb + defencePowerProb) / 100.0f * defStaminaProp;

        if (defenceSkillEffect != null && defenceSkillEffect.ContainsKey((int)SkillData.EffectId.kAllBlocker)) {
            foreach (SkillData.SkillEffectData effect in defenceSkillEffect[(int)SkillData.EffectId.kAllBlocker]) {
                dribbleBlockProb += effect.value * defIronWallProp;
            }
        }

        if (defenceSkillEffect != null && attack.footballerData.type == FootballerData.Type.POW
            && defenceSkillEffect.ContainsKey((int)SkillData.EffectId.kPowBlocker)) {
            foreach (SkillData.SkillEffectData effect in defenceSkillEffect[(int)SkillData.EffectId.kPowBlocker]) {
                dribbleBlockProb += effect.value * defIronWallProp;
            }
        }

        if (defenceSkillEffect != null && attack.footballerData.type == FootballerData.Type.SPE
            && defenceSkillEffect.ContainsKey((int)SkillData.EffectId.kSpeBlocker)) {
            foreach (SkillData.SkillEffectData effect in defenceSkillEffect[(int)SkillData.EffectId.kSpeBlocker]) {
                dribbleBlockProb += effect.value * defIronWallProp;
            }
        }

        if (defenceSkillEffect != null && attack.footballerData.type == FootballerData.Type.TEC
            && defenceSkillEffect.ContainsKey((int)SkillData.EffectId.kTecBlocker)) {
            foreach (SkillData.SkillEffectData effect in defenceSkillEffect[(int)SkillData.EffectId.kTecBlocker]) {
                dribbleBlockProb += effect.value * defIronWallProp;
            }
        }

        // Mirror of the team-value bonus: a defending side holding at least 70% of the combined
        // value adds 0.3, above 60% adds 0.15.
        if (1.0f - buffAttackProp >= 0.7f) {
            dribbleBlockProb += 0.3f;
        } else if (1.0f - buffAttackProp > 0.6f) {
            dribbleBlockProb += 0.15f;
        }

        if (defence.isFeverMode) {
            dribbleBlockProb += 0.2f;
        }

        // 加入盘带次数
        float diff = dribbleSuccsessProb - dribbleBlockProb + baseProb;
        // With the numbers above, a player attacker gets 0.105 - 0.051 + 0.5 = 0.554; after two
        // prior dribble wins it falls to 0.454. The roll lies in [0, 1], so a margin of 1 or more
        // always wins and a negative one always loses.
        if (isPlayer) {
            diff -= playerDribbleCounter * 0.05f;
        } else {
            diff -= oppoDribbleCounter * 0.05f;
        }

        float proResult = Random.Range(0f, 1f);
        if (proResult <= diff) {
            // Win
            proResult = Random.Range(0f, 1f);
            float attackBarProp = 0f;
            float defBarProp = 1f;
            if (attack.isTriggerSkill) {
                attackBarProp += 0.3f;
                defBarProp -= 0.3f;
            }
            if (proResult <= attackBarProp) {
                result = BattleData.Result.WIN_TOTALLY;
            } else {
                result = BattleData.Result.WIN_MID;
            }
        } else {
            // Lose
            proResult = Random.Range(0f, 1f);

            // Without a defender skill, rolls up to 0.7 give LOSE_MID and the rest LOSE; with one,
            // up to 0.3 gives LOSE_TOTALLY and the rest LOSE_MID, since the 0.3 + 0.7 threshold
            // covers the whole roll range.
            float defBarProp = 0f;
            float total = 0.7f;
            float attBarProp = 0.3f;
            if (defence.isTriggerSkill) {
                defBarProp += 0.3f;
                attBarProp -= 0.3f;
            }
            if (proResult <= defBarProp) {
                result = BattleData.Result.LOSE_TOTALLY;
            } else if (proResult <= defBarProp + total) {
                result = BattleData.Result.LOSE_MID;
            } else {
                result = BattleData.Result.LOSE;
            }
        }

        switch (result) {
            case BattleData.Result.WIN:
            case BattleData.Result.WIN_MID:
            case BattleData.Result.WIN_TOTALLY: {
                // A win extends the side's dribble streak, but a negative streak is lifted back to
                // 0 instead of being incremented.
                if (isPlayer) {
                    if (playerDribbleCounter < 0) {
                        playerDribbleCounter = 0;
                    } else {
                        playerDribbleCounter += 1;
                    }
                } else {
                    if (oppoDribbleCounter < 0) {
                        oppoDribbleCounter = 0;
                    } else {
                        oppoDribbleCounter += 1;
                    }
                }
                break;
            }
            case BattleData.Result.LOSE:
            case BattleData.Result.LOSE_MID: {
                // Distance from the attacker to the goal that GetTargetGoal returns for the
                // defender, both positions passed through Util.GetHPosition.
                Vector3 targetPos = _matchInfo.GetTargetGoal(defence).transform.position;
                float dist2 = Vector3.Distance(Util.GetHPosition(targetPos), Util.GetHPosition(attack.transform.position));
                // The losing side's streaks are cleared; if the loss happened more than 40 from
                // that goal, the winning side's dribble streak drops by 3, worth +0.15 on its next
                // dribble margin until a win resets it to 0.
                if (isPlayer) {
                    playerDribbleCounter = 0;
                    playerPassCombo = 0;

                    if (dist2 > kZoneRadius2) {
                        oppoDribbleCounter -= 3;
                    }
                } else {
                    oppoDribbleCounter = 0;
                    oppoPassCombo = 0;

                    if (dist2 > kZoneRadius2) {
                        playerDribbleCounter -= 3;
                    }
                }
                break;
            }
            // A total loss clears every counter for both sides, including the winner's.
            case BattleData.Result.LOSE_TOTALLY: {
                playerDribbleCounter = 0;
                playerPassCombo = 0;
                oppoDribbleCounter = 0;
                oppoPassCombo = 0;
                break;
            }
        }
        return result;
    }

    /// <summary>
    /// Resolves a pass by attack contested by defence into WIN or WIN_TOTALLY on success and LOSE
    /// or LOSE_TOTALLY on failure, using team values, stamina, fever mode, the kPass skill and the
    /// passer's pass streak.
    /// </summary>
    public static BattleData.Result ComparePass(FootballerBase attack, FootballerBase defence, float dist) {
        if (_matchInfo == null) {
            _matchInfo = attack.matchInfo;
        }
        bool isPlayer = IsPlayerFootballer(attack);

        // Result
        BattleData.Result result = BattleData.Result.NO_RESULT;
        // Fever mode plus chemistry effect 6 skips the calculation and gives WIN_TOTALLY, which
        // still counts as a completed pass in the bookkeeping below.
        if (attack.isFeverMode && attack.ContainChemistryEffect(6)) {
            result = BattleData.Result.WIN_TOTALLY;
        } else {

            Dictionary<int, List<SkillData.SkillEffectData>> attackSkillEffect = null;
            if (attack.isTriggerSkill) {
                attackSkillEffect = attack.footballerData.GetSkillEffectData(SkillData.Type.kPass);
            }

            // break iron wall
            float ironWallProp = 1.0f;
            // Same effect 8 and effect 15 rules as in Compare1v1; ironWallProp scales the kPass
            // bonus below.
            float defIronWallProp = 1.0f;
            if (attack.isFeverMode && attack.ContainChemistryEffect(8)) {
            } else if (defence.ContainChemistryEffect(15)) {
                foreach (ChemistryData.ChemistryEffectData ironEffect in defence.GetChemistryEffect(15)) {
                    ironWallProp *= (1.0f - ironEffect.value);
                }
            }

            if (defence.isFeverMode && defence.ContainChemistryEffect(8)) {
            } else if (attack.ContainChemistryEffect(15)) {
                foreach (ChemistryData.ChemistryEffectData ironEffect in attack.GetChemistryEffect(15)) {
                    defIronWallProp *= (1.0f - ironEffect.value);
                }
            }


            // Calculate successful probability
            int passingValue = attack.GetType() == typeof(FootballerPlayer) ? attack.matchInfo.teamDataPlayer.GetAttackValue() : attack.matchInfo.teamDataOppo.GetAttackValue();
            int ballControllingValue = attack.GetType() == typeof(FootballerPlayer) ? attack.matchInfo.teamDataPlayer.GetDefenceValue() : attack.matchInfo.teamDataOppo.GetDefenceValue();
            int marksmanshipValue = defence.GetType() == typeof(FootballerPlayer) ? defence.matchInfo.teamDataPlayer.GetAttackValue() : defence.matchInfo.teamDataOppo.GetAttackValue();
            int defenderValue = defence.GetType() == typeof(FootballerPlayer) ? defence.matchInfo.teamDataPlayer.GetDefenceValue() : defence.matchInfo.teamDataOppo.GetDefenceValue();
            // The attacking team's attack plus defence value over both teams' attack plus defence
            // values.
            float winProp = (passingValue + ballControllingValue) / (float)(passingValue + ballControllingValue + marksmanshipValue + defenderValue);

            // The stamina ratio is floored at 0.5, so a tired passer loses at most half of winProp
            // before the power is applied.
            float attackStaminaProp = Mathf.Max(attack.stamina / attack.totalStamina,0.5f);

            // The 0.1 power pulls the chance strongly toward 1: a share of 0.5 at full stamina
            // becomes about 0.933, and 0.5 at the stamina floor (0.25) still gives about 0.87.
            float winPropMath = Mathf.Pow(winProp * attackStaminaProp, 0.1f);
            
            if (attack.isFeverMode) {
                winPropMath += 0.05f;
            }   

            if (attackSkillEffect != null && attackSkillEffect.ContainsKey((int)SkillData.EffectId.kPass)) {
                foreach (SkillData.SkillEffectData effect in attackSkillEffect[(int)SkillData.EffectId.kPass]) {
                    winPropMath += effect.value * ironWallProp;
                }
            }

            float winPropFinal = winPropMath;
            // Each pass already in the streak costs 0.03, so the fourth consecutive pass is rolled
            // 0.09 lower.
            if (isPlayer) {
                winPropFinal -= playerPassCombo * 0.03f;
            } else {
                winPropFinal -= oppoPassCombo * 0.03f;
            }

            float proResult = Random.Range(0f, 1f);
            if (proResult <= winPropFinal) {
                proResult = Random.Range(0f, 1f);
                // Rarity shifts the decisive outcome both ways: rarity 5 gives a 0.25 chance of
                // WIN_TOTALLY after a success and a 0.15 chance of LOSE_TOTALLY after a failure.
                float chance = (0.2f + attack.footballerData.rarity / 100.0f);
                if (proResult <= chance) {
                    result = BattleData.Result.WIN_TOTALLY;
                } else {
                    result = BattleData.Result.WIN;
                }

            } else {
                proResult = Random.Range(0f, 1f);
                float chance = (0.2f - attack.footballerData.rarity / 100.0f);
                if (proResult <= chance) {
                    result = BattleData.Result.LOSE_TOTALLY;
                } else {
                    result = BattleData.Result.LOSE;
                }
            }
        }

        // A completed pass clears the passer's side dribble streak and extends its pass streak; a
        // failed pass clears both counters for that side only.
        switch (result) {
            case BattleData.Result.WIN:
            case BattleData.Result.WIN_MID:
            case BattleData.Result.WIN_TOTALLY: {
                if (isPlayer) {
                    playerDribbleCounter = 0;
                    playerPassCombo += 1;
                } else {
                    oppoDribbleCounter = 0;
                    oppoPassCombo += 1;
                }
                break;
            }
            case BattleData.Result.LOSE:
            case BattleData.Result.LOSE_MID:
            case BattleData.Result.LOSE_TOTALLY: {
                if (isPlayer) {
                    playerDribbleCounter = 0;
                    playerPassCombo = 0;
                } else {
                    oppoDribbleCounter = 0;
                    oppoPassCombo = 0;
                }
                break;
            }
        }
        return result;
    }

    /// <summary>
    /// Returns WIN without reading either footballer's stats; apart from caching _matchInfo, its
    /// only effect is clearing all streaks.
    /// </summary>
    public static BattleData.Result CompareGoalKick(FootballerBase attack, FootballerBase defence) {
        if (_matchInfo == null) {
            _matchInfo = attack.matchInfo;
        }
        BattleData.Result result = BattleData.Result.NO_RESULT;


        result = BattleData.Result.WIN;

        ResetAllMatchProperties();
        return result;
    }

    /// <summary>
    /// One roll against a passing-based chance, a second roll to pick the loss type, then all
    /// streaks are cleared whatever the outcome.
    /// </summary>
    public static BattleData.Result CompareCornerKick(FootballerBase attack, FootballerBase defenceGoalKeeper) {
        if (_matchInfo == null) {
            _matchInfo = attack.matchInfo;
        }
        BattleData.Result result = BattleData.Result.NO_RESULT;

        Dictionary<int, List<SkillData.SkillEffectData>> attackSkillEffect = null;
        if (attack.isTriggerSkill) {
            attackSkillEffect = attack.footballerData.GetSkillEffectData(SkillData.Type.kPass);
        }

        // break iron wall
        float ironWallProp = 1.0f;
        // Only the attacker's reduction is computed; the keeper contributes no skill bonus here.
        if (attack.isFeverMode && attack.ContainChemistryEffect(8)) {
        } else if (defenceGoalKeeper.ContainChemistryEffect(15)) {
            foreach (ChemistryData.ChemistryEffectData ironEffect in defenceGoalKeeper.GetChemistryEffect(15)) {
                ironWallProp *= (1.0f - ironEffect.value);
            }
        }

        // Calculate successful probability
        float baseProb = attack.GetType() == typeof(FootballerPlayer) ? 0.7f : 0.6f;

        float attackStaminaProp = attack.stamina / attack.totalStamina;
        // Each unit of typeAdd scales the whole chance by 10%, so 1 gives ×1.1 and -1 gives ×0.9.
        int typeAdd = attack.footballerData.CompareTypeRestraint(defenceGoalKeeper.footballerData);
        float buffProb = 1.0f + typeAdd * 0.1f;

        float feilderPassingProb = attack.totalPassing * 0.05f;
        // Passing 80 gives 4, so 0.04 at full stamina; with a player attacker (0.7) and typeAdd 1
        // the chance becomes (0.7 + 0.04) × 1.1 = 0.814.
        float massProb = feilderPassingProb / 100.0f * attackStaminaProp;

        if (attackSkillEffect != null && attackSkillEffect.ContainsKey((int)SkillData.EffectId.kPass)) {
            foreach (SkillData.SkillEffectData effect in attackSkillEffect[(int)SkillData.EffectId.kPass]) {
                massProb += effect.value * ironWallProp;
            }
        }
        float prob = (baseProb + massProb) * buffProb;

        float proResult = Random.Range(0f, 1f);
        if (proResult <= prob) {
            result = BattleData.Result.WIN;
        } else {
            proResult = Random.Range(0f, 1f);
            // Rolls up to 0.3 give LOSE_MID, up to 0.5 LOSE_TOTALLY, and the remaining half LOSE.
            float loseCenter = 0.3f;
            float loseSide = 0.2f;
            if (proResult <= loseCenter) {
                result = BattleData.Result.LOSE_MID;
            } else if (proResult <= loseCenter + loseSide) {
                result = BattleData.Result.LOSE_TOTALLY;
            } else {
                result = BattleData.Result.LOSE;
            }
        }
        ResetAllMatchProperties();
        return result;
    }

    /// <summary>
    /// Resolves a shot. shootBarResult 1 or 2 raises the base chance and changes the miss split,
    /// and any other value acts like 0. isVsGK selects its own miss split and exempts the shot from
    /// the steel goalkeeper rule.
    /// </summary>
    public static BattleData.Result CompareShoot(FootballerBase attack, FootballerBase defence, float dist, bool isVsGK, int shootBarResult = 0) {
        if (_matchInfo == null) {
            _matchInfo = attack.matchInfo;
        }
        bool isPlayer = IsPlayerFootballer(attack);

        BattleData.Result result = BattleData.Result.NO_RESULT;

        Dictionary<int, List<SkillData.SkillEffectData>> attackSkillEffect = null;
        Dictionary<int, List<SkillData.SkillEffectData>> defenceSkillEffect = null;
        if (attack.isTriggerSkill) {
            attackSkillEffect = attack.footballerData.GetSkillEffectData(SkillData.Type.kShoot);
        }
        if (defence.isTriggerSkill) {
            defenceSkillEffect = defence.footballerData.GetSkillEffectData(SkillData.Type.kSave);
        }

        // break iron wall
        float ironWallProp = 1.0f;
        float defIronWallProp = 1.0f;
        // Same effect 8 and effect 15 rules as in Compare1v1: ironWallProp scales the shooting
        // skills and defIronWallProp the saving skills.
        if (attack.isFeverMode && attack.ContainChemistryEffect(8)) {
        } else if (defence.ContainChemistryEffect(15)) {
            foreach (ChemistryData.ChemistryEffectData ironEffect in defence.GetChemistryEffect(15)) {
                ironWallProp *= (1.0f - ironEffect.value);
            }
        }

        if (defence.isFeverMode && defence.ContainChemistryEffect(8)) {
        } else if (attack.ContainChemistryEffect(15)) {
            foreach (ChemistryData.ChemistryEffectData ironEffect in attack.GetChemistryEffect(15)) {
                defIronWallProp *= (1.0f - ironEffect.value);
            }
        }


        // 计算射门成功概率

        float zone1Probability = 0.3f;
        float zone2Probability = 0.1f;
        float zone3Probability = 0.0f;

        float baseProb;
        // Base chance is 0.3 inside 26, falls linearly to 0.1 at 40, then drops to 0. For
        // example, dist 33 gives 0.3 - 0.2 / (26 - 40) * (26 - 33) = 0.2.
        if (dist < kZoneRadius1) {
            baseProb = zone1Probability;
        } else if (dist < kZoneRadius2) {
            baseProb = zone1Probability - (zone1Probability - zone2Probability) / (kZoneRadius1 - kZoneRadius2) * (kZoneRadius1 - dist);
        } else {
            baseProb = zone3Probability;
        }

        // Fever mode adds 0.2 only inside the closest band.
        if (attack.isFeverMode && dist < kZoneRadius1) {
            baseProb += 0.2f;
        }

        // Bar bonuses stack on the base: 2 adds 0.1 below 26 and 0.05 from 26 to 40, 1 adds 0.05
        // only below 26, and beyond 40 neither adds anything.
        switch (shootBarResult) {
            case 1: {
                if (dist < kZoneRadius1) {
                    baseProb += 0.05f;
                }
                break;
            }
            case 2: {
                if (dist < kZoneRadius1) {
                    baseProb += 0.1f;
                } else if (dist < kZoneRadius2) {
                    baseProb += 0.05f;
                }
                break;
            }
        }

        // Stamina is floored at 0.4 for shots.
        float attackStaminaProp = Mathf.Max(attack.stamina / attack.totalStamina, 0.4f);

        float shootingPropTimes;
        float powerPropTimes;
        // These bands use <= while baseProb used <, so a shot from exactly 26 gets close-band
        // weights with the interpolated base. Example at 30: shooting 80 and power 60 give 4.8 +
        // 2.4 = 7.2, so 0.072 at full stamina.
        if (dist <= kZoneRadius1) {
            shootingPropTimes = 0.10f * attack.totalShooting;
            powerPropTimes = 0.0f * attack.totalPower;
        } else if (dist <= kZoneRadius2) {
            shootingPropTimes = 0.06f * attack.totalShooting;
            powerPropTimes = 0.04f * attack.totalPower;
        } else {
            shootingPropTimes = 0.02f * attack.totalShooting;
            powerPropTimes = 0.03f * attack.totalPower;
        }

        // kPowShoot and kSpeShoot bonuses join the stat values before the division by 100 and the
        // stamina scaling, so a bonus of 1 there is worth at most 0.01, unlike the bonuses added
        // to attackProb afterwards.
        if (attackSkillEffect != null && attackSkillEffect.ContainsKey((int)SkillData.EffectId.kPowShoot)) {
            foreach (SkillData.SkillEffectData effect in attackSkillEffect[(int)SkillData.EffectId.kPowShoot]) {
                powerPropTimes += effect.value * ironWallProp;
            }
        }

        if (attackSkillEffect != null && attackSkillEffect.ContainsKey((int)SkillData.EffectId.kSpeShoot)) {
            foreach (SkillData.SkillEffectData effect in attackSkillEffect[(int)SkillData.EffectId.kSpeShoot]) {
                shootingPropTimes += effect.value * ironWallProp;
            }
        }

        float attackProb = (shootingPropTimes + powerPropTimes) / 100.0f * attackStaminaProp;

        if (attackSkillEffect != null && attackSkillEffect.ContainsKey((int)SkillData.EffectId.kAllShoot)) {
            foreach (SkillData.SkillEffectData effect in attackSkillEffect[(int)SkillData.EffectId.kAllShoot]) {
                attackProb += effect.value * ironWallProp;
            }
        }

        if (attackSkillEffect != null && defence.footballerData.type == FootballerData.Type.POW
            && attackSkillEffect.ContainsKey((int)SkillData.EffectId.kPowFinish)) {
            foreach (SkillData.SkillEffectData effect in attackSkillEffect[(int)SkillData.EffectId.kPowFinish]) {
                attackProb += effect.value * ironWallProp;
            }
        }

        if (attackSkillEffect != null && defence.footballerData.type == FootballerData.Type.SPE
            && attackSkillEffect.ContainsKey((int)SkillData.EffectId.kSpeFinish)) {
            foreach (SkillData.SkillEffectData effect in attackSkillEffect[(int)SkillData.EffectId.kSpeFinish]) {
                attackProb += effect.value * ironWallProp;
            }
        }

        if (attackSkillEffect != null && defence.footballerData.type == FootballerData.Type.TEC
            && attackSkillEffect.ContainsKey((int)SkillData.EffectId.kTecFinish)) {
            foreach (SkillData.SkillEffectData effect in attackSkillEffect[(int)SkillData.EffectId.kTecFinish]) {
                attackProb += effect.value * ironWallProp;
            }
        }

        // 计算扑救成功概率
        float gkSavingProb = defence.totalGKSaving * (0.04f);
        // Keeper stats: saving 70, power 50, speed 50, response 60 give 2.8 + 0.5 + 0.5 + 2.4 =
        // 6.2, so 0.062; the defender's stamina is not applied.
        float otherPropTimes = defence.totalPower * (0.01f);
        float speedProp = defence.totalSpeed * (0.01f);
        float reactionSpeedProb = defence.totalGKRespone * (0.04f);

        float defenceSavingProb = (gkSavingProb + otherPropTimes + speedProp + reactionSpeedProb) / 100.0f;

        if (defenceSkillEffect != null && defenceSkillEffect.ContainsKey((int)SkillData.EffectId.kAllGk)) {
            foreach (SkillData.SkillEffectData effect in defenceSkillEffect[(int)SkillData.EffectId.kAllGk]) {
                defenceSavingProb += effect.value * defIronWallProp;
            }
        }

        if (defenceSkillEffect != null && attack.footballerData.type == FootballerData.Type.POW
            && defenceSkillEffect.ContainsKey((int)SkillData.EffectId.kPowGk)) {
            foreach (SkillData.SkillEffectData effect in defenceSkillEffect[(int)SkillData.EffectId.kPowGk]) {
                defenceSavingProb += effect.value * defIronWallProp;
            }
        }

        if (defenceSkillEffect != null && attack.footballerData.type == FootballerData.Type.SPE
            && defenceSkillEffect.ContainsKey((int)SkillData.EffectId.kSpeGk)) {
            foreach (SkillData.SkillEffectData effect in defenceSkillEffect[(int)SkillData.EffectId.kSpeGk]) {
                defenceSavingProb += effect.value * defIronWallProp;
            }
        }

        if (defenceSkillEffect != null && attack.footballerData.type == FootballerData.Type.TEC
            && defenceSkillEffect.ContainsKey((int)SkillData.EffectId.kTecGk)) {
            foreach (SkillData.SkillEffectData effect in defenceSkillEffect[(int)SkillData.EffectId.kTecGk]) {
                defenceSavingProb += effect.value * defIronWallProp;
            }
        }


        // With the example numbers, 0.072 - 0.062 = 0.01.
        float prob = attackProb - defenceSavingProb;


        // 射门最大概率
        // <26m 最大为 50%
        // <40m 最大为 25%
        // <57m 最大为 5%
        // 其他 最大为 1%
        float maxProb = 0.0f;
        if (dist < kZoneRadius1) {
            maxProb = 0.5f;
        } else if (dist < kZoneRadius2) {
            maxProb = 0.25f;
        } else if (dist < kZoneRadius3) {
            maxProb = 0.05f;
        } else {
            maxProb = 0.01f;
        }

        // Only the stat difference is capped, before the base is added; a negative difference is
        // not floored here and lowers the base instead.
        if (prob > maxProb) {
            prob = maxProb;
        }

        // Continuing at 30: base 0.3 - 0.2 / (26 - 40) × (26 - 30) ≈ 0.243, plus 0.01 gives about
        // 0.253; the floor keeps every chance at 0.01 or more until the rule below.
        prob = Mathf.Max(baseProb + prob, 0.01f);

        // 再处理玩家挡人规则
        if (isPlayer && _matchInfo.isOppoSteelGoalKeeper) {
            bool isOpenFire = false;
            //过掉 后卫 的防守
            if (defence.isGK) {
                // Compares the shot distance with the keeper's distance to the goal from
                // GetTargetGoalPos for the attacker; a shot from closer than the keeper counts as
                // open.
                float distGoal = Vector3.Distance(Util.GetHPosition(_matchInfo.GetTargetGoalPos(attack).transform.position), Util.GetHPosition(defence.transform.position));
                //射门距离 小于 守门员与球门距离 时可以直接射门
                if (dist < distGoal) {
                    isOpenFire = true;
                }
            }
            //或者 挡人直接射门
            if (isVsGK) {
                isOpenFire = true;
            }
            if (!isOpenFire) {
                if (attack.ContainChemistryEffect(9)) {
                    prob = -1;
                } else if (_matchInfo.playerLockAllskill) {
                    prob = -1;

                } else if (attack.isFeverMode) {
                    List<SkillData> skillDatas = attack.footballerData.GetSkillData(SkillData.Type.kShoot);
                    if (skillDatas.Count <= 0) {
                        prob = -1;
                    }
                } else {
                    prob = -1;
                }
            }
        }

        float proResult = Random.Range(0f, 1f);

        if (proResult <= prob) {
            // On success, a triggered skill below 26 gives a 0.2 share of WIN_TOTALLY; otherwise
            // the bar is 0 and nearly every roll gives WIN_MID.
            proResult = Random.Range(0f, 1f);
            float winTotallyProp = 0f;
            float winMidProp = 1f;
            if (dist < kZoneRadius1 && attack.isTriggerSkill) {
                winTotallyProp += 0.2f;
                winMidProp -= 0.2f;
            }
            if (proResult <= winTotallyProp) {
                result = BattleData.Result.WIN_TOTALLY;
            } else {
                result = BattleData.Result.WIN_MID;
            }
        } else {
            proResult = Random.Range(0f, 1f);
            float winProp;
            float saveProp;
            float loseMidProp;
            float loseTotallyProp;
            // isVsGK takes priority over distance. Below 40, a triggered skill overrides whatever
            // shootBarResult chose. Each set of four weights sums to 1 and is read cumulatively
            // below.
            if (isVsGK) {
                loseTotallyProp = 0.15f;
                loseMidProp = 0.65f;
                saveProp = 0f;
                winProp = 0.2f;

                if (attack.isTriggerSkill) {
                    loseTotallyProp = 0.1f;
                    loseMidProp = 0.75f;
                    saveProp = 0f;
                    winProp = 0.15f;
                }
            } else if (dist < kZoneRadius1) {
                loseTotallyProp = 0.3f;
                loseMidProp = 0.3f;
                saveProp = 0.3f;
                winProp = 0.1f;

                switch (shootBarResult) {
                    case 1: {
                        loseTotallyProp = 0.3f;
                        loseMidProp = 0.35f;
                        saveProp = 0.3f;
                        winProp = 0.05f;
                        break;
                    }
                    case 2: {
                        loseTotallyProp = 0.3f;
                        loseMidProp = 0.7f;
                        saveProp = 0.0f;
                        winProp = 0.0f;

                        break;
                    }
                }

                 if (attack.isTriggerSkill) {
                    loseTotallyProp = 0.3f;
                    loseMidProp = 0.7f;
                    saveProp = 0f;
                    winProp = 0f;
                }

            } else if (dist < kZoneRadius2) {
                loseTotallyProp = 0.05f;
                loseMidProp = 0.1f;
                saveProp = 0.6f;
                winProp = 0.25f;

                switch (shootBarResult) {
                    case 1: {
                        break;
                    }
                    case 2: {
                        loseTotallyProp = 0.1f;
                        loseMidProp = 0.2f;
                        saveProp = 0.5f;
                        winProp = 0.2f;

                        break;
                    }
                }

                 if (attack.isTriggerSkill) {
                    loseTotallyProp = 0.3f;
                    loseMidProp = 0.7f;
                    saveProp = 0f;
                    winProp = 0f;
                }

            } else if (dist < kZoneRadius3) {
                loseTotallyProp = 0.01f;
                loseMidProp = 0.05f;
                saveProp = 0.64f;
                winProp = 0.30f;
            } else {
                loseTotallyProp = 0.01f;
                loseMidProp = 0.01f;
                saveProp = 0.63f;
                winProp = 0.35f;
            }

            if (proResult <= loseTotallyProp) {
                result = BattleData.Result.WIN;
            } else if (proResult <= loseTotallyProp + loseMidProp) {
                result = BattleData.Result.LOSE;
            } else if (proResult <= loseTotallyProp + loseMidProp + saveProp) {
                result = BattleData.Result.LOSE_MID;
            } else {
                result = BattleData.Result.LOSE_TOTALLY;
            }
        }
        // Only the shooting side's streaks are cleared; the other side keeps its counters.
        if (isPlayer) {
            ResetPlayerMatchProperties();
        } else {
            ResetOppoMatchProperties();
        }
        return result;
    }

    /// <summary>
    /// Exact type match, so a subclass of FootballerPlayer would count as the opponent here and in
    /// the inline GetType checks above.
    /// </summary>
    private static bool IsPlayerFootballer(FootballerBase footballerBase) {
        return footballerBase.GetType() == typeof(FootballerPlayer);
    }

    private static void ResetPlayerMatchProperties() {
        playerDribbleCounter = 0;
        playerPassCombo = 0;
    }

    private static void ResetOppoMatchProperties() {
        oppoDribbleCounter = 0;
        oppoPassCombo = 0;
    }
}
