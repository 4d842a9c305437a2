using UnityEngine;

public class GroundRotater : MonoBehaviour
{
    // Start is called before the first frame update
    void Start()
    {
        // Random.Range with ints excludes the upper bound, so only 0, 90 or 180 degrees result.
        Vector3 toRotate = new Vector3(0f, 0f, 90 * Random.Range(0, 3));
        transform.Rotate(toRotate);
    }
}
