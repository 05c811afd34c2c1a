using UnityEngine;

public class AudioManager : MonoBehaviour
{
    /// <summary>
    /// Set in Awake, so only the most recently awoken AudioManager is reachable here, and callers
    /// running before any Awake see null.
    /// </summary>
    public static AudioManager instance;
    //sounds you need put the sound clip you want here
    public AudioClip sfx_click;
    public AudioClip sfx_inventoryOpen;
    public AudioClip sfx_lever;
    public AudioClip sfx_consume;
    public AudioClip sfx_hitsound;
    public AudioClip sfx_shot_01;
    public AudioClip sfx_udar_01;
    public AudioClip sfx_udar_02;
    public AudioClip sfx_voice_aden_normal;

    public AudioClip music_13;
    public AudioClip music_19;
    public AudioClip sfx_save;
    public AudioClip sfx_dia_generic_01;
    public AudioClip sfx_dia_aden_01;

    public AudioClip sfx_pneumatic_doors;
    public AudioClip sfx_correct;

    public AudioClip sfx_soda_drop;
    public AudioClip sfx_salafan_drop;

    public AudioClip sfx_chest_open;
    public AudioClip sfx_chest_close;

    public GameObject currentMusicObject;

    public GameObject soundObject;

    private void Awake() //when the object is created it sets the variable instance to be this script so we can call the class from other scripts
    {
        instance = this;
    }

    //method for playing sfx
    // order doesnt matter when creating the sounds
    public void PlaySFX(string sfxName)
    {
        // Names are matched exactly and case-sensitively; an unknown name plays nothing and raises
        // no error. "click" and "voice_aden_normal" have clips but no case here.
        switch (sfxName)
        {
            case "inventoryOpen":
                SoundObjectCreation(sfx_inventoryOpen);
                break;
            case "lever":
                SoundObjectCreation(sfx_lever);
                break;
            case "pneumatic_doors":
                SoundObjectCreation(sfx_pneumatic_doors);
                break;
            case "consume":
                SoundObjectCreation(sfx_consume);
                break;
            case "hitsound":
                SoundObjectCreation(sfx_hitsound);
                break;
            case "save":
                SoundObjectCreation(sfx_save);
                break;
            case "generic_dialogue_01":
                SoundObjectCreation(sfx_dia_generic_01);
                break;
            case "aden_dialogue_01":
                SoundObjectCreation(sfx_dia_aden_01);
                break;
            case "shot_01":
                SoundObjectCreation(sfx_shot_01);
                break;
            case "udar":
                // Random.Range with int bounds excludes the upper bound, so this picks 0 or 1 with
                // even odds between the two udar clips.
                if (Random.Range(0, 2) == 0)
                {
                    SoundObjectCreation(sfx_udar_01);
                }
                else
                {
                    SoundObjectCreation(sfx_udar_02);
                }
                break;
            case "correct":
                SoundObjectCreation(sfx_correct);
                break;
            case "soda_drop":
                SoundObjectCreation(sfx_soda_drop);
                break;
            case "salafan_drop":
                SoundObjectCreation(sfx_salafan_drop);
                break;
            case "chest_open":
                SoundObjectCreation(sfx_chest_open);
                break;
            case "chest_close":
                SoundObjectCreation(sfx_chest_close);
                break;
        }

    }
    //method for creating sound objects wont work until i call it from another method
    private void SoundObjectCreation(AudioClip clip)
    {                         
        // Each call makes a new copy of soundObject that nothing here ever destroys, so removing
        // finished copies is left to the prefab itself.
        GameObject newSound = Instantiate(soundObject, this.transform); //instantiates the object where whoever call it doesnt matter cause the audio manager casues no influence
        newSound.GetComponent<AudioSource>().clip = clip; // slaps the sound that it will play into the object it created
        newSound.GetComponent<AudioSource>().Play(); // plays it
    }

    //methods for playing looping music
    public void PlayMusic(int musicCode)
    {
        // Only codes 13, 19 and 11 do anything; any other code leaves the current track playing.
        switch (musicCode)
        {
            case 13:
                MusicObjectCreation(music_13);
                break;
            case 19:
                MusicObjectCreation(music_19);
                break;
            case 11:
                // Code 11 loops the consume effect clip as a music track.
                MusicObjectCreation(sfx_consume);
                break;
        }
    }

    private void MusicObjectCreation(AudioClip clip)
    {
        // The old track is destroyed before the new one is made, so at most one looping track
        // exists, and a repeated code restarts its track from the beginning.
        if (currentMusicObject)
        {
            Destroy(currentMusicObject);
        }
        currentMusicObject = Instantiate(soundObject, this.transform); //instantiates the object where whoever call it doesnt matter cause the audio manager casues no influence
        currentMusicObject.GetComponent<AudioSource>().clip = clip; // slaps the sound that it will play into the object it created
        // Looping is set only on music copies; effect copies play once.
        currentMusicObject.GetComponent<AudioSource>().loop = true;
        currentMusicObject.GetComponent<AudioSource>().Play(); // plays it
    }
}
