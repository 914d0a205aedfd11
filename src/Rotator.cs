using UnityEngine;

public class Rotator : MonoBehaviour {
    public float rotateSpeed = 5.0f;
    // Update is called once per frame
    void Update()
    {
        // Scaled by frame time, so rotateSpeed is degrees per second about the local Y axis.
        transform.Rotate(new Vector3(0, rotateSpeed * Time.deltaTime, 0));
    }
}
