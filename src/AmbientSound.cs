/*
 * Plays the required AudioSource at Start unless no SoundsCollection is found or it is muted, then
 * stops or resumes it whenever OnMuteChanged reports a new mute state.
 */
using UnityEngine;

[RequireComponent (typeof (AudioSource))]
public class AmbientSound : MonoBehaviour
{
    SoundsCollection soundsCollection;

    void Start()
    {
        soundsCollection = FindObjectOfType(typeof(SoundsCollection)) as SoundsCollection;

        if(soundsCollection != null && !soundsCollection.muted)
        {
            audio.Play();
        }
    }

    public void OnMuteChanged(bool isMuted)
    {
        if(isMuted)
        {
            audio.Stop();
        }
        else
        {
            audio.Play();
        }
    }
}
