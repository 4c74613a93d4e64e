using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 延时时间，权宜之计
/// </summary>
public class DelayTime : MonoBehaviour
{

    public ParticleSystem p1;
    // Start is called before the first frame update
    void Start()
    {
        StartCoroutine(FF());
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    /// <summary>
    /// 每8秒播放一次特效
    /// </summary>
    /// <returns></returns>
    IEnumerator FF()
    {
        // Each run waits 8 s, plays p1 and starts a fresh copy of itself. p1 first plays at 8 s
        // and then every 8 s while the object stays active.
        yield return new WaitForSeconds(8f);
        
            p1.Play();
            StartCoroutine(FF());
        
    }
}
