using System.Collections.Generic;
using UnityEngine;

public class SoundManager : MonoBehaviour
{
    private AudioClip[] clips;
    private Dictionary<string, int> playing = new Dictionary<string, int>(); // copies per clip name
    private GameObject music;

    public void loadSounds()
    {
        clips = new AudioClip[SoundConfig.names.Length];
        for (int i = 0; i < clips.Length; i++)
        {
            clips[i] = Resources.Load<AudioClip>("Sounds/" + SoundConfig.names[i]);
        }
    }

    // max: copies of this clip allowed at once, -1 for no cap
    public void playSound(int id, bool loop = false, int max = 1)
    {
        AudioClip clip = clips[id];
        SoundConfig.SoundType type = SoundConfig.type(id);
        int count;
        playing.TryGetValue(clip.name, out count);
        if (type == SoundConfig.SoundType.music)
        {
            // a music replaces the one playing
            if (music != null)
            {
                Destroy(music);
            }
        }
        else if (max != -1 && count >= max)
        {
            return;
        }

        // the child is named after its type, so changeVolume can find it
        GameObject o = new GameObject(type.ToString());
        o.transform.SetParent(transform, false);
        AudioSource source = o.AddComponent<AudioSource>();
        source.clip = clip;
        source.loop = loop;
        source.volume = PlayerPrefs.GetFloat(type.ToString(), 1f);
        Sound sound = o.AddComponent<Sound>();
        sound.owner = gameObject;
        sound.destroyOnEnd = !loop;
        sound.audioSource = source;
        source.Play();

        playing[clip.name] = count + 1;
        if (type == SoundConfig.SoundType.music)
        {
            music = o;
        }
    }

    // sent by Sound when its object goes
    public void OnSoundDestroy(string clipName)
    {
        int count;
        if (playing.TryGetValue(clipName, out count))
        {
            playing[clipName] = count - 1;
        }
    }

    // applies the saved "music" or "sound" volume to what plays of that type
    public void changeVolume(SoundConfig.SoundType type)
    {
        float volume = PlayerPrefs.GetFloat(type.ToString(), 1f);
        foreach (Transform t in transform)
        {
            Sound sound = t.GetComponent<Sound>();
            if (sound && t.name == type.ToString())
            {
                sound.audioSource.volume = volume;
            }
        }
    }
}
