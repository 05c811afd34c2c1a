/*
 * Builds a small game and checks that clicking skill buttons in the skill tree changes stats and
 * krons. The hero sits in BattleSystem's SashleyUnits, the inventory holds krons shown in a text,
 * and the tree has name, description and cost texts. Skill creates a tree button whose click calls
 * UnlockThis. The test clicks skills that are closed, open, owned and too expensive, then calls
 * OnGameLoad on a skill with UnlockEveryLoad set.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static SkillTreeManager.SkillType;

// Issue 8 / J19: the skill tree pays in krons (InventoryController) and raises the first hero's stats (BattleSystem).
public class SkillTreeTests : TestBase
{
    HeroStats hero;
    InventoryController inventory;
    SkillTreeManager tree;
    Text kronsText;

    void BuildGame(int krons)
    {
        hero = Make<HeroStats>("Sashley");
        (hero.heroSattack, hero.heroSarmor, hero.heroSmaxhealth) = (5, 1, 20);
        // The battle object is activated only after SashleyUnits, SashleyPlayer and the ACTtexts
        // and EnemyImages slots are filled.
        var battle = Make<BattleSystem>("battle", null, false);
        battle.SashleyUnits.Add(hero);
        battle.SashleyPlayer = hero.gameObject;
        // Six ACTtexts and three EnemyImages slots are filled by index, so those arrays must be at
        // least that long.
        for (int i = 0; i < 6; i++) battle.ACTtexts[i] = new GameObject("act", typeof(Text), typeof(Button)).GetComponent<Text>();
        for (int i = 0; i < 3; i++) battle.EnemyImages[i] = new GameObject("enemy", typeof(Image), typeof(Animator)).GetComponent<Image>();
        battle.gameObject.SetActive(true);
        inventory = Make<InventoryController>("inventory", null, false);
        Set(inventory, "krons_text", kronsText = Make<Text>("krons"));
        inventory.krons = krons;
        inventory.gameObject.SetActive(true);
        tree = Make<SkillTreeManager>("skill tree");
        tree.skillName_text = Make<Text>("name", tree.transform);
        tree.skillDesc_text = Make<Text>("desc", tree.transform);
        tree.skillCost_text = Make<Text>("cost", tree.transform);
    }

    // A skill button of the tree: Image, Button wired to UnlockThis, SkillSC; dim until it can be unlocked.
    SkillSC Skill(string name, int cost, bool open, params (SkillTreeManager.SkillType type, float effect)[] effects)
    {
        var skill = Make<SkillSC>(name, tree.transform);
        // Open skills start at alpha 150 and closed ones at alpha 50, and the test later checks
        // that an opened skill reaches 150.
        skill.gameObject.AddComponent<Image>().color = new Color32(255, 255, 255, (byte)(open ? 150 : 50));
        skill.gameObject.AddComponent<Button>().onClick.AddListener(skill.UnlockThis);
        (skill.Name, skill.Desc, skill.Cost, skill.AbleToBeUnlocked) = (name, name + " desc", cost, open);
        skill.skillType = effects.Select(e => e.type).ToArray();
        skill.skillEffect = effects.Select(e => e.effect).ToArray();
        tree.skills.Add(skill);
        return skill;
    }

    static void Click(SkillSC skill) => skill.GetComponent<Button>().onClick.Invoke();

    [Fact]
    public void ClickingASkill_PaysRaisesStatsAndOpensTheNext_OnlyWhenOpenNewAndAffordable()
    {
        BuildGame(krons: 200);
        var claws = Skill("Claws", 100, true, (Attack, 2), (MaxHealth, 10));
        var hide = Skill("Hide", 101, false, (Armor, 3));
        var road = Make<Image>("road", tree.transform);
        road.color = new Color32(255, 255, 255, 50);
        claws.SkillsToUnlockNext = new[] { hide.GetComponent<Button>() };
        claws.RoadsToShow = new[] { road };
        Host.Frame();

        Click(hide); // not open yet
        Assert.Equal((200, 1, false), (inventory.krons, hero.heroSarmor, hide.Unlocked));

        Click(claws);
        // 200 krons minus the cost of 100 leaves 100, shown with a K suffix.
        Assert.Equal((100, "100K"), (inventory.krons, kronsText.text));
        // Attack 5 + 2 = 7 and max health 20 + 10 = 30.
        Assert.Equal((7, 30), (hero.heroSattack, hero.heroSmaxhealth));
        Assert.True(claws.Unlocked && hide.AbleToBeUnlocked);
        Assert.Equal(Color.white, claws.GetComponent<Image>().color);
        Assert.Equal(new Color(1, 1, 1, 150 / 255f), hide.GetComponent<Image>().color);
        Assert.Equal(Color.white, road.color);
        Assert.Equal(("Claws", "Claws desc", "100K"), (tree.skillName_text.text, tree.skillDesc_text.text, tree.skillCost_text.text));

        Click(claws); // owned
        Click(hide);  // 101 krons needed, 100 held
        // None of the three clicks changed anything: Hide was closed, Claws is owned, and Hide's
        // 101 is more than the 100 held.
        Assert.Equal((100, 7, 1, false), (inventory.krons, hero.heroSattack, hero.heroSarmor, hide.Unlocked));
        // The failed clicks leave the info texts showing Claws.
        Assert.Equal("Claws", tree.skillName_text.text);

        // A game load: an UnlockEveryLoad skill comes back with its effects, for free.
        hide.UnlockEveryLoad = true;
        hide.OnGameLoad();
        // Armor 1 + 3 = 4, and krons stay at 100 because a load charges nothing.
        Assert.Equal((true, 4, 100), (hide.Unlocked, hero.heroSarmor, inventory.krons));
        Assert.Equal(Color.white, hide.GetComponent<Image>().color);
        NoErrors();
    }
}
