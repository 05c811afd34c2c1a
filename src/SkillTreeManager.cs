using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The skill tree. Skills raise the first hero's stats and are paid for in krons.
/// </summary>
public class SkillTreeManager : MonoBehaviour
{
    public static SkillTreeManager instance;

    /// <summary>
    /// One member for each HeroStats number that a skill can raise.
    /// </summary>
    public enum SkillType
    {
        Attack,
        Armor,
        MaxHealth,
        Invulnerability,
        Vampirism,
        CritModifier,
        WeaponAttackModifier,
        ClawAttack,
        ClawPiercing,
        JawsAttack,
        DamageThreshold
    }

    /// <summary>
    /// Every skill of the tree. SaveManager stores unlocked skills by their index here.
    /// </summary>
    public List<SkillSC> skills;

    [Header("Skill info")]
    public Text skillName_text;
    public Text skillDesc_text;
    public Text skillCost_text;

    void Awake()
    {
        instance = this;
    }

    /// <summary>
    /// Adds the effect to the first hero's stat. Int stats drop the fraction.
    /// </summary>
    public void SkillEffect(SkillType type, float effect)
    {
        HeroStats hero = BattleSystem.instance.SashleyUnits[0];
        switch (type)
        {
            case SkillType.Attack:
                hero.heroSattack += (int)effect;
                break;
            case SkillType.Armor:
                hero.heroSarmor += (int)effect;
                break;
            case SkillType.MaxHealth:
                hero.heroSmaxhealth += (int)effect;
                break;
            case SkillType.Invulnerability:
                hero.heroSinv += effect;
                break;
            case SkillType.Vampirism:
                hero.heroSvampirism += effect;
                break;
            case SkillType.CritModifier:
                hero.heroScritmod += effect;
                break;
            case SkillType.WeaponAttackModifier:
                hero.heroSweaponattackmod += effect;
                break;
            case SkillType.ClawAttack:
                hero.heroSclawattack += (int)effect;
                break;
            case SkillType.ClawPiercing:
                hero.heroSclawpiercing += effect;
                break;
            case SkillType.JawsAttack:
                hero.heroSjawsattack += (int)effect;
                break;
            case SkillType.DamageThreshold:
                hero.heroSdThreshold += (int)effect;
                break;
        }
    }

    /// <summary>
    /// With too few krons nothing changes and false comes back. Otherwise the cost is paid and
    /// each type gets the effect at the same index.
    /// </summary>
    public bool UnlockSkill(SkillType[] types, float[] effects, int cost)
    {
        if (InventoryController.instance.krons < cost)
            return false;
        // AddMoney also updates the krons text.
        InventoryController.instance.AddMoney(-cost);
        for (int i = 0; i < types.Length; i++)
        {
            SkillEffect(types[i], effects[i]);
        }
        return true;
    }

    public void GetSkillInfo(SkillSC skill)
    {
        skillName_text.text = skill.Name;
        skillDesc_text.text = skill.Desc;
        skillCost_text.text = skill.Cost.ToString() + "K";
    }
}
