/*
 * Plays sound effects by rotating through five child AudioSources named soundFx0 to soundFx4, so
 * up to five clips can overlap. A sixth call reuses the first source and cuts off its clip. Clips
 * load from Resources under "Sound/" plus the enum's integer value, and each is loaded once and
 * cached.
 */
using UnityEngine;
using System.Collections.Generic;

public class GSound : MonoBehaviour
{
    const int FX_SOURCE_COUNT = 5;

    public static GSound Instance;

    int soundNum;
    AudioSource[] soundFX = new AudioSource[FX_SOURCE_COUNT];
    Dictionary<eSOUND, AudioClip> rescSound = new Dictionary<eSOUND, AudioClip>();
    

    // Use this for initialization
    public void Awake ()
    {
        Instance = this;
        for (int i=0; i<FX_SOURCE_COUNT; ++i)
        {
            soundFX[i] = transform.FindChild("soundFx" + i).GetComponent<AudioSource>();
        }
    }

    public void Play(eSOUND e)
    {
        soundFX[soundNum].clip = GetClip(e);
        soundFX[soundNum].Play();
        soundNum++;
        if (soundNum >= FX_SOURCE_COUNT) soundNum = 0;
    }

    AudioClip GetClip(eSOUND e)
    {
        if (rescSound.ContainsKey(e) == false)
            rescSound.Add(e, Resources.Load<AudioClip>( "Sound/" + ((int)e)));

        return rescSound[e];

    } 
}
