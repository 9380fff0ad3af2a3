using Cysharp.Threading.Tasks;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class SceneTransitionManager : MonoBehaviour
{
    public static SceneTransitionManager Instance { get; private set; }

    [SerializeField]
    private Image _fade;

    private void Awake()
        => Instance = this;

    public async void GoToScene(float seconds, string scene)
    {
        // The full-screen image turns black over the given game time before the scene changes.
        for (float t = 0; t < seconds; t += Time.deltaTime)
        {
            _fade.color = new Color(0, 0, 0, t / seconds);
            await UniTask.Yield();
            // A fade whose scene has been unloaded stops, as Unity's destroyed image would stop it.
            if (!this) return;
        }
        _fade.color = new Color(0, 0, 0, 1);

        // "quit" is not a scene: it closes the game.
        if (scene == "quit") Application.Quit();
        else SceneManager.LoadScene(scene);
    }
}
