using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Reflection;
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// Writes and reads save slots. A slot is the plain-text file SaveTest{id}.sxsdat in
/// persistentDataPath, one key=value a line; item, storage and skill lines repeat once per entry.
/// </summary>
public class SaveManager : MonoBehaviour
{
    public static SaveManager instance;

    /// <summary>
    /// Every item asset of the game. Saved items are found here again by their asset name.
    /// </summary>
    public List<Item> all_items;

    // The HeroStats fields that SkillTreeManager.SkillEffect raises, besides max health (saved as maxhp).
    // Saved as they stand, each under its field name.
    private static readonly string[] skillStats = { "heroSattack", "heroSarmor", "heroSinv", "heroSvampirism", "heroScritmod",
        "heroSweaponattackmod", "heroSclawattack", "heroSclawpiercing", "heroSjawsattack", "heroSdThreshold" };

    // Static so that it outlives the scene load; -1 means no slot is waiting.
    private static int slotToLoad = -1;

    void Awake()
    {
        instance = this;
    }

    void Start()
    {
        // Applies the slot chosen in the previous scene, once.
        if (slotToLoad != -1)
        {
            int id = slotToLoad;
            slotToLoad = -1;
            LoadSaveFile(id);
        }
    }

    private string SavePath(int id)
    {
        return Application.persistentDataPath + "/SaveTest" + id + ".sxsdat";
    }

    public void Save(int id)
    {
        InventoryController inventory = InventoryController.instance;
        HeroStats hero = BattleSystem.instance.SashleyUnits[0];
        Vector3 position = BattleSystem.instance.SashleyPlayer.transform.position;

        List<string> lines = new List<string>();
        lines.Add("scene=" + SceneManager.GetActiveScene().buildIndex);
        lines.Add("x=" + position.x.ToString(CultureInfo.InvariantCulture));
        lines.Add("y=" + position.y.ToString(CultureInfo.InvariantCulture));
        lines.Add("z=" + position.z.ToString(CultureInfo.InvariantCulture));
        lines.Add("hp=" + hero.heroSperhealth);
        lines.Add("maxhp=" + hero.heroSmaxhealth);
        foreach (string stat in skillStats)
            lines.Add(stat + "=" + Convert.ToString(typeof(HeroStats).GetField(stat).GetValue(hero), CultureInfo.InvariantCulture));
        lines.Add("krons=" + inventory.krons);
        lines.Add("pistol_ammo=" + inventory.pistol_ammo);
        lines.Add("revolver_ammo=" + inventory.revolver_ammo);
        lines.Add("keycard=" + inventory.Keycard_lvl);
        lines.Add("armor=" + ItemName(inventory.armorEQ));
        lines.Add("weapon=" + ItemName(inventory.weaponEQ));
        lines.Add("gun=" + ItemName(inventory.gunEQ));
        foreach (Item item in inventory.pickeditems)
            lines.Add("item=" + item.name);
        foreach (Item item in inventory.storage_items)
            lines.Add("storage=" + item.name);
        for (int i = 0; i < SkillTreeManager.instance.skills.Count; i++)
        {
            if (SkillTreeManager.instance.skills[i].Unlocked)
                lines.Add("skill=" + i);
        }
        lines.Add("time=" + DateTime.Now.ToString("dd.MM.yyyy HH:mm", CultureInfo.InvariantCulture));

        File.WriteAllLines(SavePath(id), lines);
        Debug.Log("Saved " + SavePath(id));
    }

    /// <summary>
    /// [scene build index, "hp/max", date and time of the save].
    /// </summary>
    public string[] GetSaveInfo(int id)
    {
        string[] lines = File.ReadAllLines(SavePath(id));
        return new string[] { ReadValue(lines, "scene"), ReadValue(lines, "hp") + "/" + ReadValue(lines, "maxhp"), ReadValue(lines, "time") };
    }

    /// <summary>
    /// Remembers the slot for the SaveManager of the next scene and returns that scene's build index.
    /// </summary>
    public int SetLoadInfo(int id)
    {
        slotToLoad = id;
        return int.Parse(ReadValue(File.ReadAllLines(SavePath(id)), "scene"), CultureInfo.InvariantCulture);
    }

    public void LoadSaveFile(int id)
    {
        string[] lines = File.ReadAllLines(SavePath(id));
        InventoryController inventory = InventoryController.instance;
        HeroStats hero = BattleSystem.instance.SashleyUnits[0];

        BattleSystem.instance.SashleyPlayer.transform.position = new Vector3(
            float.Parse(ReadValue(lines, "x"), CultureInfo.InvariantCulture),
            float.Parse(ReadValue(lines, "y"), CultureInfo.InvariantCulture),
            float.Parse(ReadValue(lines, "z"), CultureInfo.InvariantCulture));

        // Skills go before the stats: the saved stats already hold every skill's raise, so setting
        // them afterwards keeps a skill applied on every load from counting twice.
        foreach (string index in ReadValues(lines, "skill"))
            SkillTreeManager.instance.skills[int.Parse(index, CultureInfo.InvariantCulture)].OnGameLoad();
        hero.heroSperhealth = int.Parse(ReadValue(lines, "hp"), CultureInfo.InvariantCulture);
        hero.heroSmaxhealth = int.Parse(ReadValue(lines, "maxhp"), CultureInfo.InvariantCulture);
        foreach (string stat in skillStats)
        {
            FieldInfo field = typeof(HeroStats).GetField(stat);
            field.SetValue(hero, Convert.ChangeType(ReadValue(lines, stat), field.FieldType, CultureInfo.InvariantCulture));
        }

        // Adding the difference sets the saved sum and updates the krons text.
        inventory.AddMoney(int.Parse(ReadValue(lines, "krons"), CultureInfo.InvariantCulture) - inventory.krons);
        inventory.pistol_ammo = int.Parse(ReadValue(lines, "pistol_ammo"), CultureInfo.InvariantCulture);
        inventory.revolver_ammo = int.Parse(ReadValue(lines, "revolver_ammo"), CultureInfo.InvariantCulture);
        inventory.ChangeKeycard(int.Parse(ReadValue(lines, "keycard"), CultureInfo.InvariantCulture));

        inventory.pickeditems.Clear();
        foreach (string name in ReadValues(lines, "item"))
            AddItem(inventory.pickeditems, name);
        inventory.storage_items.Clear();
        foreach (string name in ReadValues(lines, "storage"))
            AddItem(inventory.storage_items, name);
        inventory.armorEQ = FindItem(ReadValue(lines, "armor"));
        inventory.weaponEQ = FindItem(ReadValue(lines, "weapon"));
        inventory.gunEQ = FindItem(ReadValue(lines, "gun")) as Gun_Item;

        Debug.Log("Loaded " + SavePath(id));
    }

    // An empty slot (no gun) is saved as an empty name.
    private string ItemName(Item item)
    {
        return item != null ? item.name : "";
    }

    private Item FindItem(string name)
    {
        if (name == "")
            return null;
        Item item = all_items.Find(asset => asset.name == name);
        if (item == null)
            Debug.LogWarning("No item asset named " + name);
        return item;
    }

    // Unknown names are skipped, so the list never holds null.
    private void AddItem(List<Item> items, string name)
    {
        Item item = FindItem(name);
        if (item != null)
            items.Add(item);
    }

    // Every value under the key, in file order.
    private List<string> ReadValues(string[] lines, string key)
    {
        List<string> values = new List<string>();
        foreach (string line in lines)
        {
            if (line.StartsWith(key + "=", StringComparison.Ordinal))
                values.Add(line.Substring(key.Length + 1));
        }
        return values;
    }

    private string ReadValue(string[] lines, string key)
    {
        return ReadValues(lines, key)[0];
    }
}
