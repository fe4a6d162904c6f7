using UnityEngine;
using UnityEngine.UI;

public class RotateTargetObject : MonoBehaviour
{
    public int rotatespd = 5;

    // Update is called once per frame
    void Update()
    {
        // rotatespd is in degrees per second around the world up axis.
        gameObject.transform.Rotate(Vector3.up * rotatespd * Time.deltaTime);
    }
}
