using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// Battles in GameScene's scene: started by walking into the slime band, driven by its buttons and actions.
public partial class BattleTests : TestBase
{
    // Walks the player into the band; its trigger starts the battle (with `enemy` as the band if given).
    static GameScene Battle(GameScene s = null, EnemyStats enemy = null)
    {
        s ??= GameScene.Build();
        if (enemy != null) s.band.bandOfEnemies = new List<EnemyStats> { enemy };
        s.player.transform.position = s.band.transform.position;
        Host.Frame();
        return s;
    }

    // An enemy of the band as the inspector fills it: its ACTs and the scene's attack group.
    static T Enemy<T>(GameScene s, int acts) where T : EnemyStats
    {
        var e = Make<T>(typeof(T).Name, s.band.transform);
        e.enemyShealth = e.enemySmaxhealth = 10;
        e.enemySattack = 10;
        for (int i = 0; i < acts; i++)
        {
            e.ACT_lines_keys.Add("Act" + i);
            e.ACT_lines.Add("Act" + i);
            e.ACT_active.Add(true);
            e.ACT_dialogueDescs.Add("Desc" + i);
            e.ACT_dialogueReactions.Add("Reaction" + i);
        }
        e.MainAttacks.Add(s.attackGroup.gameObject);
        return e;
    }

    // A second enemy in the slime's band (Enemy1 in the menu), with three ACTs and a support attack.
    static Slime_ES Second(GameScene s)
    {
        var e = Enemy<Slime_ES>(s, 3);
        e.SupportAttacks.Add(s.attackGroup.gameObject);
        s.band.bandOfEnemies.Add(e);
        return e;
    }

    static void Click(string name) =>
        UnityEngine.Object.FindObjectsOfType<Button>().Single(b => b.name == name).onClick.Invoke();

    // ACT menu, the first enemy, then its ACT number `act`.
    static void Act(int act) { Click("ACT"); Click("Enemy0"); Click("ACT" + act); }

    // The ACT's two lines, each shown whole and accepted: the enemy turn.
    static void Confirm()
    {
        for (int i = 0; i < 2; i++) { Host.Press("SkipDialogue"); Host.Press("Accept"); }
    }

    // An ACT and the enemy turn after it, run until its attack group's time is up.
    static void Round(int act) { Act(act); Confirm(); Host.Run(3.1f); }

    static hopeless_ES Hopeless(GameScene s)
    {
        var h = Enemy<hopeless_ES>(s, 4);
        h.enemySname_key = "ENEMIES_Hopeless_name";
        h.enemySfullname_key = "ENEMIES_Hopeless_fullname";
        h.ACT_true_dialogueReactions.AddRange(new[] { "True0", "True1", "True2", "True3" });
        return h;
    }

    [Fact]
    public void Bullet_MeetingTheHeart_HurtsTheHeroThroughArmor()
    {
        var s = Battle();
        s.battle.EnemyTurn();
        s.bullet.transform.position = s.heart.transform.position;
        Host.Frame();

        // Attack 3 against armor 1 + collar 1: 3 − 3·0.3/1.3 ≈ 2.3, rounded to 2.
        Assert.Equal(13, s.hero.heroSperhealth);
        Assert.Equal("13/20", s.battle.attacked_health.text);
        Assert.True(s.heart.damageANIM);
    }

    [Fact]
    public void Heart_MovedOntoTheFinish_EndsTheAttackAndTheBattleIsSafe()
    {
        var s = Battle();
        var finish = Make<FinishTrigger>("Finish", s.attackGroup.transform);
        finish.transform.localPosition = new Vector3(0, -60);
        var box = finish.gameObject.AddComponent<BoxCollider2D>();
        box.isTrigger = true;
        box.size = new Vector2(16, 16);
        s.battle.EnemyTurn();

        Host.Press("Movement", new Vector2(0, -1));
        Host.Run(1);
        Host.Release("Movement");

        Assert.True(s.heart.transform.localPosition.y < -40);
        Assert.False(s.attackGroup.gameObject.activeSelf);
        Assert.False(s.battle.Enemy_attacking.activeSelf);
        Assert.True(s.battle.isSafe);
        Assert.True(s.battle.DeltaDialogue2end.gameObject.activeSelf);
    }

    [Theory]
    [InlineData(Gun_Item.GunType.Pistol, 3, 0, "Pistol")]
    [InlineData(Gun_Item.GunType.Revolver, 0, 6, "Revolver")]
    public void AttackMenu_OffersTheEquippedGunWithItsAmmo(Gun_Item.GunType type, int pistolAmmo, int revolverAmmo, string offered)
    {
        var s = Battle();
        var gun = ScriptableObject.CreateInstance<Gun_Item>();
        gun.gunType = type;
        s.inventory.gunEQ = gun;
        s.inventory.pistol_ammo = pistolAmmo;
        s.inventory.revolver_ammo = revolverAmmo;

        Click("FIGHT");
        Click("Enemy0");

        Assert.Equal(new[] { "Claws", offered }, s.battle.Player_types_attacking_texts.Skip(1).Take(2).Select(t => t.text));
        Assert.True(s.battle.Player_types_attacking[2].activeSelf);
        Assert.False(s.battle.Player_types_attacking[3].activeSelf);
    }

    // In a band of two, the menu's second attack type on the second enemy: only it loses `damage`, with its
    // damaged animation, and the enemy turn follows 2.5 s later.
    static void HitSecond(GameScene s, int damage)
    {
        var e = Second(s);
        Battle(s);
        Click("FIGHT"); Click("Enemy1"); Click("AttackType2");
        Assert.Equal((10 - damage, 20), (e.enemyShealth, s.slime.enemyShealth));
        Assert.Contains("damaged", s.battle.EnemyAnimators[1].triggers);
        Host.Run(2.5f);
        Assert.True(s.attackGroup.gameObject.activeInHierarchy);
    }

    [Fact]
    public void Jaws_BitesTheChosenEnemyByTheJawsAttack_EnemyTurnFollows()
    {
        var s = GameScene.Build();
        s.hero.heroSjawsattack = 3;
        HitSecond(s, 3);
        Assert.Equal(1, InteractionTests.Plays(s, s.audio.sfx_udar_01) + InteractionTests.Plays(s, s.audio.sfx_udar_02));
    }

    [Fact]
    public void Pistol_ShootsTheChosenEnemyWithOneBullet_EnemyTurnFollows()
    {
        var s = GameScene.Build();
        var gun = s.inventory.gunEQ = ScriptableObject.CreateInstance<Gun_Item>();
        gun.item_name = "Pistol";
        gun.damage = 4;
        (s.inventory.pistol_ammo, s.inventory.revolver_ammo) = (2, 6);
        HitSecond(s, 4);
        Assert.Equal("Pistol", s.battle.player_gun_name_attacking.text);
        Assert.Equal((1, 6), (s.inventory.pistol_ammo, s.inventory.revolver_ammo));
        Assert.Equal(1, InteractionTests.Plays(s, s.audio.sfx_shot_01));
    }

    [Fact]
    public void Hopeless_ActsInOrder_FindsHopeThenActThreeSparesIt()
    {
        var s = GameScene.Build();
        var h = Hopeless(s);
        Battle(s, h);

        Round(0); Round(2); Round(1);
        Assert.Equal("ENEMIES_Hopeful_name", h.enemySname_key);
        Assert.Equal("ENEMIES_Hopeful_fullname", h.enemySfullname_key);
        Assert.Equal(2, h.enemySattack); // 10 − 2 − 2 − 2, halved once
        Assert.Equal(18, s.hero.heroSperhealth); // each step heals 1

        Act(3);
        Assert.False(h.isAlive);
        Assert.Equal(10, h.enemyShealth);
    }
}
