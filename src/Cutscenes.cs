/*
 * Serializable inspector data: a named cutscene holds frames of sprites, text and a voice string,
 * and AudioPair pairs a key with a clip and volume.
 */
using UnityEngine;

[System.Serializable]
public struct CutsceneFrameData
{
    public Sprite panelSprite;
    public Sprite characterField;
    public string text;
    public string voice;
}

[System.Serializable]
public struct CutsceneData
{
    public CutsceneFrameData[] frames;
    public string name;
}

[System.Serializable]
public struct AudioPair
{
    public string key;
    public AudioClip audio;
    public float volume;
}
