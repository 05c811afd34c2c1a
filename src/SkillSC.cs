/*
 * Represents one node of a skill tree UI. A node can be unlocked once a predecessor has made it
 * eligible; unlocking paints it fully opaque, marks the next nodes eligible at partial opacity and
 * reveals connecting road images. UnlockThis pays through SkillTreeManager, while OnGameLoad
 * restores an already owned node without cost and reapplies its effects only when UnlockEveryLoad
 * is set.
 */
using UnityEngine;
using UnityEngine.UI;

public class SkillSC : MonoBehaviour
{
    public Button[] SkillsToUnlockNext;

    public Image[] RoadsToShow;

    public bool AbleToBeUnlocked;
    public bool Unlocked;

    public bool UnlockEveryLoad;

    public string Name;

    [TextArea]
    public string Desc;

    public int Cost;

    /// <summary>
    /// skillType and skillEffect are paired by index, so skillEffect needs at least as many entries
    /// as skillType.
    /// </summary>
    public SkillTreeManager.SkillType[] skillType;
    public float[] skillEffect;

    /// <summary>
    /// Restores an owned node without calling UnlockSkill, so no cost is charged on load.
    /// </summary>
    public void OnGameLoad()
    {
        this.GetComponent<Image>().color = new Color32(255, 255, 255, 255);
        Unlocked = true;
        foreach (Button SkillToUnlock in SkillsToUnlockNext)
        {
            SkillToUnlock.GetComponent<SkillSC>().AbleToBeUnlocked = true;
            // An alpha of 150 marks the next nodes as eligible but not yet owned.
            SkillToUnlock.GetComponent<Image>().color = new Color32(255, 255, 255, 150);
        }
        foreach(Image RoadToShow in RoadsToShow)
        {
            RoadToShow.color = new Color32(255, 255, 255, 255);
        }
        // Effects are reapplied only for nodes flagged this way; other nodes get only their visual
        // state back.
        if (UnlockEveryLoad)
        {    
            for(int a = 0; a < this.skillType.Length; a++)
            SkillTreeManager.instance.SkillEffect(this.skillType[a], this.skillEffect[a]);
        }
    }

    public void UnlockThis()
    {
        if (Unlocked || !AbleToBeUnlocked)
        {
            return;
        }
        // Visual changes and eligibility of the next nodes happen only when
        // SkillTreeManager.UnlockSkill returns true; on false the node stays as it was.
        if (SkillTreeManager.instance.UnlockSkill(skillType, skillEffect, Cost))
        {
            this.GetComponent<Image>().color = new Color32(255, 255, 255, 255);
            Unlocked = true;
            Debug.Log("Skill " + Name + " has been obtained");
            foreach (Button SkillToUnlock in SkillsToUnlockNext)
            {
                SkillToUnlock.GetComponent<SkillSC>().AbleToBeUnlocked = true;
                SkillToUnlock.GetComponent<Image>().color = new Color32(255, 255, 255, 150);
            }
            foreach (Image RoadToShow in RoadsToShow)
            {
                RoadToShow.color = new Color32(255, 255, 255, 255);
            }
            // Passes this node to the manager after a successful unlock.
            SkillTreeManager.instance.GetSkillInfo(this);
        }
    }
}
