using UnityEngine;

public class MovingHands : MonoBehaviour
{
    public float timeOffset;
    Vector3 initialPose;
    float i;

    // Start is called before the first frame update
    void Start()
    {
        i = 0;
    }

    // Update is called once per frame
    void Update()
    {
        // Moves along a circle, one step per frame, so the speed depends on frame rate; timeOffset
        // shifts the phase.
        transform.Translate(new Vector3(Mathf.Cos(i / 10.0f + timeOffset / 10),
            -Mathf.Sin(i / 10.0f + timeOffset / 10), 
            0));
        i++;
       
        
    }


   
}
