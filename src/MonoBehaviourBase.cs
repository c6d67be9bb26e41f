using UnityEngine;

/// <summary>
/// Base for behaviours that play sounds: effects on the object tagged "Sound", music on the one
/// tagged "Music", each only when the save allows it.
/// </summary>
public class MonoBehaviourBase : MonoBehaviour
{
    public void playSoundEffect(string name)
    {
        AudioSource audioSource = getAudioSource("Sound");
        if (audioSource != null && GlobalManager.getUserData().IsSound == 1)
        {
            audioSource.clip = Resources.Load<AudioClip>("Sounds/" + name);
            audioSource.Play();
        }
    }

    public void playBackGroundMusic(AudioClip clip)
    {
        AudioSource audioSource = getAudioSource("Music");
        if (audioSource != null && GlobalManager.getUserData().IsMusic == 1)
        {
            audioSource.clip = clip;
            audioSource.Play();
        }
    }

    AudioSource getAudioSource(string tag)
    {
        GameObject go = GameObject.FindGameObjectWithTag(tag);
        return go == null ? null : go.GetComponent<AudioSource>();
    }
}
