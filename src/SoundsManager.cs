using UnityEngine;

public class SoundsManager : MonoBehaviour
{
    public static SoundsManager Instance { get; private set; }

    [SerializeField]
    private AudioPair[] _sounds;

    [SerializeField]
    private AudioSource _source;

    private void Awake()
    {
        Instance = this;
        if (!_source) _source = GetComponent<AudioSource>();
    }

    private bool TryFind(string key, out AudioPair pair)
    {
        pair = System.Array.Find(_sounds, x => x.key == key);
        if (pair.audio) return true;
        Debug.LogError($"SoundsManager: No sound {key}");
        return false;
    }

    public void Play(string key)
    {
        if (TryFind(key, out var pair)) _source.PlayOneShot(pair.audio, pair.volume);
    }

    public void PlayPersistent(string key)
    {
        if (!TryFind(key, out var pair)) return;
        // A death sound is followed by a scene reload, so it plays on its own object that the
        // load keeps and that goes when the clip has ended.
        var player = new GameObject(key);
        DontDestroyOnLoad(player);
        player.AddComponent<AudioSource>().PlayOneShot(pair.audio, pair.volume);
        Destroy(player, pair.audio.length);
    }
}
