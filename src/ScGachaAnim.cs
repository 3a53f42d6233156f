/*
 * Plays the particle effects for the gacha box opening and the reveal tunnel, choosing one of
 * three effect sets by rarity. Rarity 4 selects the rare set, 5 to 7 the super rare set, and any
 * other value the normal set. Each rarity overload maps to an EffectType overload, which calls the
 * chosen EffectSet; the sets skip any particle system left unassigned. Start stops and clears
 * every set so no effect shows before the first call.
 */
using UnityEngine;

public class ScGachaAnim : MonoBehaviour
{
    public EffectSet normalEffectSet;
    [Space(10)]
    public EffectSet rareEffectSet;
    [Space(10)]
    public EffectSet superRareEffectSet;

    void Start()
    {
        StopAll();
        ClearAll();
    }

    public void StopAll()
    {
        normalEffectSet.StopAll();
        rareEffectSet.StopAll();
        superRareEffectSet.StopAll();
    }

    public void ClearAll()
    {
        normalEffectSet.ClearAll();
        rareEffectSet.ClearAll();
        superRareEffectSet.ClearAll();
    }

    public void PlayOpenBoxEffect()
    {
        // An empty draw list gets the user's first footballer added, so a rarity can always be
        // picked. This changes the shared list that other code reads.
        if (GameData.Instance.listGachaFootballer.Count == 0)
        {
            GameData.Instance.listGachaFootballer.Add(GameData.Instance.userData.GetAllFootballerData()[0]);
        }
        FootballerData rarestFootballer = null;
        // Keeps the first footballer with the highest rarity; with rarities 3, 5 and 5, the first
        // 5 wins.
        foreach (FootballerData footballerData in GameData.Instance.listGachaFootballer)
        {
            if (rarestFootballer == null)
            {
                rarestFootballer = footballerData;
            }
            else
            {
                if (footballerData.rarity > rarestFootballer.rarity)
                {
                    rarestFootballer = footballerData;
                }
            }
        }
        PlayOpenBoxEffect(rarestFootballer.rarity);
    }
    /// <summary>
    /// Only the rarest footballer decides the box effect, so one rarity-5 card among ten draws
    /// gives the super rare opening.
    /// </summary>
    public void PlayOpenBoxEffect(int rarity)
    {
        switch (rarity)
        {
            default:
                PlayOpenBoxEffect(EffectType.Normal);
                break;
            case 4:
                PlayOpenBoxEffect(EffectType.Rare);
                break;
            case 5:
            case 6:
            case 7:
                PlayOpenBoxEffect(EffectType.SuperRare);
                break;
        }
    }

    public void PlayOpenBoxEffect(EffectType type)
    {
        switch (type)
        {
            // Although default is listed first, it catches only values other than Rare and
            // SuperRare, so Normal and any unnamed value play the normal set.
            default:
                normalEffectSet.PlayOpenBoxEffect();
                break;
            case EffectType.Rare:
                rareEffectSet.PlayOpenBoxEffect();
                break;
            case EffectType.SuperRare:
                superRareEffectSet.PlayOpenBoxEffect();
                break;
        }
    }

    public void PlayTunnelEffect(int rarity)
    {
        switch (rarity)
        {
            default:
                PlayTunnelEffect(EffectType.Normal);
                break;
            case 4:
                PlayTunnelEffect(EffectType.Rare);
                break;
            case 5:
            case 6:
            case 7:
                PlayTunnelEffect(EffectType.SuperRare);
                break;
        }
    }
    public void PlayTunnelEffect(EffectType type)
    {
        switch (type)
        {
            default:
                normalEffectSet.PlayTunnelEffects();
                break;
            case EffectType.Rare:
                rareEffectSet.PlayTunnelEffects();
                break;
            case EffectType.SuperRare:
                superRareEffectSet.PlayTunnelEffects();
                break;
        }
    }

    public enum EffectType
    {
        Normal,  // consists of rarity 1, 2, and 3
        Rare,    // consists of rarity 4
        SuperRare // consists of rarity 5, 6 and 7
    }

    [System.Serializable]
    public class EffectSet
    {
        public ParticleSystem openBoxEffect;
        public ParticleSystem[] tunnelEffects;

        public void ClearAll()
        {
            if (openBoxEffect != null)
            {
                // Passing true also clears child particle systems; Stop(true) and Play(true) below
                // include children the same way.
                openBoxEffect.Clear(true);
            }
            if (tunnelEffects != null)
            {
                for (int i = 0; i < tunnelEffects.Length; i++)
                {
                    if (tunnelEffects[i] != null)
                    {
                        tunnelEffects[i].Clear(true);
                    }
                }
            }
        }

        public void StopAll()
        {
            if (openBoxEffect != null)
            {
                // Stop lets particles already emitted finish their lifetime, whereas ClearAll
                // removes them at once.
                openBoxEffect.Stop(true);
            }
            StopTunnelEffect();
        }

        public void StopTunnelEffect()
        {
            if (tunnelEffects != null)
            {
                for (int i = 0; i < tunnelEffects.Length; i++)
                {
                    if (tunnelEffects[i] != null)
                    {
                        tunnelEffects[i].Stop(true);
                    }
                }
            }
        }

        public void PlayOpenBoxEffect()
        {
            if (openBoxEffect != null)
            {
                openBoxEffect.Play(true);
            }
        }

        public void PlayTunnelEffects()
        {
            if (tunnelEffects != null)
            {
                for (int i = 0; i < tunnelEffects.Length; i++)
                {
                    if (tunnelEffects[i] != null)
                    {
                        tunnelEffects[i].Play(true);
                    }
                }
            }
        }
    }
}
