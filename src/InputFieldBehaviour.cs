using UnityEngine;

public class InputFieldBehaviour : MonoBehaviour
{
    string storeinput = string.Empty;

    // Start is called before the first frame update
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {
        // Enter submits the typed text through the CommandReader on the same object.
        if (Input.GetKeyDown(KeyCode.Return))
        {

            var reader = GetComponent<CommandReader>();
            reader.ProcessTextCommand();

        }
    }



}
