/*
 * Roadside group of kids, pooled by KidManager. While enabled it registers with KidManager, plays
 * a looping clip 0, and switches once to clip 1 as the car draws near. Action makes every kid
 * happy and plays clip 2, and the group recycles itself at a TeloletLimit trigger.
 */
using System.Collections.Generic;
using UnityEngine;

public class KidGroup : MonoBehaviour
{
    public List<KidController> kids;
    public AudioSource audio;
    public AudioClip[] clip;

    public bool isHappy;

    void OnEnable()
    {
        KidManager.Instance.groups.Add(this);
        audio.clip = clip[0];
        audio.volume = 0.8f;
        audio.loop = true;
        isHappy = false;
        // The Sound pref is 1 or 0 and becomes the volume, replacing the 0.8 set above; toggles
        // made later do the same.
        SetAudioVolume(PlayerPrefs.GetInt("Sound", 1));
        AudioManager.onAudioToggle += SetAudioVolume;
    }

    void OnDisable()
    {
        AudioManager.onAudioToggle -= SetAudioVolume;
        KidManager.Instance.groups.Remove(this);
    }

    void OnTriggerEnter(Collider other)
    {
        if (other.CompareTag("TeloletLimit"))
        {
            this.Recycle();
        }
    }

    void LateUpdate()
    {
        // The switch happens once the group's z is less than 5 ahead of the car, and only if the
        // group is not yet happy.
        if (!isHappy && audio.clip != clip[1])
        {
            var length = transform.position.z - PlayerController.Car.transform.position.z;

            if (length < 5f)
            {
                audio.clip = clip[1];
                audio.loop = false;
                audio.Play();
            }
        }
    }

    public void Action()
    {
        for (int i = 0; i < kids.Count; i++)
        {
            kids[i].Happy();
        }
        audio.clip = clip[2];
        // Clip 2 plays at 0.8, or at 0 when sound is off.
        audio.volume = 0.8f * PlayerPrefs.GetInt("Sound", 1);
        audio.loop = false;
        audio.Play();
        isHappy = true;
    }

    private void SetAudioVolume(int i)
    {
        audio.volume = i;
    }
}
