/*
 * Plays the particle systems on this object's first two children whenever PlayParticls is
 * broadcast; it listens from Start until it is destroyed.
 */
using UnityEngine;

public class PlayParticle : MonoBehaviour
{

    private void Start()
    {
        EventCenter.AddListener(JoinEventType.PlayParticls, PlayParticls);
    }
    private void PlayParticls()
    {
        transform.GetChild(0).GetComponent<ParticleSystem>().Play();
        transform.GetChild(1).GetComponent<ParticleSystem>().Play();
    }
    private void OnDestroy()
    {
        EventCenter.RemoveListener(JoinEventType.PlayParticls, PlayParticls);
    }
}
