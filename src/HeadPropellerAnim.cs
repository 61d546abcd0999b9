/*
 * Shows or hides a head propeller with its particles and a looping sound faded in or out over half
 * a second, and plays a random swoosh sound.
 */
using UnityEngine;
using DarkTonic.MasterAudio;
using DG.Tweening;

public class HeadPropellerAnim : MonoBehaviour
{
    public GameObject thisGO;
    public ParticleSystem PS;

    public AudioSource LoopSoundSource;
    public float MaxLoopVolume = 0.35f;
    private Tween _fade;


    public void EnableDisableHeadPropeller(bool value = false)
    {
        thisGO.SetActive(value);

        if (value && PS != null)
            PS.Play();
        else if (PS != null)
            PS.Stop();


        if(LoopSoundSource != null)
        {
            // Killing the previous fade stops a half-finished fade-out from later stopping the
            // sound that was just restarted.
            _fade?.Kill();
            if(value)
            {
                LoopSoundSource.Play();
                LoopSoundSource.volume = 0f;
                _fade = DOVirtual.Float(0f, MaxLoopVolume, 0.5f, volume => LoopSoundSource.volume = volume);
            }               
            else
                _fade = DOVirtual.Float(MaxLoopVolume, 0f, 0.5f, volume => LoopSoundSource.volume = volume).OnComplete(()=>LoopSoundSource.Stop());

        }




    
        
    }

    public void PlaySwooshSound()
    {
        // Integer Range excludes its upper bound, so the name ends in 0, 1 or 2.
        MasterAudio.PlaySound("Swoosh_" + UnityEngine.Random.Range(0,3).ToString());
    }
}
