using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Hands a typed or spoken keyword's command to the hero, the object tagged Player.
/// </summary>
public class CommandReader : MonoBehaviour
{
    public void ProcessTextCommand()
    {
        InputField field = GetComponent<InputField>();
        string keyword = field.text.Trim();
        field.text = string.Empty;
        if (Inputs.keyDico.ContainsKey(keyword))
        {
            ProcessCommand(Inputs.keyDico[keyword], keyword);
        }
    }

    public void ProcessCommand(PlayerCommand command, string keyword)
    {
        GameObject hero = GameObject.FindWithTag("Player");
        if (hero == null)
        {
            return;
        }
        Debug.Log(keyword + ": " + command);
        hero.GetComponent<Character>().Act(command);
    }
}
