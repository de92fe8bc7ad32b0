/*
 * Scene singleton that plays UI sound effects through one AudioSource. The first Instance lookup
 * finds the component in the scene and builds the map from each Sound value to its clip. PlaySound
 * looks the clip up in that map and plays it as a one-shot, only while the sound setting is on.
 */
using UnityEngine;
using System.Collections.Generic;
using Sudoku;

public class SoundsManager : MonoBehaviour
{
    private static SoundsManager instance;
    public static SoundsManager Instance
    {
        get
        {
            if (instance == null)
            {
                instance = FindObjectOfType<SoundsManager>();
                instance.Init();
            }
            return instance;
        }
    }

    [SerializeField]
    private AudioSource source;

    [Space]
    [SerializeField]
    private AudioClip clickButton;

    [SerializeField]
    private AudioClip clickNumber;

    [SerializeField]
    private AudioClip erase;

    [SerializeField]
    private AudioClip notesOn;

    [SerializeField]
    private AudioClip notesOff;

    [SerializeField]
    private AudioClip win;

    private Dictionary<Sound, AudioClip> sounds;

    public void Init()
    {
        sounds = new Dictionary<Sound, AudioClip> {
            { Sound.CLICK_BUTTON, clickButton },
            { Sound.CLICK_NUMBER, clickNumber },
            { Sound.ERASE, erase },
            { Sound.NOTES_ON, notesOn },
            { Sound.NOTES_OFF, notesOff },
            { Sound.WIN, win }
        };
    }

    public void PlaySound(Sound sound)
    {
        if (Settings.Sound)
        {
            // PlayOneShot lets clips overlap; a Sound value outside the six mapped keys throws on
            // this lookup.
            source.PlayOneShot(sounds[sound]);
        }
    }
}
