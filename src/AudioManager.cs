/*
 * Plays sound effects and background music by enum type. Each clip is loaded from Resources under
 * "Audios/" on first use and cached in loadedAudio. An effect gets a throwaway GameObject with a
 * one-shot AudioSource, which stays in audios until a coroutine destroys it after the clip's
 * length. Background music gets a looping source kept in the static bgm field. The sound and music
 * switches are read from GameManager's game data, so GameManager must have loaded that data before
 * any call here.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Common;

public class AudioManager : MonoBehaviour
{

    /// <summary>
    /// Cache of clips already loaded; a failed load is never added, so it is tried again on the
    /// next request.
    /// </summary>
    private Dictionary<Audio_Type_Enum, AudioClip> loadedAudio = new Dictionary<Audio_Type_Enum, AudioClip>();
    /// <summary>
    /// Effect sources still playing; each entry is removed when its coroutine finishes.
    /// </summary>
    private List<AudioSource> audios = new List<AudioSource>();

    private string AudioPath = "Audios/";

    public static AudioSource bgm = null;

    /// <summary>
    /// Maps an audio type to its Resources path, e.g. Audio_Type_UIClick gives "Audios/ui_click";
    /// types with no case yield an empty string.
    /// </summary>
    private string GetPathByAudioType(Audio_Type_Enum audioType)
    {
        string path = string.Empty;

        switch (audioType)
        {
            //BGM
            case Audio_Type_Enum.Audio_Type_Bgm: path = AudioPath + "bgm"; break;

            //Items
            case Audio_Type_Enum.Audio_Type_Item1: path = AudioPath + "item1"; break;
            case Audio_Type_Enum.Audio_Type_Item2: path = AudioPath + "item2"; break;
            case Audio_Type_Enum.Audio_Type_Item3: path = AudioPath + "item3"; break;

            //GamePlay
            case Audio_Type_Enum.Audio_Type_Clear1: path = AudioPath + "ui_clear1"; break;
            case Audio_Type_Enum.Audio_Type_Clear2: path = AudioPath + "ui_clear2"; break;
            case Audio_Type_Enum.Audio_Type_Clear3: path = AudioPath + "ui_clear3"; break;

            //UI
            case Audio_Type_Enum.Audio_Type_UIClick: path = AudioPath + "ui_click"; break;
            case Audio_Type_Enum.Audio_Type_UIWindow: path = AudioPath + "ui_window"; break;
            case Audio_Type_Enum.Audio_Type_UIStart: path = AudioPath + "ui_start"; break;
            case Audio_Type_Enum.Audio_Type_UIVictory: path = AudioPath + "ui_victory"; break;
            case Audio_Type_Enum.Audio_Type_UIDefeat: path = AudioPath + "ui_defeat"; break;

            default: MyDebug.Log(audioType.ToString() + " Path is Null!"); break;
        }

        return path;
    }

    public void PlayAudio(Audio_Type_Enum audioType)
    {
        // With the sound switch off, the effect is neither loaded nor played.
        if (!Singleton<GameManager>.Instance.GetGameData().sound)
        {
            return;
        }

        if (!loadedAudio.ContainsKey(audioType))
        {
            AudioClip ac = Resources.Load<AudioClip>(GetPathByAudioType(audioType));

            if (!ac)
            {
                return;
            }

            loadedAudio.Add(audioType, ac);
        }
        PlayAudio(loadedAudio[audioType]);
    }

    public void PlayBGM(Audio_Type_Enum audioType)
    {
        // Unlike PlayAudio there is no sound switch check here; the music setting is applied as
        // mute when the source is created.
        if (!loadedAudio.ContainsKey(audioType))
        {
            AudioClip ac = Resources.Load<AudioClip>(GetPathByAudioType(audioType));

            if (!ac)
            {
                return;
            }

            loadedAudio.Add(audioType, ac);
        }
        PlayBGM(loadedAudio[audioType]);
    }

    private void PlayAudio(AudioClip ac)
    {
        StartCoroutine(PlayAudioAndDestroy(ac));
    }

    private void PlayBGM(AudioClip ac)
    {
        PlayBGMAndDestroy(ac);
    }

    IEnumerator PlayAudioAndDestroy(AudioClip ac)
    {
        GameObject g = new GameObject();
        g.name = ac.name;
        AudioSource aSource = g.AddComponent<AudioSource>();
        aSource.volume = 1.0f;
        aSource.loop = false;
        aSource.clip = ac;
        aSource.playOnAwake = false;
        aSource.Play();

        audios.Add(aSource);

        yield return new WaitForSeconds(ac.length);

        audios.Remove(aSource);

        Destroy(g);
    }

    void PlayBGMAndDestroy(AudioClip ac)
    {
        GameObject g = new GameObject();
        g.name = ac.name;
        AudioSource aSource = g.AddComponent<AudioSource>();
        aSource.volume = 1.0f;
        aSource.loop = true;
        aSource.clip = ac;
        aSource.playOnAwake = false;
        // Starts muted when the music switch is off, so the track keeps its position and
        // UpdateBGMVolume can unmute it later.
        aSource.mute = !Singleton<GameManager>.Instance.GetGameData().music;
        aSource.Play();

        bgm = aSource;
    }

    public void UpdateBGMVolume()
    {
        // Needs PlayBGM to have run first, since bgm starts as null.
        bgm.mute = !Singleton<GameManager>.Instance.GetGameData().music;
    }

    public void UpdateAudiosVolume()
    {
        // Only silences effects already playing, and only when sound is off; nothing here raises
        // their volume again.
        if (!Singleton<GameManager>.Instance.GetGameData().sound)
        {
            foreach (AudioSource audio in audios)
            {
                audio.volume = 0;
            }
        }
    }

    private void OnDestroy()
    {
        Resources.UnloadUnusedAssets();
    }
}
