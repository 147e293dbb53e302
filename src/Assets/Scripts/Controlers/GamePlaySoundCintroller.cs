/*
 * Central sound player: gameplay scripts call one Play method per event, and each method starts
 * its assigned AudioSource. The methods differ in how they guard. Most do nothing while their clip
 * is already playing or while SoundsArray.isMute is set. The lava, meteor and energy methods check
 * only whether the clip is playing. The ground, shoot, wall, pop, bubble-changing, star and dino
 * methods call Play with no check, so a repeat call restarts the clip and ignores the mute flag.
 */
using System;
using UnityEngine;

public class GamePlaySoundCintroller : MonoBehaviour {
   

    /// <summary>
    /// Each source is assigned in the Inspector; calling a Play method whose source was left empty
    /// throws.
    /// </summary>
    public AudioSource mainMusic;
    public AudioSource shootSound;
    public AudioSource popSound;
    public AudioSource wallCollision;
    public AudioSource bubbleChanging;
    public AudioSource lavaSound;
    public AudioSource starGetSound;
    public AudioSource meteorSound;
    public AudioSource energySound;
    public AudioSource dino1Sound;
    public AudioSource dino2Sound;
    public AudioSource dino3Sound;
    public AudioSource groundSound;
    public AudioSource spawnerSound;
    public AudioSource spawnBubbleSound;
    public AudioSource acidSound;
    public AudioSource rotateSound;
    public AudioSource crystalSound;
    public AudioSource infectionSound;
    public AudioSource spiderDeathSound;
    public AudioSource spiderSound;
    public AudioSource UnlockSound;
    public AudioSource UnfreezeSound;
    public AudioSource buySound;

    public void PlayUnfreezeSound()
    {
        // Skipping while isPlaying stops rapid repeat triggers from restarting the clip from its
        // beginning, and the mute check lets the global sound setting silence it.
        if (!UnfreezeSound.isPlaying && !SoundsArray.isMute)
        {
            UnfreezeSound.Play();
        }
    }

    public void PlayUnlockSound()
    {
        if (!UnlockSound.isPlaying && !SoundsArray.isMute)
        {
            UnlockSound.Play();
        }
    }
    public void PlayBuySound()
    {
        if (!buySound.isPlaying && !SoundsArray.isMute)
        {
            buySound.Play();
        }
    }
    public void PlaySpawnBubbleSound() {

        if (!spawnBubbleSound.isPlaying && !SoundsArray.isMute)
        {
            spawnBubbleSound.Play();
        }
    }

    public void PlaySpiderSound() {

        if (!spiderSound.isPlaying && !SoundsArray.isMute)
        {
            spiderSound.Play();
        }
    }

    public void PlaySpiderDeathSound()
    {

        if (!spiderDeathSound.isPlaying && !SoundsArray.isMute)
        {
            spiderDeathSound.Play();
        }
    }

    public void PlayInfectionSound() {

        if (!infectionSound.isPlaying && !SoundsArray.isMute)
        {
            infectionSound.Play();
        }
    }

    public void PlayCrystalSound()
    {

        if (!crystalSound.isPlaying && !SoundsArray.isMute)
        {
            crystalSound.Play();
        }
    }

    public void PlayRotateSound()
    {

        if (!rotateSound.isPlaying && !SoundsArray.isMute)
        {
            rotateSound.Play();
        }
    }

    public void PlayAcidSound()
    {

        if (!acidSound.isPlaying && !SoundsArray.isMute)
        {
            acidSound.Play();
        }
    }

    public void PlaySpawnerSound()
    {

        if (!spawnerSound.isPlaying && !SoundsArray.isMute)
        {
            spawnerSound.Play();
        }
    }
    void Awake() {
        // Forces a full managed garbage collection when this component awakes, blocking for as
        // long as the collection takes.
        GC.Collect();
    } 

    public void PlayGroundSound() {

        {
        // No isPlaying or mute check here: AudioSource.Play restarts a clip that is already
        // playing, so overlapping events retrigger it from the start.
        groundSound.Play();
        }
    }
    public void PlayShootSound()
    {

        {
            shootSound.Play();
        }
    }
    public void PlayWallSound()
    {

        {
            wallCollision.Play();
        }
    }
    public void PlayPopSound()
    {

        {
            popSound.Play();
        }
    }
    public void PlayBubbleChangingSound()
    {

        {
            bubbleChanging.Play();
        }
    }
    public void PlayLavaSound() {

        // Guards against restarting but not against mute, so this plays even when
        // SoundsArray.isMute is set.
        if (!lavaSound.isPlaying)
            lavaSound.Play();
    }
    public void PlayStarGetSound()
    {

        {
            starGetSound.Play();
        }
    }
    public void PlayMeteorSound()
    {

        if (!meteorSound.isPlaying)
        {
            meteorSound.Play();
        }
    }

    public void PlayEnergySound()
    {

        if (!energySound.isPlaying)
        {
            energySound.Play();
        }
    }
    public void PlayDino_1_Sound()
    {

        {
            dino1Sound.Play();
        }
    }
    public void PlayDino_2_Sound()
    {

        {
            dino2Sound.Play();
        }
    }
    public void PlayDino_3_Sound()
    {

        {
            dino3Sound.Play();
        }
    }
}
