/*
 * Menu button handlers: each one disables every Button in the scene before starting a transition,
 * so the transition can't be triggered twice.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public class MenuManager : MonoBehaviour
{
    private void BlockAllButtons()
    {
        var res = FindObjectsByType(typeof(Button), FindObjectsSortMode.None).Select(x => (Button)x).ToArray();
        foreach (var button in res)
            button.interactable = false;
    }
    
    public async void GoToLevel()
    {
        BlockAllButtons();
        // Loading the level waits for the entry cutscene to finish.
        await CutsceneSystem.Instance.Play("Enter");
        SoundsManager.Instance.Play("HeroLeaves");
        SceneTransitionManager.Instance.GoToScene(1.5f, "Level");
    }

    public void Escape()
    {
        BlockAllButtons();
        SceneTransitionManager.Instance.GoToScene(2, "quit");
    }
}
