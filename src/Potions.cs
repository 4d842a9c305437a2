using UnityEngine;

public class Potions : MonoBehaviour
{
    public enum Type
    {
        HEAL,
    }

    public Type type;

    // Start is called before the first frame update
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }

    /// <summary>
    /// Heals 2 points, capped at pvMax.
    /// </summary>
    public void useMe(Character hero)
    {
        if(type == Type.HEAL)
        {
            hero.pv += 2;
            if (hero.pv > hero.pvMax)
            {
                hero.pv = hero.pvMax;
            }
        }
    }

}
