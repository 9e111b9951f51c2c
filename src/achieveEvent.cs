using UnityEngine;

public class achieveEvent{
    public string name;
    public AchieveType type;
    public int count;

    public achieveEvent(string pName, AchieveType pType)
    {
        name = pName;
        type = pType;
        // A new event always starts with a count of 1.
        count = 1;
    }

    public override string ToString()
    {
        return type.ToString()+" "+count.ToString()+" "+name;
    }
}
