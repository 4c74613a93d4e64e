/*
 * Plain data record holding a name, an integer and a timestamp.
 */
using System;
using UnityEngine;


public class Fish
{
    public string _Name { get; set; }
    public int _IP { get; set; }
    public DateTime lastLostTime { get; set; }

}
