/*
 * Tests of the battle rules, driven the way a player would drive them. Click presses named
 * buttons, Host.Press sends input actions, and Host.Run advances game time; the tests then read
 * fields of the scene's components. Most tests start from GameScene.Build and change stats or
 * inventory before the battle opens. They then start it with Battle and play through the shared
 * helpers Act, Confirm, Round and Claws. Waits of game time, such as 2.5 or 3.1 seconds, come
 * between phases such as an intro line, the claws' flash and an enemy turn.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

// The rest of the battle (J11 to J14) and the rules under it: claws damage, hopeless_ES order, Dummy_ES stages.
public partial class BattleTests
{
    // FIGHT, the first enemy, claws; the eyes flash, then each key: r the eye's own, w the other one.
    static void Claws(GameScene s, string keys)
    {
        Click("FIGHT"); Click("Enemy0"); Click("AttackType1");
        // The 2.7 seconds pass before any key is pressed, which covers the flashing.
        Host.Run(2.7f);
        for (int i = 0; i < keys.Length; i++)
            Host.Press((s.claws.Eyes_Queue[i] == 0) == (keys[i] == 'r') ? "Accept" : "SkipDialogue");
        // Animator.Play only records a state name, so nothing raises this event by itself and the
        // test sends it. The health checks after Claws depend on it.
        s.claws.SendMessage("TimeOut"); // the time bar's animation event
    }

    [Fact]
    public void Band_PatrolsItsPoints_ChasesThePlayerInSight_StartsTheBattleOnContact()
    {
        var s = GameScene.Build();
        Host.Run(1);
        // After one second and then two more, the band reaches each end point in turn, and nextID
        // switches from 1 to 0.
        Assert.Equal(1, s.band.nextID); // reached the lower point, heading up
        Host.Run(2);
        Assert.Equal(0, s.band.nextID); // reached the upper point, heading down again

        var from = s.band.transform.position;
        // Placing the player 1.5 units to the band's right puts him in sight. Within 0.2 seconds
        // the band moves more than 0.1 units toward him, and its x scale flips to -1.
        s.player.transform.position = from + new Vector3(1.5f, 0);
        Host.Run(0.2f);
        Assert.True(s.band.transform.position.x > from.x + 0.1f);
        Assert.Equal(-1f, s.band.transform.localScale.x);

        // Half a second later the band touches the player. It hides, the battle window opens, and
        // the enemy list holds the slime alone.
        Host.Run(0.5f);
        Assert.False(s.band.gameObject.activeSelf);
        Assert.True(s.battleWindow.activeSelf);
        Assert.True(s.interaction.InBattle);
        Assert.Equal(new EnemyStats[] { s.slime }, s.battle.enemiesUnits);
    }

    [Fact]
    public void BattleBegins_WithNamesHealthAndIntroLine_AndInfoShowsTheEnemy()
    {
        var s = Battle();
        Host.Run(2.5f);

        Assert.Equal("Slime", s.battle.ENnames[0].text);
        Assert.Equal("20/20", s.battle.ENhealthstatus[0].text);
        Assert.Equal(1f, s.battle.ENhealtbar[0].fillAmount);
        Assert.Equal("Sashley", s.battle.STnames[0].text);
        Assert.Equal("15/20", s.battle.SThealthstatus[0].text);
        // Bars fill by health over maximum, so 15/20 gives 0.75.
        Assert.Equal(0.75f, s.battle.SThealtbar[0].fillAmount);
        Assert.Equal("Slime blocks your way!", s.battle.DeltaDialogue2end.GetComponent<UnityEngine.UI.Text>().text);

        Click("INFO"); Click("Enemy0");
        Assert.Equal("Green Slime - 3 ATK  0 DEF    It wobbles.", s.battle.DiaWinINFO.input);
        Assert.True(s.battle.DiaWinINFO.gameObject.activeInHierarchy);
    }

    [Fact]
    public void SlimeActs_PokeShrinksAndAngersItOnce_HugHeals()
    {
        var s = Battle();
        Act(0);
        Assert.Equal(11, s.slime.enemyShealth); // 20 × 0.55
        Assert.Equal(4, s.slime.enemySattack); // 3 × 1.45
        Assert.Equal("You poke the slime.", s.battle.DeltaDialogue1init.input);
        Confirm();
        // The enemy's next bullet carries the raised attack, 4.
        Assert.Equal(4, s.bullet.damage);
        Host.Run(3.1f);

        Click("ACT"); Click("Enemy0");
        // Poke works once: its ACT button stays disabled on the next turn.
        Assert.False(s.battle.ACTbuttons[0].interactable);
        Click("ACT1");
        // Hug heals the hero, who began at 15, up to 19.
        Assert.Equal(19, s.hero.heroSperhealth);
    }

    // Out of order an ACT hurts the hero by 2 (1.5 through armor 2, rounded); a step already taken does nothing.
    [Theory]
    [InlineData(new[] { 2 }, 0, 13)]
    [InlineData(new[] { 0, 1 }, 1, 14)]
    [InlineData(new[] { 0, 2, 3 }, 2, 15)]
    [InlineData(new[] { 0, 0, 2 }, 2, 17)]
    public void Hopeless_ActsOutOfOrderHurt(int[] acts, int hope, int health)
    {
        var s = GameScene.Build();
        var h = Hopeless(s);
        Battle(s, h);
        // Each row gives the ACT indices, played one per Round, then the hope the enemy ends with
        // and the hero's health.
        foreach (var a in acts) Round(a);

        Assert.Equal(hope, h.hope);
        Assert.Equal(health, s.hero.heroSperhealth);
        Assert.Equal("ENEMIES_Hopeless_name", h.enemySname_key);
        // Acts alone never defeat it; it is still alive after up to three rounds.
        Assert.True(h.isAlive);
    }

    [Fact]
    public void Dummy_ActShowsItsLine_UnhurtRoundsRaiseTheStageToFive_ItsLinesComeAtOneTwoAndFive()
    {
        var s = GameScene.Build();
        var d = Enemy<Dummy_ES>(s, 1);
        // The dummy gets five main attacks, all of them the same attack group.
        for (int i = 0; i < 5; i++) d.MainAttacks.Add(s.attackGroup.gameObject);
        // Window makes a named child of the battle window for each line the dummy can show.
        GameObject Window(string name) => Make<RectTransform>(name, s.battleWindow.transform, false).gameObject;
        d.AfterActDialogue = Window("AfterAct");
        d.DIA_first_round = Window("First");
        d.DIA_attack_dummy = Window("AttackDummy");
        d.DIA_last_attack = Window("Last");
        Battle(s, d);
        Assert.Equal(20, s.hero.heroSperhealth);

        // The ACT's own line shows first. Its end event is fired by hand in the first round of the
        // loop.
        Act(0); Confirm();
        Assert.True(d.AfterActDialogue.activeSelf);

        var rounds = new List<string>();
        for (int r = 1; r <= 6; r++)
        {
            if (r == 1) s.battle.SummonEnemyTurn(); // the ACT line's end event
            else s.battle.EnemyTurn(); // as an attack's end does
            // NextDialogue is read just after the enemy turn starts, before any time runs, and is
            // recorded together with the stage.
            var next = s.battle.NextDialogue;
            rounds.Add(d.AttackStage + " " + (next ? next.name : "-"));
            // In round two the bullet is put on the heart for a frame, so the hero is hit. Round
            // three therefore still reads stage 2 instead of 3.
            if (r == 2) { s.bullet.transform.position = s.heart.transform.position; Host.Frame(); }
            Host.Run(3.1f);
            if (next) Assert.True(next.activeSelf);
            s.battle.EndbattleDialoguePeacefuly(); // the dialogue's end event
        }
        // The stage rises by one after each unhurt round: 1, 2, then held at 2 after the hit, then
        // 3, 4 and 5. Lines come only at stages 1, 2 and 5.
        Assert.Equal(new[] { "1 First", "2 AttackDummy", "2 -", "3 -", "4 -", "5 Last" }, rounds);
    }

    [Fact]
    public void Claws_AllDown_WinPaysKronsShowsTheLineAndAcceptLeaves()
    {
        var s = Battle();
        // Three right keys kill the slime within this one attack.
        Claws(s, "rrr");
        Host.Run(2.5f);

        Assert.False(s.slime.isAlive);
        // The win pays 30 krons into the inventory at once; the win line follows 2.5 seconds
        // later.
        Assert.Equal(30, s.inventory.krons);
        Assert.Equal("30K", s.kronsText.text);
        Host.Run(2.5f);
        Assert.Equal("You won! You got 30K", s.winText.text);

        Host.Press("Accept");
        Assert.False(s.battleWindow.activeSelf);
        Assert.False(s.interaction.InBattle);
        // Leaving with Accept empties the enemy list, so a later battle starts without the old
        // enemies.
        Assert.Empty(s.battle.enemiesUnits);
    }

    // Damage: claws 10 × the key modifier (1.15 a hit, −0.15 a miss, which ends the pressing), truncated, less
    // a/(1+a) of it with a = 0.11 × (armor − piercing), kept within 0 and double.
    [Theory]
    [InlineData("rrr", 0, 0f, 34)]
    [InlineData("rw", 0, 0f, 10)]
    [InlineData("w", 0, 0f, 0)]
    [InlineData("rrr", 10, 1f, 17)]
    public void Claws_EyesFlash_KeysSetTheModifier_TimeOutDealsTheDamage_EnemyTurnFollows(string keys, int armor, float piercing, int damage)
    {
        var s = GameScene.Build();
        // Health is raised to 100 so even the largest hit leaves the slime alive. The damage then
        // reads as 100 minus the remaining health, and the enemy turn still follows.
        s.slime.enemyShealth = s.slime.enemySmaxhealth = 100;
        s.slime.enemySarmor = armor;
        s.hero.heroSclawpiercing = piercing;
        Battle(s);
        Claws(s, keys);

        Assert.True(s.claws.TimeAnimator.GetBool("on"));
        // An eye flashes once however often it is queued, so the count of flashing eyes equals the
        // count of distinct entries in Eyes_Queue.
        var flashed = new[] { s.claws.Green_Eye, s.claws.Red_Eye }.Where(e => e.state == "green_eye_flash");
        Assert.Equal(s.claws.Eyes_Queue.Distinct().Count(), flashed.Count());
        Assert.Equal(100 - damage, s.slime.enemyShealth);
        // After 2.5 seconds the enemy's attack group is up and the claws window has closed.
        Host.Run(2.5f);
        Assert.True(s.attackGroup.gameObject.activeInHierarchy);
        Assert.False(s.claws.gameObject.activeInHierarchy);
    }

    // The attack menu and the ACT list, reopened over turns and battles, show only what is there now.
    [Fact]
    public void AttackMenuAndActList_ShowOnlyTheEntriesOfTheHeroAndTheChosenEnemy()
    {
        var s = GameScene.Build();
        // Second adds a second enemy, e, so the ACT list can be opened for two different enemies.
        var e = Second(s);
        // A pistol with only revolver ammo in stock.
        s.inventory.gunEQ = ScriptableObject.CreateInstance<Gun_Item>(); // a pistol
        s.inventory.revolver_ammo = 6;
        Battle(s);
        Click("FIGHT"); Click("Enemy0");
        Assert.False(s.battle.Player_types_attacking[2].activeSelf); // no pistol bullets: no gun entry

        // Opening Enemy1's ACT list first, then the slime's, checks that no entries from Enemy1
        // stay behind: only the slime's two show.
        Host.Press("Cancel"); Click("ACT"); Click("Enemy1");
        Host.Press("Cancel"); Click("ACT"); Click("Enemy0");
        Assert.Equal(new[] { true, true, false, false, false, false }, s.battle.ACTtexts.Select(t => t.gameObject.activeSelf));

        s.inventory.pistol_ammo = 1;
        Host.Press("Cancel"); Click("FIGHT"); Click("Enemy0"); // slot 2 opens the gun
        // With both enemies at 0 health the next EnemyTurn ends the battle. The 5 seconds and
        // Accept take it through the win and out.
        s.slime.enemyShealth = e.enemyShealth = 0;
        s.battle.EnemyTurn(); Host.Run(5); Host.Press("Accept"); // won and left

        s.hero.heroSjawsattack = 3; // learned between the battles: slot 2 now opens the jaws
        s.slime.enemyShealth = e.enemyShealth = 10;
        // Reviving both enemies and showing the band again lets Battle start a second fight in the
        // same scene.
        s.slime.isAlive = e.isAlive = true;
        s.band.gameObject.SetActive(true);
        Battle(s);
        Click("FIGHT"); Click("Enemy0"); Click("AttackType2");
        Assert.True(s.battle.Player_jaws_attacking_window.activeSelf);
        Assert.False(s.battle.Player_gun_attacking_window.activeSelf);
    }

    [Fact]
    public void BattleInventory_ListsItems_ShowsDescription_UsesHealingItem()
    {
        var s = Battle();
        // The soda is picked up after the battle has opened, and ITEM still lists it.
        s.inventory.PickUp(s.soda);
        Click("ITEM");
        var images = s.battleInventory.pickeditems_images;
        Assert.True(images[0].gameObject.activeSelf);
        Assert.Equal(s.soda.item_icon, images[0].sprite);
        Assert.False(images[1].gameObject.activeSelf);

        s.battleInventory.ShowDesc(0); // as selecting the item does
        Assert.Equal("Soda", s.battleInventory.description_Title.text);
        Assert.Equal("Fizzy. Heals 5 HP.", s.battleInventory.description_Desc.text);

        Click("BattleItem0");
        // Soda heals 5, so 15 + 5 = 20. Using it removes it from the inventory, hides its image
        // and closes the description.
        Assert.Equal(20, s.hero.heroSperhealth);
        Assert.Empty(s.inventory.pickeditems);
        Assert.False(images[0].gameObject.activeSelf);
        Assert.False(s.battleInventory.ui_Description_Window.activeSelf);
    }
}
