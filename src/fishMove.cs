/*
 * On start, plays the EffectSound object's AudioSource and moves this object to local Y distance
 * over one second.
 */
using UnityEngine;
using DG.Tweening;
using ExcelParser;
public class fishMove : MonoBehaviour
{
    public float distance;
    AudioSource audio;
    void Start()
    {
        GameObject.Find("EffectSound").GetComponent<AudioSource>().Play();
            transform.DOLocalMoveY(distance, 1f);
    }

    // Update is called once per frame
    void Update()
    {

    }
}
