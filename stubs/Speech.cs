// A plain stand-in for the engine's Windows speech recogniser: the start hands it the user's voice
// as text through Hear.
using System;
using System.Collections.Generic;

namespace UnityEngine.Windows.Speech;

public enum ConfidenceLevel
{
    Medium,
}

public struct PhraseRecognizedEventArgs
{
    public string text;
}

public class KeywordRecognizer(string[] keywords, ConfidenceLevel minimumConfidence)
{
    internal static List<KeywordRecognizer> all = new();
    readonly string[] keywords = keywords;

    public event Action<PhraseRecognizedEventArgs> OnPhraseRecognized;
    public bool IsRunning { get; private set; }

    public void Start()
    {
        IsRunning = true;
        all.Add(this);
    }

    public void Stop() => IsRunning = false;
    public void Dispose() => all.Remove(this);

    /// <summary>
    /// Every running recogniser whose keywords hold the phrase raises its event.
    /// </summary>
    public static void Hear(string phrase)
    {
        foreach (KeywordRecognizer r in all.ToArray())
        {
            if (r.IsRunning && Array.IndexOf(r.keywords, phrase) >= 0)
            {
                r.OnPhraseRecognized?.Invoke(new PhraseRecognizedEventArgs { text = phrase });
            }
        }
    }
}
