/*
 * Captures the anchored positions of ObjectsToReplace at Start. ResetMap puts them back by index,
 * reactivates every object in gameObjectsToSave and removes all wires through HackerController.
 */
using UnityEngine;

public class HackReset : MonoBehaviour
{
    public RectTransform[] ObjectsToReplace;
    public Vector3[] ObjectsToReplace_Positions;
    public HackerController HackerController;
    public GameObject[] gameObjectsToSave;
    void Start()
    {
        // Positions are taken once here, so a reset returns objects to where they stood at Start.
        ObjectsToReplace_Positions = new Vector3[ObjectsToReplace.Length];
        for (int i = 0; i < ObjectsToReplace.Length; i++)
        {
            ObjectsToReplace_Positions[i] = ObjectsToReplace[i].anchoredPosition3D;
        }
    }

    public void ResetMap()
    {
        for(int i = 0;i < ObjectsToReplace.Length; i++)
        {
            ObjectsToReplace[i].anchoredPosition3D = ObjectsToReplace_Positions[i];
        }
        for(int i = 0; i < gameObjectsToSave.Length; i++)
        {
            gameObjectsToSave[i].SetActive(true);
        }
        HackerController.RemoveAllWires();
    }
}
