/*
 * A plain stat container for a hero, read by battle code for health, invulnerability time, claw
 * attack and piercing. ShowStats builds a one-line summary from it.
 */
using UnityEngine;
using UnityEngine.UI;
public class HeroStats : MonoBehaviour
{
    public string heroSname;
    public string heroSfullname;
    public string heroSdesc;
    public int heroSarmor;
    public int heroSattack;
    public int heroSdThreshold;
    public float heroSinv;
    public float heroSvampirism;
    public float heroScritmod;
    public float heroSweaponattackmod;
    public int heroSclawattack;
    public float heroSclawpiercing;
    public int heroSmaxhealth;
    public int heroSperhealth;
    public int heroSjawsattack;
    public Color32 heroSnamecolor;
    public Color32 heroShealthcolor;



    public string ShowStats()
	{
		// Unlike EnemyStats, the ATK and DEF labels here are fixed, untranslated text.
		return(heroSfullname + " - "+ heroSattack+ "ATK " + heroSarmor + "DEF   " + heroSdesc);
	}
}
