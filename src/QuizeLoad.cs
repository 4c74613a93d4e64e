/*
 * Exposes one public method, InstancesQiPao, whose body performs no work.
 */
using UnityEngine;

public class QuizeLoad : MonoBehaviour
{
    public void InstancesQiPao()
    {
        

    }
}
