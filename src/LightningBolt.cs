/*
 * Whenever the object is enabled, its material gets a new random _StartSeed between 0 and 1000.
 */
using UnityEngine;

public class LightningBolt : MonoBehaviour
{

    void OnEnable()
    {
        Material material = GetComponent<Renderer>().material;
        material.SetFloat("_StartSeed", Random.value * 1000.0f);
        GetComponent<Renderer>().material = material;
    }

    // Update is called once per frame
    void Update()
    {

    }
}
