/*
 * Plays sound effects one-shot through a single AudioSource, only while GameManager's saved sfxOn
 * flag is set; ToggleSfx flips that flag.
 */
using UnityEngine;

public class AudioManager : Singleton<AudioManager>
{
    [SerializeField] private AudioSource audioSource;

    public void PlaySfx(AudioClip clip)
    {
        if (GameManager.Instance.progress.sfxOn)
        {
            audioSource.PlayOneShot(clip);
        }
    }

    public void ToggleSfx()
    {
        GameManager.Instance.progress.sfxOn = !GameManager.Instance.progress.sfxOn;
    }
}
