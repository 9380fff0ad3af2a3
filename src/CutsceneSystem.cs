/*
 * Plays a named cutscene on a UI panel frame by frame: each frame sets the two sprites and the
 * text, starts its voice through SoundsManager, and waits a fixed time before the next, and after
 * the last frame the panel hides. Awake publishes the component through Instance.
 */
using Cysharp.Threading.Tasks;
using UnityEngine;
using UnityEngine.UI;

public class CutsceneSystem : MonoBehaviour
{
    public static CutsceneSystem Instance { get; private set; }

    [SerializeField]
    private CutsceneData[] _cutscenes;

    [SerializeField]
    private GameObject _panel;

    [SerializeField]
    private Image
        _panelImage,
        _characterImage;

    [SerializeField]
    private Text _text;

    [SerializeField]
    private float _frameSeconds = 3;

    private void Awake()
        => Instance = this;

    public async UniTask Play(string name)
    {
        var index = System.Array.FindIndex(_cutscenes, x => x.name == name);
        // An unknown cutscene completes at once, so a scene change that waits for it still happens.
        if (index < 0)
        {
            Debug.LogError($"CutsceneSystem: No cutscene {name}");
            return;
        }

        _panel.SetActive(true);
        foreach (var frame in _cutscenes[index].frames)
        {
            _panelImage.sprite = frame.panelSprite;
            _characterImage.sprite = frame.characterField;
            _text.text = frame.text;
            if (!string.IsNullOrEmpty(frame.voice)) SoundsManager.Instance.Play(frame.voice);
            // With the default of 3, each frame waits 3000 ms, so a two-frame cutscene keeps the
            // panel up for about six seconds.
            await UniTask.Delay((int)(_frameSeconds * 1000));
        }
        _panel.SetActive(false);
    }
}
