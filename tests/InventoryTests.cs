/*
 * Tests for the inventory, damage and death, the storage chest and the shop. Each test builds the
 * scene from InteractionTests.Scene, drives it through pressed inputs and directly invoked button
 * clicks, then checks the item lists, texts and stats that result. Asset makes item
 * ScriptableObjects whose name is their key, Click fires a slot's Button, and Slots makes indexed
 * buttons whose listeners pass on their index. Every test ends with NoErrors, so a logged error
 * fails it.
 */
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// J7 inventory (examine items: issue 19), J8 damage and death, J9 storage chest, J10 shop.
public class InventoryTests : TestBase
{
    /// <summary>
    /// Name and item_name_key get the same key, so later asserts can compare items by name; the
    /// icon is a new sprite that carries the key as its name.
    /// </summary>
    static T Asset<T>(string key, Item.ItemType type) where T : Item
    {
        var item = ScriptableObject.CreateInstance<T>();
        item.name = item.item_name_key = key;
        item.item_type = type;
        item.item_icon = new Sprite { name = key };
        return item;
    }

    /// <summary>
    /// Invokes onClick directly, so the Button's listeners run without any pointer event; the slot
    /// must carry a Button, since GetComponent returns null otherwise.
    /// </summary>
    static void Click(Image slot) => slot.GetComponent<Button>().onClick.Invoke();

    // n buttons under parent, each clicking with its index.
    static Image[] Slots(int n, Transform parent, Action<int> click) => Enumerable.Range(0, n).Select(i =>
    {
        var b = Make<Button>("Slot" + i, parent);
        // Each lambda captures its own i from Range, so slot k always reports k; the returned
        // Image on the button's object is what the tests treat as the slot.
        b.onClick.AddListener(() => click(i));
        return b.gameObject.AddComponent<Image>();
    }).ToArray();

    [Fact]
    public void Inventory_OpensDescribesHealsAndCloses()
    {
        var s = InteractionTests.Scene();
        var inv = s.inventory;
        inv.pickeditems.Add(s.soda);
        Host.Press("Inventory");
        Assert.True(inv.isOpen && inv.ui_Window.activeSelf && s.interaction.PIsBusy);
        // The description shows the first item as soon as the window opens, before any click.
        Assert.Equal("Soda", inv.description_Title.text);
        Assert.Equal("Fizzy. Heals 5 HP.", inv.description_Desc.text);
        Assert.Equal("15/20", s.hpText.text);
        Click(inv.pickeditems_images[0]);
        Assert.Equal("20/20", s.hpText.text);
        Assert.Empty(inv.pickeditems);
        // A second press of the same input closes the window and releases PIsBusy.
        Host.Press("Inventory");
        Assert.False(inv.isOpen || inv.ui_Window.activeSelf || s.interaction.PIsBusy);
        NoErrors();
    }

    // Armor, weapon and gun swap with the equipped ones and change the stats; a keycard raises the level
    // and goes; with eight items a pick-up finds no room.
    [Fact]
    public void Inventory_EquipmentSwaps_KeycardRaisesTheLevel_FullAtEight()
    {
        var s = InteractionTests.Scene();
        var inv = s.inventory;
        var mail = Asset<Armor_Item>("Mail", Item.ItemType.Armor);
        mail.armor = 4;
        var claw = Asset<Weapon_Item>("Claw", Item.ItemType.Weapon);
        claw.damage = 5;
        var revolver = Asset<Gun_Item>("BATTLETEXT_REVOLVER", Item.ItemType.Gun);
        revolver.damage = 6;
        var card = Asset<Keycard_Item>("Card", Item.ItemType.Keycard);
        card.LVL = 2;
        // Giving the equipped gun a known key lets the swap be checked by name, because the
        // revolver's slot must end up holding this pistol.
        inv.gunEQ = Asset<Gun_Item>("BATTLETEXT_PISTOL", Item.ItemType.Gun);
        inv.pickeditems.AddRange(new Item[] { mail, claw, revolver, card });
        Host.Press("Inventory");
        // These are the stats with the scene's own Stick and Collar equipped, before any swap.
        Assert.Equal(" ATK 3\n DEF 2", s.eqStatsText.text);

        Click(inv.pickeditems_images[0]); // mail for the collar
        Click(inv.pickeditems_images[1]); // claw for the stick
        Click(inv.pickeditems_images[2]); // revolver for the pistol
        // Each equipment click puts the item that was equipped into the clicked slot, so positions
        // are kept and the card stays fourth.
        Assert.Equal(new[] { "Collar", "Stick", "BATTLETEXT_PISTOL", "Card" }, inv.pickeditems.Select(i => i.name));
        Assert.Equal(new Item[] { mail, claw, revolver }, new Item[] { inv.armorEQ, inv.weaponEQ, inv.gunEQ });
        // ATK goes from 3 to 7 and DEF from 2 to 5 once the claw (5) and mail (4) replace the
        // stick and collar; the gun's 6 appears only as Ranged ATK, not in ATK.
        Assert.Equal(" ATK 7\n DEF 5", s.eqStatsText.text);
        Assert.Equal("Ranged ATK: 6", inv.gun_info_text.text);
        // The keycard is used up: the level becomes its LVL of 2, the placeholder shows
        // Keycard_Images[2], and the list shrinks from four items to three.
        Click(inv.pickeditems_images[3]);
        Assert.Equal(2, inv.Keycard_lvl);
        Assert.Equal(inv.Keycard_Images[2], inv.Keycard_Placeholder.sprite);
        Assert.Equal(3, inv.pickeditems.Count);

        while (inv.pickeditems.Count < 8) inv.PickUp(s.soda);
        // Eight is the capacity: the ninth pick-up leaves the count at 8 and activates the
        // InventoryFull child of the window.
        inv.PickUp(mail);
        Assert.Equal(8, inv.pickeditems.Count);
        Assert.True(inv.ui_Window.transform.Find("InventoryFull").gameObject.activeSelf);
        NoErrors();
    }

    [Fact]
    public void ExamineItem_UsedShowsItsPictureAndText_UsedAgainCloses_AndStays()
    {
        var s = InteractionTests.Scene();
        // Both notes share the name Note and differ only in the key used as their description text
        // and sprite name, so only the shown picture and text tell them apart.
        var items = new[] { "BATTLETEXT_CLAWS", "BATTLETEXT_JAWS" }.Select(key =>
        {
            var item = Asset<Examine_Item>("Note", Item.ItemType.Examine);
            item.obj = ScriptableObject.CreateInstance<Examine>();
            (item.obj.ExamineSprite, item.obj.DescText) = (new Sprite { name = key }, key);
            return item;
        }).ToArray();
        s.inventory.pickeditems.AddRange(items);
        Host.Press("Inventory");

        Click(s.inventory.pickeditems_images[1]);
        Assert.True(s.examineWindow.activeSelf);
        // The key BATTLETEXT_JAWS is shown as Jaws, so the examine text goes through translation
        // rather than being shown raw.
        Assert.Equal((items[1].obj.ExamineSprite, "Jaws"), (s.interaction.examineImage.sprite, s.interaction.examineText.text));
        // Clicking the note that is already shown toggles the window off.
        Click(s.inventory.pickeditems_images[1]);
        Assert.False(s.examineWindow.activeSelf);
        Click(s.inventory.pickeditems_images[0]);
        Assert.Equal((items[0].obj.ExamineSprite, "Claws"), (s.interaction.examineImage.sprite, s.interaction.examineText.text));
        // Examine items are not used up: the list is unchanged after three uses.
        Assert.Equal(items, s.inventory.pickeditems);
        NoErrors();
    }

    // Damage is A / (1 + 0.15 * armor), armor the hero's plus the equipped armor's, at least 1; health
    // stays at 1 or more.
    [Theory]
    [InlineData(1, 1, 20, 13, 10)]
    [InlineData(500, 500, 20, 10, 19)]
    [InlineData(0, 0, 20, 256, 1)]
    public void GetDamage_ArmorFormula(int heroArmor, int itemArmor, int health, int damage, int left)
    {
        // Traced: armor 1+1=2 gives 13/1.3 = 10, so 20 leaves 10; armor 1000 gives 10/151, below
        // 1, so the floor of 1 leaves 19; armor 0 lets all 256 through and health stops at 1
        // without death.
        var s = InteractionTests.Scene();
        s.hero.heroSarmor = heroArmor;
        s.armor.armor = itemArmor;
        s.hero.heroSperhealth = health;
        s.inventory.GetDamage(damage);
        Assert.Equal(left, s.hero.heroSperhealth);
        Assert.False(s.inventory.Dead);
        NoErrors();
    }

    [Fact]
    public void GetDamage_AtOneHealthSendsToPersonalHell_ReviveReturns_Over256IsFatal()
    {
        var s = InteractionTests.Scene();
        var inv = s.inventory;
        s.player.transform.position = new Vector3(3, 1);
        // A hit kills only at 1 health: damage 1 takes health to 0, sets Dead and moves the player
        // to PersonalHell_position.
        s.hero.heroSperhealth = 1;
        inv.GetDamage(1);
        Assert.True(inv.Dead);
        Assert.Equal(0, s.hero.heroSperhealth);
        Assert.Equal(inv.PersonalHell_position, s.player.transform.position);
        // Revive puts the player back at the position held before death and sets health to 2.
        inv.Revive();
        Assert.False(inv.Dead);
        Assert.Equal(2, s.hero.heroSperhealth);
        Assert.Equal(new Vector3(3, 1), s.player.transform.position);

        // 257 is above the bound of 256, so this hit is fatal even at health 2: it shows the
        // game-over screen and disables both the inventory and interaction components.
        inv.GetDamage(257);
        Assert.True(inv.GameOver_Screen.activeSelf);
        Assert.False(inv.enabled || s.interaction.enabled);
        NoErrors();
    }

    [Fact]
    public void StorageChest_MovesItemsWithinLimits_WithSoundAndSprite()
    {
        var s = InteractionTests.Scene();
        var inv = s.inventory;
        // Created inactive, so opening shows up as activeSelf turning true.
        var box = Make<StorageManager>("Storage", inv.transform, false);
        box.Opened = new Sprite { name = "opened" };
        box.Closed = new Sprite { name = "closed" };
        // Inventory-side slots move an item into storage and storage slots move it back; the
        // counts 8 and 24 match the two capacities checked below.
        box.current_items_images = Slots(8, box.transform, i => box.ToStorage(i));
        box.storage_items_images = Slots(24, box.transform, i => box.ToInventory(i));
        var chest = InteractionTests.Thing<Silent_Button>("Chest", new Vector3(-2, 0));
        var look = chest.GetComponent<SpriteRenderer>();
        // One interaction with the chest both toggles the box and starts the sprite change, in the
        // order the listeners are added.
        chest.customEvent.AddListener(box.OpenCloseShop);
        chest.customEvent.AddListener(() => box.ChangeMySprite(look));
        inv.pickeditems.Add(s.soda);

        InteractionTests.InteractWith(s, chest);
        Assert.True(box.gameObject.activeSelf && s.interaction.PIsBusy);
        Assert.Equal(1, InteractionTests.Plays(s, s.audio.sfx_chest_open));
        // The opened sprite appears only after a delay, so time runs before it is checked.
        Host.Run(0.2f);
        Assert.Equal(box.Opened, look.sprite);
        Click(box.current_items_images[0]);
        Assert.Equal(new Item[] { s.soda }, inv.storage_items);
        Assert.Empty(inv.pickeditems);
        // Slot visibility follows the lists: the filled storage slot shows and the emptied
        // inventory slot hides.
        Assert.True(box.storage_items_images[0].gameObject.activeSelf && !box.current_items_images[0].gameObject.activeSelf);
        Click(box.storage_items_images[0]);
        Assert.Equal(new Item[] { s.soda }, inv.pickeditems);
        Assert.Empty(inv.storage_items);

        while (inv.storage_items.Count < 24) inv.storage_items.Add(s.armor);
        // With storage full at 24, moving another item in is refused and both counts stay.
        Click(box.current_items_images[0]);
        Assert.Equal(24, inv.storage_items.Count);
        while (inv.pickeditems.Count < 8) inv.pickeditems.Add(s.weapon);
        // With the inventory full at 8, taking an item out of storage is refused in the same way.
        Click(box.storage_items_images[0]);
        Assert.Equal(8, inv.pickeditems.Count);

        InteractionTests.InteractWith(s, chest);
        Assert.False(box.gameObject.activeSelf || s.interaction.PIsBusy);
        Assert.Equal(1, InteractionTests.Plays(s, s.audio.sfx_chest_close));
        // After closing, the sprite still reads Opened at 0.8 s and Closed at 0.9 s, so the close
        // delay lies between the two.
        Host.Run(0.8f);
        Assert.Equal(box.Opened, look.sprite);
        Host.Run(0.1f);
        Assert.Equal(box.Closed, look.sprite);
        NoErrors();
    }

    [Fact]
    public void Shop_SellsForKronsWhenThereIsRoom()
    {
        var s = InteractionTests.Scene();
        var inv = s.inventory;
        var shop = Make<ShopLogic>("Shop", null, false);
        var salafan = Asset<Health_Item>("Salafan", Item.ItemType.Consumable);
        salafan.heal_effect = 10;
        // items, prices and Descs are parallel arrays indexed by the same slot.
        shop.items = new[] { s.soda, salafan };
        shop.prices = new[] { 5, 20 };
        shop.Descs = new[] { Make<Text>("Desc0", shop.transform), Make<Text>("Desc1", shop.transform) };
        shop.CurrentMoney = Make<Text>("Money", shop.transform);
        // TryToBy takes the slot index directly, so buy[k] buys items[k] at prices[k].
        var buy = Slots(2, shop.transform, shop.TryToBy);
        inv.AddMoney(12);

        shop.OpenCloseShop();
        Assert.True(shop.gameObject.activeSelf && s.interaction.PIsBusy);
        // Opening writes each description as Restores N HP from the item's heal amount.
        Assert.Equal(new[] { "Restores 5 HP", "Restores 10 HP" }, shop.Descs.Select(d => d.text));
        Click(buy[0]);
        // 12 - 5 = 7 krons; the money label and the item list change in the same click.
        Assert.Equal(7, inv.krons);
        Assert.Equal("You have: 7K", shop.CurrentMoney.text);
        Assert.Equal(new Item[] { s.soda }, inv.pickeditems);
        Assert.Equal(1, InteractionTests.Plays(s, s.audio.sfx_soda_drop));
        Click(buy[1]); // 20 krons: too dear
        Assert.Equal(7, inv.krons);
        while (inv.pickeditems.Count < 8) inv.pickeditems.Add(s.armor);
        Click(buy[0]); // no room
        Assert.Equal(7, inv.krons);
        Assert.Equal(8, inv.pickeditems.Count);

        // The second call closes the shop and frees the interaction.
        shop.OpenCloseShop();
        Assert.False(s.interaction.PIsBusy);
        NoErrors();
    }
}
