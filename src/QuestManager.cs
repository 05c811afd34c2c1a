using UnityEngine;

public class QuestManager : MonoBehaviour
{
    public static QuestManager instance;
    public GameObject QuestWindow;

    private void Awake()
    {
        instance = this;
    }

    public void ShowQuestWindow(bool show)
    {
        QuestWindow.SetActive(show);
    }
}
