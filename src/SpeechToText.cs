/*
 * Listens for the words in Inputs.keyDico with the Windows keyword recognizer and passes each
 * recognized word and its command to the CommandReader on the same object.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.Windows.Speech;

public class SpeechToText : MonoBehaviour
{
    private KeywordRecognizer kr;
    private CommandReader reader;

    public ConfidenceLevel confidence = ConfidenceLevel.Medium;
    public float speed = 1;

    // Start is called before the first frame update
    void Start()
    {
        reader = GetComponent<CommandReader>();

        // The keyword list is copied once here, so words added to the table later aren't
        // recognized.
        kr = new KeywordRecognizer(Inputs.keyDico.Keys.ToArray(), confidence);
        kr.OnPhraseRecognized += Kr_OnPhraseRecognized;
        kr.Start();

    }

    private void Kr_OnPhraseRecognized(PhraseRecognizedEventArgs args)
    {
        Debug.Log(args.text);
        processInput(args.text);
    }

    void processInput(string keyword)
    {

        if (Inputs.keyDico.ContainsKey(keyword))
        {
            this.reader.ProcessCommand(Inputs.keyDico[keyword], keyword);
        }

    }
    private void OnApplicationQuit()
    {
        if (kr != null && kr.IsRunning)
        {
            kr.Stop();
        }
    }

    private void OnDestroy()
    {
        kr?.Dispose();
    }
}
