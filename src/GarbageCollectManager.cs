/*
 * Forces a full garbage collection on every frameFreq-th rendered frame.
 */
using UnityEngine;

class GarbageCollectManager : MonoBehaviour
{
    public int frameFreq = 30;
   
	void Update () 
    {
        if(Time.frameCount % frameFreq == 0) 
        {
            System.GC.Collect();
        }
    }
}
