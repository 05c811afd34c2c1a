/*
 * Trigger zone for scene changes. When an object tagged Player enters its 2D collider, it starts
 * loading scene levelToLoad asynchronously, shows LoadScreen, and moves Slider every frame until
 * the load finishes.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class LevelChange : MonoBehaviour
{
    private Animator animator;

    public int levelToLoad;
    public Slider Slider;

    public GameObject LoadScreen;

    private void OnTriggerEnter2D(Collider2D collision)
    {
        if (collision.CompareTag("Player"))
            StartCoroutine(LoadingScreenProgress());
    }

    IEnumerator LoadingScreenProgress()
    {
        AsyncOperation operation = SceneManager.LoadSceneAsync(levelToLoad);
        LoadScreen.SetActive(true);

        while (!operation.isDone)
        {
            // Unity's async progress stops at 0.9 until the scene activates, so dividing by 0.9
            // stretches 0..0.9 onto a full 0..1 bar; for example, 0.45 becomes 0.5.
            float progress = Mathf.Clamp01(operation.progress / 0.9f);
            Slider.value = progress;

            yield return null;
        }
    }
}
