/// <summary>
/// Holds an FB user's id, name and photo URL; the three-argument constructor sets all three.
/// </summary>
[System.Serializable]
public class FBInfoObject
{
    public string id;
    public string name;
    public string photoURL;

    public FBInfoObject()
    {
    }

    public FBInfoObject(string id, string name, string photoURL)
    {
        this.id = id;
        this.name = name;
        this.photoURL = photoURL;
    }
}
