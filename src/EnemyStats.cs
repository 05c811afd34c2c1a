/*
 * Base data and behaviour for a battle enemy. It holds display strings and their localization
 * keys, combat stats, colours, sprite and animator, and pools of attack objects. The two loaders
 * pick a random attack from a pool, set enemySattack as that attack's group base damage, and
 * activate it. Act is an empty hook that subclasses override to react to ACT choices.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
public class EnemyStats : MonoBehaviour
{
    public string enemySname;
    public string enemySfullname;
    public string enemySdesc;
    public string enemySname_key;
    public string enemySfullname_key;
    public string enemySdesc_key;
    public int enemyShealth;
    public int enemySmaxhealth;
    public int enemySarmor;
    public int enemySattack;
    public Color32 enemySnamecolor;
    public Color32 enemyShealthcolor;
    public Sprite enemySsprite;
    public Animator enemySanimator;
    public RuntimeAnimatorController enemySbattleanimator;
    public List<GameObject> MainAttacks = new();
    public List<GameObject> SupportAttacks = new();
    public List<GameObject> GenocideAttacks;
    public List<string> ACT_lines = new();
    public List<string> ACT_lines_keys = new();
    public List<bool> ACT_active = new();
    public List<string> ACT_dialogueDescs = new();
    public List<string> ACT_dialogueReactions = new();
    public bool isAlive = true;

    public string ShowStats()
	{
		// This uses the resolved display name and description, not their keys, and only the ATK
		// and DEF labels are translated.
		return(enemySfullname + " - " + enemySattack + Localization_Manager.GetTranslate("INVENTORYTAB_atk") + " " + enemySarmor + Localization_Manager.GetTranslate("INVENTORYTAB_def")  + "   " + enemySdesc);
	}
	public virtual void Act(int method)
	{

	}
	public virtual void LoadMainAttack()
	{
        // The index is always valid for a non-empty list. On an empty list it is 0 and the indexer
        // throws.
        int a = Random.Range(0, MainAttacks.Count);
        MainAttacks[a].GetComponent<Attack_grouper>().base_damage_in_group = enemySattack;
		MainAttacks[a].SetActive(true);
    }
	public void LoadSupportAttack()
	{
		int a = Random.Range(0, SupportAttacks.Count);
		SupportAttacks[a].GetComponent<Attack_grouper>().base_damage_in_group = enemySattack; 
		SupportAttacks[a].SetActive(true);
	}
}
