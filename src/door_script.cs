/*
 * Toggles a door on each DoorControll call, playing the open or close sound and setting the
 * Animator's "open" bool to the new state.
 */
using UnityEngine;

public class door_script : MonoBehaviour
{
    public Animator Animator;
    [SerializeField] private AudioSource SoundOpen;
    [SerializeField] private AudioSource SoundClose;
    [SerializeField] private bool ISopened = false;


    void Start()
    {
        // Replaces any Animator assigned in the Inspector with this object's own.
        Animator = GetComponent<Animator>();
    }
    public void DoorControll ()
    {
       
        ISopened = !ISopened;
        if (ISopened)
        {
            SoundOpen.Play();
        }
        else
        {
            SoundClose.Play();
        }
            Animator.SetBool("open", ISopened);

       

    }
}
